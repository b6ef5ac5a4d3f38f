using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Common
{
    //PRIRENOR MAPPING

    /// <summary>
    /// Mapping Resources
    /// </summary>
    public class MappingResource : MetadataJsonObject
    {
        public MappingResource()
            : base(Guid.NewGuid(), string.Empty)
        {
            // Resources travel with their parent mapping during deployment.
            DeployOnParent = true;
        }

        public MappingResource(Guid id, string name)
            : base(id, name)
        {
            DeployOnParent = true;
        }

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.MappingResource; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }
    }
}
