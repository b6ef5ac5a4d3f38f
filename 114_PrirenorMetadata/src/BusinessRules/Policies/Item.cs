using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// The common data of a policy item (precondition, rule, rule table, decision table).
    /// </summary>
    public class Item
    {
        public string Description { get; set; }

        public string DisplayName { get; set; }

        public DateTime EnabledFromDate { get; set; }

        public DateTime EnabledToDate { get; set; }

        public bool? Enabled { get; set; }

        public int Priority { get; set; }

        public Guid GuidPolicyVersion { get; set; }
    }
}
