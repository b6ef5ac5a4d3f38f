using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// The documentation of a business policy: rich text and an optional attached file.
    /// </summary>
    public class PolicyDocumentation : MetadataObjectAdapter
    {
        public override Objects Type => Objects.PolicyDocumentationJson;

        public CatalogFile File { get; set; }

        public string Rtf { get; set; }

        public string FileName { get; set; }
    }
}
