using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The email definition of a live process email task, as the modeler sends it.
    /// </summary>
    public class AdhocEmailDefinitionVO
    {
        public Guid ProcessId { get; set; }

        public Guid TaskId { get; set; }

        public string Subject { get; set; }

        public List<Recipient> To { get; set; }

        public List<Recipient> Cc { get; set; }

        public List<Recipient> Bcc { get; set; }

        public string Content { get; set; }
    }
}
