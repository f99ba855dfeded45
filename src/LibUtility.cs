using System;

namespace WellaTor
{
    public static class LibUtility
    {
        /// <summary>
        /// Returns the number with the configured country code and no trunk zero. With a country
        /// code of 46, both "0701234567" and "46701234567" become "46701234567".
        /// </summary>
        public static string GetPayerAlias(string mobilNr)
        {
            // mobile number must have a size
            if (mobilNr.Length < 7 || mobilNr.Length > 14)
            {
                throw new ResponseException(string.Format("SWISH not called; mobilNr={0} is invalid (too small or large)", mobilNr));
            }

            // add country code - we only support SWISHCOUNTRYCODE
            if (mobilNr.StartsWith(LibConfig.SWISHCOUNTRYCODE))
            {
                // remove any country code
                mobilNr = mobilNr.Substring(LibConfig.SWISHCOUNTRYCODE.Length);
            }
            // Only one leading zero is removed.
            if (mobilNr.StartsWith("0"))
            {
                // remove any leading zero
                mobilNr = mobilNr.Substring(1);
            }
            // add swish country code
            mobilNr = LibConfig.SWISHCOUNTRYCODE + mobilNr;
            return mobilNr;
        }
    }
}
