using System;

namespace Prirenor.Interfaces.AuthLog
{
    /// <summary>
    /// Class used as model for Auth log filter queries
    /// </summary>
    public class AuthLogParameters
    {
        /// <summary>
        /// The user name to look for in the authenticationLog table
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The  domain to look for in the authenticationLog table
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// The starting date to look for a new in authenticationLog table
        /// </summary>
        public DateTime? DtFrom { get; set; }

        /// <summary>
        /// Final time where we have to find a new in authenticationLog table
        /// </summary>
        public DateTime? DtTo { get; set; }

        /// <summary>
        /// Event type to look for in the authenticationLog table
        /// </summary>
        public AuthenticationLogEventType EventType { get; set; }

        /// <summary>
        /// Event subtype to look for in the authenticationLog table
        /// </summary>
        public AuthenticationLogEventSubType EventSubType { get; set; }
    }
}
