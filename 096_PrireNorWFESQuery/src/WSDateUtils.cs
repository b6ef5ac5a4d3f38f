/*
 * Turns DateTime values into one fixed en-US text layout and back, so a string written here parses
 * here.
 */
using System;
using System.Globalization;

namespace PrireNor.WFES.Query
{
    public class WSDateUtils
    {
        public static string GetStdStringFromDate(DateTime oDate)
        {
            IFormatProvider formatProvider = new CultureInfo("en-US");

            return oDate.ToString("yyyy/MM/dd H:mm:ss", formatProvider);
        }

        public static DateTime GetDateFromStdString(string sDate)
        {
            IFormatProvider formatProvider = new CultureInfo("en-US");

            // ParseExact throws a FormatException on any string not in exactly this layout.
            return DateTime.ParseExact(sDate, "yyyy/MM/dd H:mm:ss", formatProvider);
        }
    }
}
