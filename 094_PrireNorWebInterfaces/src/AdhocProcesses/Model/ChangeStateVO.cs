using System;
using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// A request to move a live process to another state (draft, pilot, published) or to version it.
    /// InvalidateCases: whether the live cases are aborted on publishing (not given = yes).
    /// </summary>
    public class ChangeStateVO
    {
        public ICredential Credential { get; set; }

        public Guid ProcessId { get; set; }

        public bool? InvalidateCases { get; set; }
    }
}
