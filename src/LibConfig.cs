/*
 * Reads the database connection string and the logging and Swish settings from the application
 * configuration, looking each key up on every property access.
 */
using System.Linq;

using System.Configuration;
using System.Collections.Specialized;

namespace WellaTor
{
    public static class LibConfig
    {
        // properties - connection strings
        static readonly ConnectionStringSettingsCollection _conSettings = ConfigurationManager.ConnectionStrings;
        public static string WEBASCON
        {
            get
            {
                // A missing WEBASCON entry yields an empty string rather than null.
                ConnectionStringSettings item = _conSettings["WEBASCON"];
                if (item != null)
                {
                    return item.ConnectionString;
                }
                return string.Empty;
            }
        }

        // configuration settings read from web.config
        static readonly NameValueCollection _appSettings = ConfigurationManager.AppSettings;
        public static bool ISLOG
        {
            get
            {
                // Only the exact lowercase text true enables logging; True, TRUE or a missing key
                // leave it off.
                if (_appSettings["ISLOG"] == "true")
                    return true;
                else
                    return false;
            }
        }
        public static string SWISHCURRENCY
        {
            get
            {
                // Returns null when the key is absent.
                return _appSettings["SWISHCURRENCY"];
            }
        }
        public static string SWISHCOUNTRYCODE
        {
            get
            {
                // GetPayerAlias both strips this value from phone numbers and prepends it.
                return _appSettings["SWISHCOUNTRYCODE"];
            }
        }

    }
}
