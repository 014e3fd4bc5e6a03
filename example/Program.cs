/*
 * Reads the LevelUpConvert connection string from the application config and prints what the
 * library base classes set on the two sample classes. The data access object gets its timeout and
 * then opens its shared connection. The table adapter is given a new connection, timeouts and
 * batch update mode. An optional first argument is printed as an error code message.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using SELROTEC.ACSystem.Fxn.LevelUpConvert;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// 引数: メッセージを表示するエラーコード（省略可）
        /// </summary>
        public static void Main(string[] args)
        {
            // The indexer gives null for a name missing from connectionStrings, so a config
            // without LevelUpConvert fails here with NullReferenceException.
            string connectionString = ConfigurationManager.ConnectionStrings["LevelUpConvert"].ConnectionString;

            using (SampleDataAccess dataAccess = new SampleDataAccess(connectionString, 1))
            {
                // Must come before the Open below: the tests expect Open to throw
                // FxnAplicationException when SetCommandTimeout was not called.
                dataAccess.SetCommandTimeout();
                Console.WriteLine("DataAccess SelectCommand.CommandTimeout: " + dataAccess.SelectCommand.CommandTimeout);
                Console.WriteLine("DataAccess UpdateCommand.CommandTimeout: " + dataAccess.UpdateCommand.CommandTimeout);
                Console.WriteLine("DataAccess DataAdapter.SelectCommand.Connection: " + dataAccess.DataAdapter.SelectCommand.Connection.ConnectionString);
                dataAccess.Connection.Open();
                Console.WriteLine("DataAccess Connection.State: " + dataAccess.Connection.State);
            }

            using (SampleTableAdapter tableAdapter = new SampleTableAdapter())
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                tableAdapter.SetTableAdapterConnection(connection);
                tableAdapter.SetCommandTimeout();
                foreach (SqlCommand command in tableAdapter.CommandCollection)
                {
                    Console.WriteLine("TableAdapter " + command.CommandText + " --- CommandTimeout: " + command.CommandTimeout + ", Connection: " + command.Connection.ConnectionString);
                }

                tableAdapter.SetBatchUpdateMode();
                SqlDataAdapter adapter = tableAdapter.Adapter;
                Console.WriteLine("TableAdapter Adapter.UpdateBatchSize: " + adapter.UpdateBatchSize
                    + ", UpdatedRowSource: " + adapter.InsertCommand.UpdatedRowSource + "/" + adapter.UpdateCommand.UpdatedRowSource + "/" + adapter.DeleteCommand.UpdatedRowSource);
            }

            if (args.Length > 0)
            {
                // int.Parse throws FormatException on a non-numeric argument; the tests expect
                // codes 1 to 3 to give a message and any other code an empty string.
                Console.WriteLine("Bug201007Status(" + args[0] + "): " + new Bug201007Status(int.Parse(args[0])).ErroMessage);
            }
        }
    }
}
