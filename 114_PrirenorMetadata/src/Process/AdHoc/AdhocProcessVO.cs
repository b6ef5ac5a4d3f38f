using System;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The editable fields of a live process, as the modeler sends them.
    /// </summary>
    public class AdhocProcessVO
    {
        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public Guid? Category { get; set; }

        public bool EnableCustomizedCaseNumber { get; set; }

        public string CaseNumberPrefix { get; set; }

        public string CaseNumberSuffix { get; set; }
    }
}
