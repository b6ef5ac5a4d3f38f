/*
 * Metadata object whose content is carried as JSON by its base class. It reports the Mapping
 * catalog type with a customizable override style, and is separate from the Mapping class in the
 * DocumentTemplates namespace. Both constructors run the same Initialize step, so DeployOnParent
 * starts false.
 */
using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Common
{
    /// <summary>
    /// Mapping Metadata
    /// </summary>
    [Serializable]
    public class Mapping : MetadataJsonObject
    {
        /// <summary>
        /// Draws a new random Guid and uses an empty name, so default-built mappings get distinct
        /// ids.
        /// </summary>
        public Mapping()
            : base(Guid.NewGuid(), string.Empty)
        {
            Initialize();
        }

        public Mapping(Guid id, string name)
            : base(id, name)
        {
            Initialize();
        }

        private void Initialize()
        {
            DeployOnParent = false;
        }

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.Mapping; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }
    }
}
