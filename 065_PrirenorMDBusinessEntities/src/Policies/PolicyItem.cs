/*
 * Abstract base for policy items such as rules, tables and preconditions. It supports overriding
 * and deploys with its parent.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public abstract class PolicyItem : MetadataObject
    {
        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }

        private string DisplayName { get; set; }
        private string Description { get; set; }
        private int Priority { get; set; }
        private DateTime EnabledFromDate { get; set; }
        private DateTime EnabledToDate { get; set; }
        

        /// <summary>
        /// This is the only constructor, so every derived item starts with DeployOnParent set to
        /// true, even when its own constructor does not set it.
        /// </summary>
        protected PolicyItem(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }
    }
}
