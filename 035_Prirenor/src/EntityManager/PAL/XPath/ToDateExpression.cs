using System;
using System.Globalization;
using System.Threading;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// Expression to convert a string to a date
    /// </summary>
    public class ToDateExpression : AbstractXPathExpression
    {
        #region Fields
        private readonly string _stringDate;
        private readonly string _customFormat;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initiialization constructor
        /// </summary>
        /// <param name="stringDate">The string to be converted</param>
        /// <param name="customFormat">The input format of the string</param>
        public ToDateExpression(string stringDate, string customFormat)
        {
            _stringDate = stringDate;
            _customFormat = customFormat;
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Converts string to date as local time
        /// </summary>
        /// <returns>Date</returns>
        public override object eval()
        {                        
            DateTime date;            
            // The round-trip format is tried first, then the same pattern without fractions, then
            // without seconds; if all fail the conversion throws.
            if (!string.IsNullOrEmpty(_customFormat) && _customFormat.ToLower().Equals("o"))
            {
                //had to do this for troubleshooting -> 'o' datetimeformatter (aka "roundtrip" from http://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx)
                if (!DateTime.TryParseExact(_stringDate, _customFormat, null, DateTimeStyles.None, out date) &&
                    !DateTime.TryParseExact(_stringDate, "yyyy-MM-ddTHH:mm:ss", null, DateTimeStyles.None, out date) &&
                    !DateTime.TryParseExact(_stringDate, "yyyy-MM-ddTHH:mm", null, DateTimeStyles.None, out date))
                    throw new InvalidOperationException(string.Format("Cannot convert {0} to datetime", _stringDate));
            }
            else if (!string.IsNullOrEmpty(_customFormat))
            {
                // Custom formats and the plain parse use the UI culture, so day and month order
                // follow the user's language.
                date = DateTime.ParseExact(_stringDate, _customFormat, Thread.CurrentThread.CurrentUICulture);                
            }
            else
            {
                date = DateTime.Parse(_stringDate, Thread.CurrentThread.CurrentUICulture);
            }

            // Parsed UTC values are returned as local time; other kinds pass through unchanged.
            return date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
            
        }
        #endregion
    }
}
