/*
 * Top-level policy metadata object with a display name, a description and its versions. It
 * supports overriding and deploys with its parent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Policy : MetadataObject
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }

        private List<PolicyVersion> _versions;

        /// <summary>
        /// Excluded from XML serialization, so a serialized policy carries no versions. The list is
        /// created on first read, and setting null makes the next read create a fresh list.
        /// </summary>
        [XmlIgnore]
        public List<PolicyVersion> Versions
        {
            get
            {
                if (_versions == null)
                {
                    _versions = new List<PolicyVersion>();
                }
                return _versions;
            }
            set { _versions = value; }
        }

        /// <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get { return Objects.Policy; }
        }

        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }

        /// <summary>
        /// Produces Guid.Empty and an empty name, not a null name.
        /// </summary>
        public Policy() : base(Guid.Empty, string.Empty)
        {
            DeployOnParent = true;
        }

        public Policy(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }
    }
}
