using System;
using System.Configuration;
using System.Globalization;

using Vision.Util;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Utilitarios de uso general para el monitor basado en la capa PAL
    /// </summary>
    public class BAUtil
    {

        public static string formatDate(Object cultureInfo, System.DateTime date, String pattern)
        {
            System.DateTime myDate = (System.DateTime)date;

            // A pattern wins over the culture's full date-time pattern; a null culture falls back
            // to the current culture.
            if (pattern != null && pattern.Length > 0)
            {
                return myDate.ToString(pattern, (CultureInfo)cultureInfo);
            }

            if (cultureInfo != null)
            {
                CultureInfo ci = (CultureInfo)cultureInfo;
                return myDate.ToString(ci.DateTimeFormat.FullDateTimePattern, (CultureInfo)cultureInfo);
            }
            else
            {
                // Here the pattern is null or empty, so the default "G" format of the current
                // culture is used.
                return myDate.ToString(pattern, (CultureInfo)cultureInfo);
            }

        }

        public static string formatCurrency(decimal value, Object cultureInfo)
        {
            // "C" gives currency with the culture's symbol and decimals, e.g. 1234.5 in en-US
            // gives "$1,234.50".
            return value.ToString("C", (CultureInfo)cultureInfo);
        }

        public static string formatDecimal(decimal value, Object cultureInfo)
        {
            // "F" uses the culture's default number of decimal digits, e.g. 2 in en-US, so 3.456
            // gives "3.46".
            return value.ToString("F", (CultureInfo)cultureInfo);
        }

        public static string formatFullDateFormat(Object cultureInfo, System.DateTime date, String pattern)
        {
            System.DateTime myDate = (System.DateTime)date;

            if (cultureInfo != null)
            {
                CultureInfo ci = (CultureInfo)cultureInfo;
                // Long date plus short time, e.g. in en-US "Monday, January 6, 2020 3:05 PM".
                return myDate.ToString(ci.DateTimeFormat.LongDatePattern + " " + ci.DateTimeFormat.ShortTimePattern, ci);
            }
            else
            {
                return myDate.ToString(pattern, (CultureInfo)cultureInfo);
            }
        }

        /**
          * Indica si cadena dada es número entero o no
          * @param str
          * @return
          */
        public static bool isNumber(String str)
        {
            // Only ASCII digits count; signs, spaces and decimal points give false, and null or
            // empty gives false.
            if (str == null || str.Length == 0)
                return false;
            for (int i = 0; i < str.Length; i++)
            {
                if ("0123456789".IndexOf(str[i]) == -1)
                    return false;
            }
            return true;
        }

        public static string BuildXPath(string sAttPath)
        {
            return BuildXPath(sAttPath, true);
        }

        /// <summary>
        /// Construye un "XPath" completo y correcto 
        /// a partir de la ruta en la memoria de la aplicación que lo contiene
        /// sin comillas
        /// </summary>
        /// <param name="sAttPath"></param>
        /// <returns>El XPath construido</returns>
        public static string BuildXPath(string sAttPath, bool bIncludeDot)
        {

            // Null and empty input are returned as they are.
            if (sAttPath == null || sAttPath.Length == 0)
            {
                return sAttPath;
            }

            // Partir la cadena y verificar su longitud
            string[] arrayPaths = BACEntityManagerUtil.GetAttPathArray(sAttPath);

            //Recorrer y construir la cadena
            string strResult = "";
            for (int i = 0; i < arrayPaths.Length; i++)
            {
                // Empty segments are skipped, but the dot check still uses the array length, so an
                // empty last segment leaves a trailing dot.
                if (arrayPaths[i].Length != 0)
                {
                    strResult += arrayPaths[i];
                    if (i < arrayPaths.Length - 1)
                    {
                        strResult += ".";
                    }
                }
            }
            if (!bIncludeDot && strResult.EndsWith("."))
            {
                strResult = strResult.Substring(0, strResult.Length - 1);
            }
            return strResult;
        }

        /// <summary>
        /// Identifica la aplicación en modoClúster
        /// </summary>
        /// <returns></returns>
        public static bool isClustered()
        {
            bool isCluster = false;

            // Clustered mode depends only on the presence of the "FarmNodes" setting, not on its
            // value.
            if (ConfigurationSettings.AppSettings["FarmNodes"] != null)
            {
                isCluster = true;
            }

            return isCluster;
        }
    }
}
