using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The owner, collaborators and report users of a live (ad hoc) process, as user ids.
    /// </summary>
    public class AdhocCollaboration : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocCollaboration; }
        }

        public int Owner { get; set; }

        public List<int> Collaborators { get; set; }

        public List<int> Reports { get; set; }

        public List<Guid> ReportUserGroups { get; set; }
    }
}
