/*
 * Holds an integer status code fixed at construction and turns it into a multi-line user-facing
 * message when asked. Reading ErroMessage calls GetErrorMessage, which returns fixed text for
 * codes 1, 2 and 3, joined with Environment.NewLine, and an empty string otherwise.
 */
using System;

namespace SELROTEC.ACSystem.Fxn.LevelUpConvert {
    /// <summary>
    /// 不具合対応のチェック状態
    /// </summary>
    public class Bug201007Status
    {
        /// <summary>
        /// エラーコードゲッター
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// エラーメッセージゲッター
        /// </summary>
        public string ErroMessage
        {
            get
            {
                // The message is rebuilt on every read rather than cached.
                return this.GetErrorMessage();
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        public Bug201007Status( int errorCode)
        {
            // The setter is private, so this is the only place the code is assigned.
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// エラーコードからメッセージを返す
        /// </summary>
        /// <returns>エラーメッセージ</returns>
        private string GetErrorMessage()
        {
            if (this.ErrorCode == 1)
            {
                return "未読み込みの自動仕訳データに異常が発見されました。" + Environment.NewLine +
                        "自動仕訳データが読み込めない可能性があります。" + Environment.NewLine +
                        "ＴＫＣヘルプデスクまでご連絡ください。";
            }
            if (this.ErrorCode == 2)
            {
                return "元帳管理開始年月に不正な値（999999）がセットされています。" + Environment.NewLine +
                       "ＴＫＣヘルプデスクまでご連絡ください。";
            }
            if (this.ErrorCode == 3)
            {
                return "仕訳データに、一部、不整合が発見されました。" + Environment.NewLine +
                        " ＴＫＣヘルプデスクまでご連絡ください。";
            }
            // Any other code, such as 0 or a negative value, falls through to an empty string
            // rather than null.
            return string.Empty;
        }
    }
}
