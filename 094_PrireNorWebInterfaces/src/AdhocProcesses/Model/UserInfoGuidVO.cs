using System;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// A live-process user as the user service lists it, keyed by the user guid.
    /// </summary>
    public class UserInfoGuidVO
    {
        public Guid Id { get; set; }

        public string FullName { get; set; }

        public bool Enabled { get; set; }

        public bool EnabledForAssignation { get; set; }

        /// <summary>
        /// The user picture in base 64; null when the filter did not ask for pictures.
        /// </summary>
        public string Picture { get; set; }
    }
}
