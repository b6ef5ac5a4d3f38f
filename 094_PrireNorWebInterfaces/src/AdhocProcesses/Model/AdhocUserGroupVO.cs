using System;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// A live-process user group as the client creates or updates it.
    /// </summary>
    public class AdhocUserGroupVO
    {
        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }
    }
}
