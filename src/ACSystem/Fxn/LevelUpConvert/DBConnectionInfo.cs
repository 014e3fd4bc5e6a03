/*
 * Reads the SQL command timeout, in seconds, from an appSettings key and returns it as an int or a
 * TimeSpan.
 */
using System;
using System.Configuration;

namespace SELROTEC.ACSystem.Fxn.LevelUpConvert
{
    public static class DBConnectionInfo
    {
        private static String GetConfigString(string keyName)
        {
            String conString = ConfigurationManager.AppSettings[keyName];

            if (conString == null)
            {
                // A missing key throws rather than falling back to a default.
                throw new InvalidOperationException("ConnectionStringが設定されていません。");
            }

            return conString;
        }

        public static int GetSqlTimeout()
        {
            return int.Parse(GetConfigString("SQLCommand.CommandTimeout"));
        }

        public static TimeSpan GetSqlTimeoutSpan()
        {
            // A value of "30" gives a 30-second TimeSpan; a non-numeric value makes int.Parse
            // throw.
            return new TimeSpan(0, 0, int.Parse(GetConfigString("SQLCommand.CommandTimeout")));
        }
    }
}
