/*
 * Binds a parameterized select and update of one LevelUpConvert row to a SqlDataAdapter that runs
 * on the base class's shared connection.
 */
using System.Data;
using System.Data.SqlClient;
using SELROTEC.ACSystem.Fxn.LevelUpConvert;

namespace Example
{
    /// <summary>
    /// レベルアップ換算データの読み書き
    /// </summary>
    public class SampleDataAccess : BaseLevelUpConvertDataAccess
    {
        public readonly SqlCommand SelectCommand = new SqlCommand("SELECT SEQ, NAME FROM LevelUpConvert WHERE SEQ = @SEQ");

        public readonly SqlCommand UpdateCommand = new SqlCommand("UPDATE LevelUpConvert SET NAME = @NAME WHERE SEQ = @SEQ");

        public readonly SqlDataAdapter DataAdapter = new SqlDataAdapter();

        public SampleDataAccess(string connectionString, int seqLevelUpConvert)
            : base(connectionString, seqLevelUpConvert)
        {
            // The value is taken once, from the SeqLevelUpConvert the base constructor has already
            // set, so the select targets that row.
            SelectCommand.Parameters.AddWithValue("@SEQ", SeqLevelUpConvert);
            // Source columns let DataAdapter.Update fill @NAME and @SEQ from each changed row.
            UpdateCommand.Parameters.Add("@NAME", SqlDbType.NVarChar, 50, "NAME");
            UpdateCommand.Parameters.Add("@SEQ", SqlDbType.Int, 4, "SEQ");
            DataAdapter.SelectCommand = SelectCommand;
            DataAdapter.UpdateCommand = UpdateCommand;
            SetConnection(DataAdapter, baseSqlConnection);
        }

        /// <summary>
        /// 共有コネクション
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                return baseSqlConnection;
            }
        }
    }
}
