using System;
using System.Globalization;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// Converts a date to unix timespan
    /// </summary>
    public class ToStringDateWithUnixTimespan : AbstractXPathExpression
    {
        #region Fields
        private readonly DateTime? _date;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initiialization constructor
        /// </summary>
        /// <param name="date">Date to convert</param>
        public ToStringDateWithUnixTimespan(DateTime? date)
        {
            _date = date;
        }
        #endregion
        #region Override Methods

        //eg: 346159200000
        /// <summary>
        /// Converts date to unix timespan string
        /// </summary>
        /// <returns>Unix timespan string</returns>
        public override object eval()
        {
            string unixTime = null;
            if (_date != null)
            {
                // Output example: a UTC instant one second after the epoch gives "/Date(1000)/"; a
                // null date gives null.
                unixTime = string.Format("/Date({0})/", ToUnixTime(_date.Value));
            }

            return unixTime;
        }

        /// <summary>
        /// Converts biagi datetimeformat to unix timespan
        /// </summary>
        /// <returns>unixtimespan</returns>
        private string ToUnixTime(DateTime date)
        {
            // Local and unspecified values are both treated as local and shifted to UTC before the
            // epoch is subtracted.
            DateTime dateUtc = date.Kind == DateTimeKind.Utc ? date : date.ToUniversalTime();
            var unixEpoch = new DateTime(1970, 1, 1);
            long dateTicks = (dateUtc - unixEpoch).Ticks;
            // Integer division drops sub-millisecond ticks.
            var strDate = (dateTicks / TimeSpan.TicksPerMillisecond).ToString(CultureInfo.InvariantCulture);

            return strDate;
        }
        #endregion
    }
}
