/*
 * Checks through xUnit what the library base classes do for the sample classes: reading the
 * timeout from appSettings, error code messages, constructors, connection sharing, command
 * timeouts, batch mode and the guard on opening a connection. Tests run one at a time because some
 * rewrite the shared config file on disk and others depend on its value of 45. The guarded open
 * tests talk to the TdsServer program over loopback, so SqlConnection.Open can succeed with no
 * database; the other tests never open a connection.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Example;
using SELROTEC.ACSystem.Fxn.LevelUpConvert;
using SELROTEC.ACSystem.Fxn.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class DBConnectionInfoTests
    {
        private static void SetTimeoutSetting(string value)
        {
            // Rewrites the test executable's config file on disk; a null value leaves the key
            // absent.
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configuration.AppSettings.Settings.Remove("SQLCommand.CommandTimeout");
            if (value != null) configuration.AppSettings.Settings.Add("SQLCommand.CommandTimeout", value);
            configuration.Save();
            // Without this refresh ConfigurationManager keeps giving the cached appSettings and
            // the new value would not be seen.
            ConfigurationManager.RefreshSection("appSettings");
        }

        [Fact]
        public void TimeoutIsReadFromAppSettings()
        {
            // Relies on the config shipped with the tests holding 45, which the timeout tests
            // below also assume.
            Assert.Equal(45, DBConnectionInfo.GetSqlTimeout());
            Assert.Equal(TimeSpan.FromSeconds(45), DBConnectionInfo.GetSqlTimeoutSpan());
        }

        [Fact]
        public void MissingOrNonNumericTimeoutThrows()
        {
            try
            {
                SetTimeoutSetting(null);
                // The tests expect a missing key to give InvalidOperationException and a
                // non-numeric one such as 30s to give FormatException.
                Assert.Throws<InvalidOperationException>(() => DBConnectionInfo.GetSqlTimeout());
                SetTimeoutSetting("30s");
                Assert.Throws<FormatException>(() => DBConnectionInfo.GetSqlTimeoutSpan());
            }
            finally
            {
                // Restores 45 even when an assertion fails, since later tests expect that value.
                SetTimeoutSetting("45");
            }
        }
    }

    public class Bug201007StatusTests
    {
        [Fact]
        public void KnownCodesHaveTheirMessageAndOthersNone()
        {
            Assert.StartsWith("未読み込みの自動仕訳データに異常", new Bug201007Status(1).ErroMessage);
            Assert.StartsWith("元帳管理開始年月に不正な値", new Bug201007Status(2).ErroMessage);
            Assert.StartsWith("仕訳データに、一部、不整合", new Bug201007Status(3).ErroMessage);
            // Codes outside 1 to 3 give an empty string, not null.
            Assert.Equal(string.Empty, new Bug201007Status(0).ErroMessage);
            Assert.Equal(string.Empty, new Bug201007Status(4).ErroMessage);
        }
    }

    public class DataAccessTests
    {
        /// <summary>
        /// Only construction is tested with this string; nothing in this class opens the
        /// connection.
        /// </summary>
        private const string ConnectionString = "Data Source=127.0.0.1,1;User ID=sa";

        [Fact]
        public void LibraryConstructorSetsSharedConnectionAndSeq()
        {
            using (SampleDataAccess dataAccess = new SampleDataAccess(ConnectionString, 7))
            {
                Assert.Equal(ConnectionString, dataAccess.Connection.ConnectionString);
                Assert.Equal(7, dataAccess.SeqLevelUpConvert);
            }
        }

        [Fact]
        public void DisposingContainerDisposesComponent()
        {
            Container container = new Container();
            // Passing a container ties the object to it: disposing the container must raise its
            // Disposed event.
            BaseLevelUpConvertDataAccess dataAccess = new BaseLevelUpConvertDataAccess(container, ConnectionString, 7);
            bool disposed = false;
            dataAccess.Disposed += (sender, e) => disposed = true;
            container.Dispose();
            Assert.True(disposed);
        }

        [Fact]
        public void DesignerConstructorsThrowAtRunTime()
        {
            // Both the parameterless and the container-only constructor are expected to throw
            // outside a designer, with the same message.
            Assert.Equal("無効なコンストラクタを呼んでいます。", Assert.Throws<FxnAplicationException>(() => new BaseLevelUpConvertDataAccess()).Message);
            Assert.Equal("無効なコンストラクタを呼んでいます。", Assert.Throws<FxnAplicationException>(() => new BaseLevelUpConvertDataAccess(new Container())).Message);
        }

        [Fact]
        public void SetCommandTimeoutReachesEveryCommandField()
        {
            using (SampleDataAccess dataAccess = new SampleDataAccess(ConnectionString, 7))
            {
                dataAccess.SetCommandTimeout();
                Assert.Equal(45, dataAccess.SelectCommand.CommandTimeout);
                Assert.Equal(45, dataAccess.UpdateCommand.CommandTimeout);
            }
        }

        [Fact]
        public void SetConnectionGivesAdapterCommandsTheConnection()
        {
            using (SampleDataAccess dataAccess = new SampleDataAccess(ConnectionString, 7))
            {
                Assert.Same(dataAccess.Connection, dataAccess.DataAdapter.SelectCommand.Connection);
                Assert.Same(dataAccess.Connection, dataAccess.DataAdapter.UpdateCommand.Connection);
            }
        }
    }

    public class GuardedOpenTests
    {
        /// <summary>
        /// A static initializer runs once for the class, so a single listener and server thread
        /// serve every test here; port 0 lets the system choose a free port.
        /// </summary>
        private static readonly string StandInConnectionString = StartStandIn();

        private static string StartStandIn()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() => TdsServer.Program.Serve(listener)) { IsBackground = true }.Start();
            // The real port is known only after Start, read back from LocalEndpoint.
            return "Data Source=127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port + ";User ID=sa";
        }

        [Fact]
        public void OpenAfterSetCommandTimeoutSucceeds()
        {
            using (SampleDataAccess dataAccess = new SampleDataAccess(StandInConnectionString, 7))
            {
                dataAccess.SetCommandTimeout();
                dataAccess.Connection.Open();
                Assert.Equal(ConnectionState.Open, dataAccess.Connection.State);
            }
            // A password in the string must still open without tripping the changed-string check
            // that the later test exercises.
            using (SampleDataAccess dataAccess = new SampleDataAccess(StandInConnectionString + ";Password=secret", 7))
            {
                dataAccess.SetCommandTimeout();
                dataAccess.Connection.Open();
                Assert.Equal(ConnectionState.Open, dataAccess.Connection.State);
            }
        }

        [Fact]
        public void OpenWithoutSetCommandTimeoutThrows()
        {
            using (SampleDataAccess dataAccess = new SampleDataAccess(StandInConnectionString, 7))
            {
                FxnAplicationException exception = Assert.Throws<FxnAplicationException>(() => dataAccess.Connection.Open());
                // The expected message is the full type name, three dashes and the reason.
                Assert.Equal("Example.SampleDataAccess --- SetCommandTimeout が呼び出されていません", exception.Message);
            }
        }

        [Fact]
        public void OpenWithChangedConnectionStringThrows()
        {
            using (SampleDataAccess dataAccess = new SampleDataAccess(StandInConnectionString, 7))
            {
                dataAccess.SetCommandTimeout();
                // Changing the string after construction makes Open throw even though
                // SetCommandTimeout was called.
                dataAccess.Connection.ConnectionString = StandInConnectionString + ";Application Name=changed";
                FxnAplicationException exception = Assert.Throws<FxnAplicationException>(() => dataAccess.Connection.Open());
                Assert.Equal("Example.SampleDataAccess --- ConnectionString が変更されています", exception.Message);
            }
        }
    }

    public class TableAdapterTests
    {
        [Fact]
        public void SetTableAdapterConnectionReplacesConnectionAndCommandsFollow()
        {
            using (SampleTableAdapter tableAdapter = new SampleTableAdapter())
            using (SqlConnection connection = new SqlConnection())
            {
                tableAdapter.SetTableAdapterConnection(connection);
                Assert.Same(connection, tableAdapter.Connection);
                Assert.All(tableAdapter.CommandCollection, command => Assert.Same(connection, command.Connection));
                // The adapter's insert command follows the replaced connection too.
                Assert.Same(connection, tableAdapter.Adapter.InsertCommand.Connection);
            }
        }

        [Fact]
        public void SetCommandTimeoutReachesEveryCommandOfCommandCollection()
        {
            using (SampleTableAdapter tableAdapter = new SampleTableAdapter())
            {
                tableAdapter.SetCommandTimeout();
                // 45 comes from the appSettings value that the timeout tests restore.
                Assert.All(tableAdapter.CommandCollection, command => Assert.Equal(45, command.CommandTimeout));
            }
        }

        [Fact]
        public void SetBatchUpdateModeChangesTheAdapterInUse()
        {
            using (SampleTableAdapter tableAdapter = new SampleTableAdapter())
            {
                tableAdapter.SetBatchUpdateMode();
                SqlDataAdapter adapter = tableAdapter.Adapter;
                // UpdateBatchSize 0 lets the adapter put as many rows in one batch as the server
                // allows, and None keeps each command from mapping returned rows back, which
                // batching does not allow.
                Assert.Equal(0, adapter.UpdateBatchSize);
                Assert.Equal(UpdateRowSource.None, adapter.InsertCommand.UpdatedRowSource);
                Assert.Equal(UpdateRowSource.None, adapter.UpdateCommand.UpdatedRowSource);
                Assert.Equal(UpdateRowSource.None, adapter.DeleteCommand.UpdatedRowSource);
            }
        }
    }
}
