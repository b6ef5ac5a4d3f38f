using System;
using PrireNor.Defs;
using PrireNor.Globalization.TimeZone;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the date conversions between the server, the user and the client
    /// time zones: hands each call on to 088's <see cref="CTimeZoneManager"/>.
    /// </summary>
    public class CBLGlobalization : IBLGlobalization
    {
        private readonly CTimeZoneManager _timeZoneManager;

        /// <summary>
        /// The client time zone is the user's.
        /// </summary>
        public CBLGlobalization(string userTimeZoneName)
            : this(userTimeZoneName, string.Empty)
        {
        }

        /// <summary>
        /// An empty user time zone is the server's; an empty client time zone is the user's.
        /// </summary>
        public CBLGlobalization(string userTimeZoneName, string clientTimeZoneName)
        {
            _timeZoneManager = new CTimeZoneManager(userTimeZoneName, clientTimeZoneName);
        }

        public DateTime ClientDateToServerDate(DateTime clientDateTime)
        {
            return _timeZoneManager.ClientDateToServerDate(clientDateTime);
        }

        public DateTime UserDateToServerDate(DateTime userDateTime)
        {
            return _timeZoneManager.UserDateToServerDate(userDateTime);
        }

        public DateTime ServerDateToClientDate(DateTime serverDateTime)
        {
            return _timeZoneManager.ServerDateToClientDate(serverDateTime);
        }

        public DateTime UserDateToClientDate(DateTime userDateTime)
        {
            return _timeZoneManager.UserDateToClientDate(userDateTime);
        }

        public DateTime ClientDateToUserDate(DateTime clientDateTime)
        {
            return _timeZoneManager.ClientDateToUserDate(clientDateTime);
        }

        public DateTime ServerDateToUserDate(DateTime serverDateTime)
        {
            return _timeZoneManager.ServerDateToUserDate(serverDateTime);
        }

        public DateTime ToTimeZone(DateTime fromDateTime, string fromTimeZone, string toTimeZone)
        {
            return _timeZoneManager.ToTimeZone(fromDateTime, fromTimeZone, toTimeZone);
        }

        public void Dispose()
        {
        }
    }
}
