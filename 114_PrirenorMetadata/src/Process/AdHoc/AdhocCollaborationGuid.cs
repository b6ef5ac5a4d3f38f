using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The report users (as user GUIDs) and report user groups of a live process, as the modeler sends them.
    /// </summary>
    public class AdhocCollaborationGuid
    {
        public List<Guid> Reports { get; set; }

        public List<Guid> ReportUserGroups { get; set; }
    }
}
