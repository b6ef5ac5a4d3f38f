using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A business policy as stored in the metadata catalog (JSON form).
    /// </summary>
    public class Policy : MetadataObjectAdapter
    {
        public override Objects Type => Objects.PolicyJson;

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public List<PolicyVersion> Versions { get; set; }

        public PolicyDocumentation Documentation { get; set; }
    }
}
