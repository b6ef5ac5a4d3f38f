using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The alarm of a live process task, as the modeler sends it.
    /// </summary>
    public class AdhocTaskAlarmVO
    {
        public Guid ProcessId { get; set; }

        public Guid TaskId { get; set; }

        public bool Enabled { get; set; }

        public int LapseMode { get; set; }

        public List<RecipientsType> Recipients { get; set; }
    }
}
