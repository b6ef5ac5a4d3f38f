using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// A live-process case as the client opens it: its number, the case and workflow whose global
    /// form it shows, the message after the last task and the user's current work items.
    /// </summary>
    public class AdhocCaseInfo
    {
        public int IdCase { get; set; }

        public bool HasGlobalForm { get; set; }

        public string RadNumber { get; set; }

        public int IdCaseForGlobalForm { get; set; }

        public string MsgTask { get; set; }

        public Guid IdWorkFlow { get; set; }

        public List<AdhocWorkitem> WorkItems { get; set; }
    }
}
