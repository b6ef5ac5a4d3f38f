/*
 * Stored shape of a policy rule, with its item, rule code and context ids, tagged with the
 * PolicyRuleJson object type.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A rule of a policy version.
    /// </summary>
    public class PolicyRule : MetadataObjectAdapter
    {
        public override Objects Type => Objects.PolicyRuleJson;

        public Item Item { get; set; }

        public RuleCode RuleCode { get; set; }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<Guid?> Contexts { get; set; } = new List<Guid?>();
    }
}
