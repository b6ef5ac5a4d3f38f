using System;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// The answer to starting a live process: the process and the case created.
    /// </summary>
    public class AdhocProcessInfo
    {
        public Guid IdProcess { get; set; }

        public AdhocCaseInfo CaseInfo { get; set; }
    }
}
