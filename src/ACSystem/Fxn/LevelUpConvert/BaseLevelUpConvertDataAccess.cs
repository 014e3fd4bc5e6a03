/*
 * Base component that owns one SqlConnection for derived data access classes and checks, each time
 * that connection opens, that it was prepared correctly. The two usable constructors build the
 * connection first and then store the given string, which SetDefaultDBConnection applies outside
 * design mode. A caller must run SetCommandTimeout before the connection opens. That method writes
 * the configured timeout into every SqlCommand field found by reflection. The StateChange handler
 * throws if the timeout was never set or if the connection string no longer matches the stored
 * one. The other two constructors throw unless in design mode.
 */
using System.Reflection;
using SELROTEC.ACSystem.Fxn.Util;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data;

namespace SELROTEC.ACSystem.Fxn.LevelUpConvert
{
    public class BaseLevelUpConvertDataAccess : Component
    {
        /// <summary>
        /// Set by SetCommandTimeout and checked when the connection opens; it stays false in design
        /// mode because SetCommandTimeout returns early there.
        /// </summary>
        private bool _isSetCommandTimeout;

        /// <summary>
        /// Connection string given at construction; the StateChange handler compares the open
        /// connection against it.
        /// </summary>
        private string _defaultConnectionString;

        #region コンストラクタ

        /// <summary>
        /// クラスライブラリから呼び出し用
        /// </summary>
        public BaseLevelUpConvertDataAccess(string connectionString, int seqLevelUpConvert)
        {
            // InitializeComponent must run first because it creates baseSqlConnection, which
            // SetDefaultDBConnection writes to.
            InitializeComponent();
            SeqLevelUpConvert = seqLevelUpConvert;
            SetDefaultDBConnection(connectionString);
        }
        /// <summary>
        /// フォーム デザイナ用
        /// </summary>
        /// <param name="container"></param>
        public BaseLevelUpConvertDataAccess(IContainer container, string connectionString, int seqLevelUpConvert)
        {
            container.Add(this);

            InitializeComponent();

            // Adding the connection to the container means disposing components also disposes it.
            components.Add(baseSqlConnection);

            SeqLevelUpConvert = seqLevelUpConvert;

            SetDefaultDBConnection(connectionString);
        }
        /// <summary>
        /// VisualStudioが開発環境にて呼び出し用
        /// </summary>
        /// <param name="container"></param>
        public BaseLevelUpConvertDataAccess(System.ComponentModel.IContainer container)
        {
            InitializeComponent();

            components.Add(baseSqlConnection);

            // Outside design mode this constructor is refused, since it receives no connection
            // string or SEQ.
            if(!CommonApplicationState.IsDesignMode)
            {
                throw new FxnAplicationException("無効なコンストラクタを呼んでいます。");
            }
        }
        /// <summary>
        /// コンポーネントデザイナーにこのクラスを宣言時呼び出し用
        /// </summary>
        public BaseLevelUpConvertDataAccess()
        {
            InitializeComponent();

            if (!CommonApplicationState.IsDesignMode)
            {
                throw new FxnAplicationException("無効なコンストラクタを呼んでいます。");
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// レベルアップ換算SEQ
        /// </summary>
        public int SeqLevelUpConvert { get; private set; }

        #endregion

        /// <summary>
        /// コマンドのタイムアウトを設定する
        /// </summary>
        public void SetCommandTimeout()
        {
            // In design mode the flag stays false and no command is touched.
            if (CommonApplicationState.IsDesignMode) return;

            _isSetCommandTimeout = true;

            int timeout = DBConnectionInfo.GetSqlTimeout(); //app.config

            // The fields of the runtime type include those of the derived class, but private
            // fields declared in base classes are not returned.
            FieldInfo[] fieldInfoArray = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            SqlCommand sqlCommand;
            foreach (FieldInfo fieldInfo in fieldInfoArray)
            {
                // The as cast yields null for fields of other types and for unset fields, and both
                // are skipped.
                sqlCommand = fieldInfo.GetValue(this) as SqlCommand;
                if (sqlCommand != null)
                {
                    sqlCommand.CommandTimeout = timeout;
                }
            }
        }

        /// <summary>
        /// DBへの接続を設定する
        /// </summary>
        /// <param name="connectionString"></param>
        private void SetDefaultDBConnection(string connectionString)
        {
            if (CommonApplicationState.IsDesignMode) return;

            _defaultConnectionString = connectionString;
            // This overwrites the connection string set in InitializeComponent; in design mode
            // that one stays.
            baseSqlConnection.ConnectionString = _defaultConnectionString;
        }

        /// <summary>
        /// All four adapter commands are pointed at one connection; commands the adapter lacks are
        /// null and skipped by the overload below.
        /// </summary>
        protected void SetConnection(SqlDataAdapter dataAdapter, SqlConnection connection)
        {
            SetConnection(dataAdapter.InsertCommand, connection);
            SetConnection(dataAdapter.UpdateCommand, connection);
            SetConnection(dataAdapter.DeleteCommand, connection);
            SetConnection(dataAdapter.SelectCommand, connection);
        }

        protected void SetConnection(SqlCommand command, SqlConnection connection)
        {
            if (command != null)
            {
                command.Connection = connection;
            }
        }

        private void baseSqlConnection_StateChange(object sender, StateChangeEventArgs e)
        {
            if (CommonApplicationState.IsDesignMode) return;
            // Only the change to Open is checked; closing and other states pass.
            if (e.CurrentState != ConnectionState.Open) return;

            if(!_isSetCommandTimeout) throw new FxnAplicationException(this.GetType().ToString() + " --- SetCommandTimeout が呼び出されていません");
            
            // An open connection reports its string without the password unless Persist Security
            // Info is set, so the stored string is compared in that form, keyword by keyword.
            SqlConnectionStringBuilder defaultConnectionString = new SqlConnectionStringBuilder(_defaultConnectionString);
            if (!defaultConnectionString.PersistSecurityInfo) defaultConnectionString.Remove("Password");
            // EquivalentTo compares keyword values regardless of order. For example, a stored
            // "Data Source=A;User ID=u;Password=p" reduced to Data Source and User ID matches an
            // open connection reporting those two.
            if (!defaultConnectionString.EquivalentTo(new SqlConnectionStringBuilder(baseSqlConnection.ConnectionString))) throw new FxnAplicationException(this.GetType().ToString() + " --- ConnectionString が変更されています");
        }

        /// <summary>
        /// The connection is disposed directly and also through components when a container
        /// constructor added it; base.Dispose runs in finally even if either call throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    baseSqlConnection.Dispose();
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Creates the container and the connection and hooks StateChange, so the open check
        /// applies from the start; outside design mode SetDefaultDBConnection replaces the
        /// connection string set here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            baseSqlConnection = new System.Data.SqlClient.SqlConnection();
            baseSqlConnection.ConnectionString = "Data Source=.\\MSSQL2K54SELROTEC;Initial Catalog=Fxn_999;User ID=sa";
            baseSqlConnection.FireInfoMessageEventOnUserErrors = false;
            baseSqlConnection.StateChange += new System.Data.StateChangeEventHandler(baseSqlConnection_StateChange);
        }


        #region デザイナで定義されたフィールド

        private System.ComponentModel.IContainer components;

        protected System.Data.SqlClient.SqlConnection baseSqlConnection;

        #endregion

    }
}
