using System;

namespace Prirenor.Interfaces.AuthLog
{

    /// <summary>
    /// Model for the Authentication Log class
    /// </summary>
    public class AuthLogInfo
    {
        #region Properties

        /// <summary>obtains the date when the event ocurred</summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Domain and UserName together identify the account that attempted the event.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Identifyer of the user
        /// </summary>
        public int IdUser { get; set; }

        /// <summary>
        /// Username that attempted to use the framework
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Configured IP in the network (IP from the client which was used to access the prirenor server)
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Field that stores the event type that ocurred
        /// </summary>
        public int? IdAuthLogEventType { get; set; }

        /// <summary>
        /// Text form of the event type; the enum property below is derived only from
        /// IdAuthLogEventType.
        /// </summary>
        public string AuthLogEventType { get; set; }

        /// <summary>
        /// Field that stores the event sub-type that ocurred
        /// </summary>
        public int? IdAuthLogEventSubType { get; set; }

        /// <summary>
        /// Text form of the event sub-type; the enum property below is derived only from
        /// IdAuthLogEventSubType.
        /// </summary>
        public string AuthLogEventSubType { get; set; }

        /// <summary>
        /// Authentication event type member
        /// </summary>
        public AuthenticationLogEventType AuthenticationLogEventType
        {
            get
            {
                // A null id maps to None, and any other value is cast without a range check. For
                // example, 2 gives OnLogOff and 42 gives an enum value with no name.
                return (IdAuthLogEventType.HasValue)? (AuthenticationLogEventType)IdAuthLogEventType.Value : Interfaces.AuthLog.AuthenticationLogEventType.None;
            }
        }

        /// <summary>
        /// Authentication event sub-type member
        /// </summary>
        public AuthenticationLogEventSubType AuthenticationLogEventSubType
        {
            get
            {
                // Follows the same rule as the event type: null gives None, and an id of 3 gives
                // InvalidPassword.
                return (IdAuthLogEventSubType.HasValue) ? (AuthenticationLogEventSubType)IdAuthLogEventSubType.Value : Interfaces.AuthLog.AuthenticationLogEventSubType.None;
            }
        }
        #endregion Properties
    }
}
