using System;
using System.Linq;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Rendering
{
    /// <summary>
    /// Class that represents the properties of an element from the form
    /// </summary>
    public class PropertiesDefinition : MetadataObject
    {
        /// <summary>
        /// Gets or sets the definition.
        /// </summary>
        /// <value>The definition.</value>
        public string Definition { get; set; }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.PropertiesDefinition; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesDefinition"/> class.
        /// </summary>
        public PropertiesDefinition()
            : base(System.Guid.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesDefinition"/> class.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <param name="renderType">Type of the render.</param>
        /// <param name="renderDefinition">The render definition.</param>
        public PropertiesDefinition(System.Guid guid, string renderType, string renderDefinition)
            : base(guid, renderType)
        {
            this.Definition = renderDefinition;
        }
    }
}
