/*
 * Sets and reads the UI culture of the calling thread only, turning any exception into a false
 * return or an empty string instead of letting it propagate.
 */
using System;
using System.Threading;
using System.Globalization;

namespace Vision.Forms.Globalization
{
    public sealed class CGlobalization
    {
        public CGlobalization()
        {
        }

        #region static methods

        public static bool SetUICulture(String culture)
        {
            // Any failure building the culture, such as an unknown or null name, yields false and
            // leaves the thread's culture unchanged.
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static String GetUICulture()
        {
            try
            {
                // A UI culture of "pt-BR" yields "pt".
                return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            }
            catch
            {
                return String.Empty;
            }
        }

        #endregion        
    }
}
