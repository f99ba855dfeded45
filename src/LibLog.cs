/*
 * Joins its arguments with colons and appends them to the web server log for the current request,
 * but only when ISLOG is on.
 */
using System.Web;

namespace WellaTor
{
    public static class LibLog
    {
        public static void Log(params string[] list)
        {
            if (LibConfig.ISLOG)
            {
                HttpResponse httpResponse = HttpContext.Current.Response;
                string s = "";
                foreach (string str in list)
                {
                    // The test is on the joined text, so empty leading arguments add no colon:
                    // ("a", "b") gives "a:b".
                    if (string.IsNullOrEmpty(s))
                        s += str;
                    else
                        s = s + ":" + str;
                }
                httpResponse.AppendToLog(s);
            }
        }
    }
}
