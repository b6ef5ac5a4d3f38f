using System;
using System.Web;
using System.Security.Cryptography;


// PrireNor Rest/WS 
using PrireNor.Web.Services.Model;

namespace PrireNor.Web.Services.Model
{
    /// <summary>
    /// XML SOAP specific date utilities class
    /// </summary>
    public class WSDateUtils
    {
        /// <summary>
        /// Gets a standard string from a DateTime
        /// </summary>
        /// <param name="oDate">Date</param>
        /// <returns>Standard string</returns>
        public static string GetStdStringFromDate(DateTime oDate)
        {
            // The en-US culture fixes the '/' and ':' separators whatever culture the server runs
            // under.
            System.IFormatProvider formatProvider = new System.Globalization.CultureInfo("en-US");
            // H gives the hour without zero padding in 24-hour time, for example 2024/03/05
            // 9:07:02.
            return oDate.ToString("yyyy/MM/dd H:mm:ss", formatProvider);
        }
    }
}
