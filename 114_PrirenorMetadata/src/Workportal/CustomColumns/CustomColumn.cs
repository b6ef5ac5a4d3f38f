using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Workportal.CustomColumns
{
    /// <summary>
    /// The customized result columns of a process or an application (work portal inboxes and
    /// queries) as stored in the metadata catalog.
    /// </summary>
    public class CustomColumn : MetadataObjectAdapter
    {
        public override Objects Type => Objects.CustomizedColumn;

        /// <summary>When set, the default columns are shown instead of Columns.</summary>
        public bool UseDefault { get; set; }

        /// <summary>When set, the default columns are shown for sub processes instead of SubprocessColumns.</summary>
        public bool UseDefaultForSubprocesses { get; set; }

        public List<CustomizedColumnResult> Columns { get; set; }

        public List<CustomizedColumnResult> SubprocessColumns { get; set; }
    }
}
