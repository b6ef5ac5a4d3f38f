using System;
using System.Text.RegularExpressions;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// Converts a date string in Unit timespan format to normal datetime format
    /// </summary>
    public class ToDateWithUnixTimespan : AbstractXPathExpression
    {
        #region Fields
        private readonly string _stringDate;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initiialization constructor
        /// </summary>
        /// <param name="stringDate">A date in unit timespan form</param>        
        public ToDateWithUnixTimespan(string stringDate)
        {
            _stringDate = stringDate;
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Converts string to date as local time
        /// </summary>
        /// <returns>Date</returns>
        public override object eval()
        {
            // The match need not cover the whole string, so text such as "/Date(1234+0100)/"
            // passes.
            var regex = new Regex("(d|D)ate\\((\\d*(\\-|\\+)?\\d*?)\\)");
            if (!regex.IsMatch(_stringDate))
                throw new InvalidOperationException("Input string is not in a correct Unix Timespan format");

            // Takes the text between "Date(" and the first ")"; the pattern also accepts
            // lower-case "date(", which this search does not find.
            string input = _stringDate.Substring(0, _stringDate.IndexOf(")", StringComparison.Ordinal)).Substring(_stringDate.IndexOf("Date(", StringComparison.Ordinal) + 5);
            DateTime date = ToNetTime(input);
            return date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
        }

        /// <summary>
        /// Converts unix timespan to datetime        
        /// </summary>
        /// <returns>Date</returns>
        private DateTime ToNetTime(string value)
        {        
            // Any offset after a sign is discarded, so the value is read as plain UTC
            // milliseconds; a leading minus marks a date before the epoch and is kept.
            if (value.LastIndexOf("-", StringComparison.Ordinal) > 0)
            {
                value = value.Substring(0, value.LastIndexOf("-", StringComparison.Ordinal));
            }

            if (value.Contains("+"))
            {
                value = value.Substring(0, value.IndexOf("+", StringComparison.Ordinal));
            }

            long result = Convert.ToInt64(value);
            var unixEpoch = new DateTime(1970, 1, 1);
            // Example: 86400000 ms adds one day of ticks to the epoch, giving 1970-01-02 00:00
            // UTC.
            var dateTicks = (result*TimeSpan.TicksPerMillisecond) + unixEpoch.Ticks;

            return new DateTime(dateTicks, DateTimeKind.Utc);            
        }        
        #endregion
    }
}
