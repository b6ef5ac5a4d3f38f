using System;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Rendering
{
    /// <summary>
    /// Class that represents a XPath node definition.
    /// </summary>
    public class XpathNodeDefinition : MetadataObject
    {
        /// <summary>
        /// Gets or sets the definition.
        /// </summary>
        /// <value>The definition.</value>
        public string Definition { get; set; }

        /// <summary>
        /// Catalog type tag used to recognise this object; changing it changes how stored
        /// definitions are matched.
        /// </summary>
        public override Prirenor.Catalog.Objects Type => Prirenor.Catalog.Objects.XpathNodeDefinition;

        /// <summary>
        /// Initializes a new instance of the <see cref="XpathNodeDefinition"/> class.
        /// </summary>
        public XpathNodeDefinition()
            : base(System.Guid.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XpathNodeDefinition"/> class.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="xpathNodeDefinition">The xpath node definition.</param>
        public XpathNodeDefinition(System.Guid guid, string attributeName, string xpathNodeDefinition)
            : base(guid, attributeName)
        {
            this.Definition = xpathNodeDefinition;
        }
    }
}
