using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace SELROTEC.CSharp.Standard
{
    /// <summary>
    /// TableAdapter MainteTable設定用屋台骨
    /// </summary>
    /// <remarks>
    /// デザイナでのカスタマイズ部分用
    /// カスタマイズ仕切れない部分を
    /// メイン開発者へ放り投げるためのクラスボックス
    /// </remarks>
    public class LaxTableAdapter : Component
    {
        /// <summary>
        /// InitCommandCollectionメソッドのフィールド名
        /// </summary>
        private const string FIELDNAME_COMMANDCOLLECTION = "CommandCollection";

        /// <summary>
        /// エラー検出レベル2 用コネクション設定用
        /// </summary>
        private const string FIELDNAME_CONNECTION = "_connection";

        /// <summary>
        /// bacth update 処理用 dureen 
        /// </summary>
        private const string FIELDNAME_ADAPTER = "_adapter";

        /// <summary>
        /// コンスト時に継承で作るのが前提
        /// </summary>
        protected LaxTableAdapter()
        {
        }

        /// <summary>
        /// SqlCommand へのアクセス
        /// </summary>
        private SqlCommand[] SqlCommandCollection
        {
            get
            {
                //クラス取得
                Type type = this.GetType();

                //CommandCollection取得
                PropertyInfo propertyInfo
                    = type.GetProperty(
                FIELDNAME_COMMANDCOLLECTION,
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public
                );

                //CommandCollection取得
                // Reads the generated CommandCollection property by name. If the subclass has no
                // such property, propertyInfo is null and this throws.
                return (SqlCommand[])propertyInfo.GetValue(this, null);
            }
        }

        /// <summary>
        /// およそ取扱注意
        /// テーブルアダプタのタイムアウト処理
        /// </summary>
        public int CommandTimeout
        {
            get
            {
                // Reports only the first command's timeout and assumes the collection is not
                // empty. An empty array throws IndexOutOfRangeException.
                return SqlCommandCollection[0].CommandTimeout;
            }

            set
            {
                if (SqlCommandCollection == null) return;

                // Each access to SqlCommandCollection re-runs the reflection getter, and null
                // entries are skipped.
                for (int i = 0; i < SqlCommandCollection.Length; i++)
                {
                    if (SqlCommandCollection[i] != null)
                    {
                        SqlCommandCollection[i].CommandTimeout = value;
                    }
                }
            }
        }



        /// <summary>
        /// dataset用bacth 処理に変更する
        /// </summary>
        public void SetBatchUpdateMode()
        {
            //クラス取得
            Type type = this.GetType();

            //InitAdapter を呼び出す
            MethodInfo methodInfo = type.GetMethod("InitAdapter", BindingFlags.NonPublic | BindingFlags.Instance);
            methodInfo.Invoke(this, null);

            //SqlDataAdapter._adapter を直接取得
            FieldInfo fieldInfo = type.GetField(FIELDNAME_ADAPTER, BindingFlags.NonPublic | BindingFlags.Instance);
            // The adapter is read after InitAdapter has built it, so the settings go to the adapter
            // that Update uses.
            SqlDataAdapter adapter = (SqlDataAdapter)fieldInfo.GetValue(this);

            // With None, rows are not refreshed from command results. This is required for batched
            // updates, and it also means generated keys are not read back.
            adapter.DeleteCommand.UpdatedRowSource = UpdateRowSource.None;
            // The three commands must be non-null or this throws NullReferenceException.
            adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
            adapter.UpdateCommand.UpdatedRowSource = UpdateRowSource.None;

            //Rowが多いと速度爆上がり
            adapter.UpdateBatchSize = 0;

        }
    }
}
