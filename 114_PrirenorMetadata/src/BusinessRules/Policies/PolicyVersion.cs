using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A version of a business policy; its items are its children in the catalog.
    /// </summary>
    public class PolicyVersion : MetadataObjectAdapter
    {
        public override Objects Type => Objects.PolicyVersionJson;

        public int Version { get; set; }
    }
}
