using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The email a live process email task sends (a child of the task).
    /// </summary>
    public class AdhocEmailDefinition : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocEmailDefinition; }
        }

        public string Subject { get; set; }

        public List<Recipient> To { get; set; }

        public List<Recipient> Cc { get; set; }

        public List<Recipient> Bcc { get; set; }

        public string Content { get; set; }
    }
}
