/*
 * Base for table adapters built on LaxTableAdapter that lets a caller swap in a shared connection
 * and apply the configured command timeout. SetTableAdapterConnection uses reflection to find each
 * property currently holding a SqlConnection and sets it to the given one. SetCommandTimeout reads
 * the timeout from configuration and hands it to the base class, which writes it to each command
 * in the adapter's command collection. Each method sets its own flag once done.
 */
using System.ComponentModel;
using System.Reflection;
using System.Data.SqlClient;
using SELROTEC.ACSystem.Fxn.Util;
using SELROTEC.CSharp.Standard;

namespace SELROTEC.ACSystem.Fxn.LevelUpConvert
{
    /// <summary>
    /// TableAdapter2 設定用屋台骨
    /// </summary>
    /// <remarks>
    /// デザイナでのカスタマイズ部分用
    /// カスタマイズ仕切れない部分を
    /// メイン開発者へ放り投げるためのクラスボックス
    /// </remarks>
    public class BaseLevelUpConvertTableAdapter : LaxTableAdapter
    {
        /// <summary>
        /// IsDiabled
        /// </summary>
        private bool _isSetCommandTimeout = false;

        private bool _isSetTableAdapterConnection = false;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 標準生成物
        /// </summary>
        public BaseLevelUpConvertTableAdapter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 標準生成物
        /// </summary>
        public BaseLevelUpConvertTableAdapter(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }



        /// <summary>
        /// テーブルアダプタにコネクションを適用する
        /// </summary>
        /// <param name="sqlConnection">サイクル毎でアプリケーション参照を制する</param>
        public void SetTableAdapterConnection(SqlConnection sqlConnection)
        {
            PropertyInfo[] propertyInfos = this.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            SqlConnection currentConnection;
            //SqlConnection
            foreach (var propertyInfo in propertyInfos)
            {
                // Each property is read, so only those whose current value is a non-null
                // SqlConnection are replaced; one that is still null is left unset.
                currentConnection = propertyInfo.GetValue(this, null) as SqlConnection;

                if (currentConnection != null)
                {
                    // Writing the value needs the property to have a setter.
                    propertyInfo.SetValue(this, sqlConnection, null);
                }

            }

            _isSetTableAdapterConnection = true;
        }


        /// <summary>
        /// コマンドのタイムアウトを設定する
        /// </summary>
        /// <remarks>IsDiabledは禁止ワード</remarks>
        public void SetCommandTimeout()
        {
            if (CommonApplicationState.IsDesignMode) return;

            // The base setter writes this value, in seconds, to every non-null command in
            // CommandCollection.
            base.CommandTimeout = DBConnectionInfo.GetSqlTimeout(); //app.config

            _isSetCommandTimeout = true;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only the container created in InitializeComponent is disposed here; base.Dispose
                // still runs in finally.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
