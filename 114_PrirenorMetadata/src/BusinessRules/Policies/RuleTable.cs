using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A rule table of a policy version: one rule code per row.
    /// </summary>
    public class RuleTable : MetadataObjectAdapter
    {
        public override Objects Type => Objects.RuleTableJson;

        public Item Item { get; set; }

        public List<RuleTableColumn> Columns { get; set; }

        public List<RuleCode> RuleCodes { get; set; }

        public int? Width { get; set; }

        public int? Height { get; set; }

        public List<Guid?> Contexts { get; set; } = new List<Guid?>();
    }
}
