using System;
using PrireNor.Globalization;

namespace PrireNor.WFES.Util
{
	/// <summary> 
    /// Utils component for manage   
    /// </summary> 
	public class DatesUtillity
	{
        /// <summary>
        /// Reassigned on every conversion; holds only the last manager used.
        /// </summary>
        PrireNor.Globalization.TimeZone.CTimeZoneManager oTimeZoneManager;
        private Authentication.CCredential _credential;

        public Authentication.CCredential Credential
        {
            get { return _credential; }
            set { _credential = value; }
        }

        /// <summary> 
        /// Format a date befor show it
        /// </summary> 
        /// <param name="date">Date for format</param> 
        /// <returns>Date formated</returns>
        public String FormatDate(DateTime? date)
        {
            return FormatDate(date, true);
        }

        /// <summary> 
        /// Format a date befor show it
        /// </summary> 
        /// <param name="date">Date for format</param> 
        /// <returns>Date formated</returns>
        public String FormatDate(DateTime? date, bool showTime)
        {
            if (showTime)
                return FormatDateTime(date);
            else
                return FormatOnlyDate(date);
        }

        /// <summary> 
        /// Format a date befor show it
        /// </summary> 
        /// <param name="date">Date for format</param> 
        /// <returns>Date formated</returns>
        public String FormatDateTime(DateTime? date)
        {
            // A null date yields an empty string rather than a placeholder.
            if (!date.HasValue)
                return string.Empty;

            DateTime my_date = date.Value;
            my_date = GetGlobalizationDate(my_date);
            // The pattern comes from the invariant culture, but ToString runs with the thread's
            // current culture, so separators and names can still follow it.
            String sFormat = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " +
                             System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
            return my_date.ToString(sFormat);
        }

        /// <summary> 
        /// Format a date befor show it
        /// </summary> 
        /// <param name="date">Date for format</param> 
        /// <returns>Date formated</returns>
        public String FormatOnlyDate(DateTime? date)
        {
            // A null date yields an empty string; the time of day is dropped after the zone shift,
            // so the shifted date can differ from the server date.
            if (!date.HasValue)
                return string.Empty;

            DateTime my_date = date.Value;
            my_date = GetGlobalizationDate(my_date);
            string sFormat = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern;
            return my_date.ToString(sFormat);
        }

        /// <summary> 
        /// Get date applying the time zone of user
        /// </summary> 
        /// <param name="date">format date</param> 
        /// <returns>date converted</returns>
        private DateTime GetGlobalizationDate(DateTime date)
        {
            // Without a credential no time zone is known, so the server time is returned
            // unchanged.
            if ((object)this._credential != null)
            {
                // A new manager is built on every call from the credential's current time zone, so
                // changing Credential takes effect on the next format.
                oTimeZoneManager = new PrireNor.Globalization.TimeZone.CTimeZoneManager(this._credential.TimeZone, "");
                return oTimeZoneManager.ServerDateToClientDate(date);
            }
            else
            {
                //We cannot convert the date, use the server date
                return date;
            }
        }
	}
}
