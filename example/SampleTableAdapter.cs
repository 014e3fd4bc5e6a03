/*
 * Holds the LevelUpConvert adapter, select commands and connection, each built on first use, with
 * every command created on whatever Connection returns at that moment. Assigning Connection
 * repoints the adapter's insert, update and delete commands and both select commands, so the base
 * class can swap the connection after construction.
 */
using System.Data;
using System.Data.SqlClient;
using SELROTEC.ACSystem.Fxn.LevelUpConvert;

namespace Example
{
    /// <summary>
    /// LevelUpConvert テーブルの TableAdapter（DataSet デザイナの生成物と同じ形）
    /// </summary>
    public class SampleTableAdapter : BaseLevelUpConvertTableAdapter
    {
        private SqlDataAdapter _adapter;

        private SqlConnection _connection;

        private SqlCommand[] _commandCollection;

        internal SqlDataAdapter Adapter
        {
            get
            {
                if (_adapter == null) InitAdapter();
                return _adapter;
            }
        }

        internal SqlConnection Connection
        {
            get
            {
                if (_connection == null) InitConnection();
                return _connection;
            }
            set
            {
                // Assigned before the lines below touch Adapter and CommandCollection, so if those
                // are built here for the first time their commands already get the new connection.
                _connection = value;
                if (Adapter.InsertCommand != null) Adapter.InsertCommand.Connection = value;
                if (Adapter.DeleteCommand != null) Adapter.DeleteCommand.Connection = value;
                if (Adapter.UpdateCommand != null) Adapter.UpdateCommand.Connection = value;
                for (int i = 0; i < CommandCollection.Length; i++)
                {
                    if (CommandCollection[i] != null) CommandCollection[i].Connection = value;
                }
            }
        }

        protected internal SqlCommand[] CommandCollection
        {
            get
            {
                if (_commandCollection == null) InitCommandCollection();
                return _commandCollection;
            }
        }

        private void InitAdapter()
        {
            _adapter = new SqlDataAdapter();
            // The adapter gets no SelectCommand; reading is done through CommandCollection.
            _adapter.InsertCommand = new SqlCommand("INSERT INTO LevelUpConvert (SEQ, NAME) VALUES (@SEQ, @NAME)", Connection);
            _adapter.InsertCommand.Parameters.Add("@SEQ", SqlDbType.Int, 4, "SEQ");
            _adapter.InsertCommand.Parameters.Add("@NAME", SqlDbType.NVarChar, 50, "NAME");
            _adapter.UpdateCommand = new SqlCommand("UPDATE LevelUpConvert SET NAME = @NAME WHERE SEQ = @SEQ", Connection);
            _adapter.UpdateCommand.Parameters.Add("@NAME", SqlDbType.NVarChar, 50, "NAME");
            _adapter.UpdateCommand.Parameters.Add("@SEQ", SqlDbType.Int, 4, "SEQ");
            _adapter.DeleteCommand = new SqlCommand("DELETE FROM LevelUpConvert WHERE SEQ = @SEQ", Connection);
            _adapter.DeleteCommand.Parameters.Add("@SEQ", SqlDbType.Int, 4, "SEQ");
        }

        private void InitConnection()
        {
            // No connection string is set, so opening this default connection fails until one is
            // supplied or Connection is assigned.
            _connection = new SqlConnection();
        }

        private void InitCommandCollection()
        {
            // Entry 0 reads every row; entry 1 reads one row by SEQ.
            _commandCollection = new SqlCommand[2];
            _commandCollection[0] = new SqlCommand("SELECT SEQ, NAME FROM LevelUpConvert", Connection);
            _commandCollection[1] = new SqlCommand("SELECT SEQ, NAME FROM LevelUpConvert WHERE SEQ = @SEQ", Connection);
            // Only the type and source column are set, so a caller must give @SEQ a value before
            // running this command.
            _commandCollection[1].Parameters.Add("@SEQ", SqlDbType.Int, 4, "SEQ");
        }
    }
}
