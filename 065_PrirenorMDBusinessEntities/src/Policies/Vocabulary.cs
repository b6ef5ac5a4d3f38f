/*
 * Metadata object with no fields beyond the base. Context references it, and Definition stores its
 * Guid.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;

namespace Prirenor.MD.BusinessEntities.Policies
{
    /// <summary>
    /// Represents the metadata of the Vocabularies
    /// </summary>
    public class Vocabulary : MetadataObject
    {
        /// <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get { return Objects.Vocabulary; }
        }

        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }


        /// <summary>
        /// Produces Guid.Empty and an empty name. Both constructors deploy with the parent, and the
        /// type supports overriding.
        /// </summary>
        public Vocabulary() : base(Guid.Empty, string.Empty)
        {
            DeployOnParent = true;
        }

        public Vocabulary(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }
    }
}
