using System;
using System.Web;
using System.Web.Security.AntiXss;

namespace Prirenor.UtilCommon
{
    public class SecurityUtil
    {
        /// <summary>
        /// Encode the string to avoid XSS.  AntiXSSEncoder was used because was the only one given by Microsoft which is quite safe.
        /// </summary>
        /// <param name="stringToEncode">String to encode</param>
        /// <returns>Encoded string</returns>
        public static string EncodeString(string stringToEncode)
        {
            // Passing false encodes every non-alphanumeric character, including spaces, as a
            // character reference.
            return AntiXssEncoder.HtmlEncode(stringToEncode, false);
        }
    }
}
