/*
 * Numbered version of a policy that holds its policy items. It supports overriding and deploys
 * with its parent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class PolicyVersion : MetadataObject
    {
        public int Version { get; set; }
        private List<PolicyItem> _items;

        /// <summary>
        /// Excluded from XML. Because the list is typed as the abstract PolicyItem, it can mix
        /// rules, tables, decision tables and preconditions.
        /// </summary>
        [XmlIgnore]
        public List<PolicyItem> Items
        {
            get
            {
                // Created on first read, so the getter never returns null. Setting null makes the
                // next read create a fresh empty list.
                if (_items == null)
                {
                    _items = new List<PolicyItem>();
                }
                return _items;
            }
            set { _items = value; }
        }

        /// <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get { return Objects.PolicyVersion; }
        }

        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }

        public PolicyVersion() : base(Guid.Empty, string.Empty)
        {
            DeployOnParent = true;
        }

        public PolicyVersion(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }
    }
}
