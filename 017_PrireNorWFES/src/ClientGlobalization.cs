using System;
using System.Globalization;
using Prirenor.Injection.Attributes;
using PrireNor.Globalization.TimeZone;
using PrireNor.Web.Interfaces.BL;

namespace PrireNor.WFES
{
    /// <summary>
    /// A server date as a client in a time zone sees it (the engine's message tags, map functions and
    /// map values): 088's time zone manager converts it, with the user's time zone as the client's;
    /// an empty time zone is the server's own.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ClientGlobalization : IGlobalization
    {
        public string ServerDateToClientStringDateWithCulture(DateTime datetime, string timezone, CultureInfo culture, string format = null)
        {
            return ServerDateToClientDateWithCulture(datetime, timezone).ToString(format, culture);
        }

        public DateTime ServerDateToClientDateWithCulture(DateTime datetime, string timezone)
        {
            return new CTimeZoneManager(timezone ?? string.Empty, string.Empty).ServerDateToClientDate(datetime);
        }

        public DateTime ServerDateToClientDateWhenDateHasTime(DateTime datetime, string timezone)
        {
            return datetime.TimeOfDay == TimeSpan.Zero ? datetime : ServerDateToClientDateWithCulture(datetime, timezone);
        }
    }
}
