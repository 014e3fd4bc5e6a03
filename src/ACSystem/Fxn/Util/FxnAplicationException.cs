using System;

namespace SELROTEC.ACSystem.Fxn.Util
{
    /// <summary>
    /// アプリケーション例外
    /// </summary>
    public class FxnAplicationException : ApplicationException
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        public FxnAplicationException(string message)
            : base(message)
        {
        }
    }
}
