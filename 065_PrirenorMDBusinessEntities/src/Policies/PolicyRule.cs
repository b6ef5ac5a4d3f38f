/*
 * Policy item that pairs Item settings with rule logic in RuleCode and with the Contexts the rule
 * references.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.Catalog;
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class PolicyRule : PolicyItem
    {
        public Item Item { get; set; }

        /// <summary>
        /// Excluded from XML, so the documentation is not serialized with the rule.
        /// </summary>
        [XmlIgnore]
        public PolicyDocumentation PolicyDocumentation { get; set; }

        /// <summary>
        /// Created on first read, so the getter never returns null.
        /// </summary>
        private List<Context> _contexts;
        public List<Context> Contexts
        {
            get
            {
                if (_contexts == null)
                {
                    _contexts = new List<Context>();
                }
                return _contexts;
            }
            set { _contexts = value; }
        }

        public RuleCode RuleCode { get; set; }

        /// <summary>
        /// Neither constructor sets DeployOnParent. It comes out true from PolicyItem.
        /// </summary>
        public PolicyRule() : base(Guid.Empty, string.Empty)
        {
        }

        public PolicyRule(Guid id, string name) : base(id, name)
        {
        }

        public override Objects Type
        {
            get { return Objects.PolicyRule; }
        }
    }
}
