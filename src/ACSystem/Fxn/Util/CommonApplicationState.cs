/*
 * Reports whether code is running inside a component designer by asking LicenseManager whether its
 * usage mode is design time.
 */
using System.ComponentModel;

namespace SELROTEC.ACSystem.Fxn.Util
{
    /// <summary>
    /// アプリケーション共通の状態
    /// </summary>
    public static class CommonApplicationState
    {
        /// <summary>
        /// コンポーネントデザイナ上で動作中かどうか
        /// </summary>
        public static bool IsDesignMode
        {
            get
            {
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }
    }
}
