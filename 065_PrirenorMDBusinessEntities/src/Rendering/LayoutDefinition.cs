/*
 * Metadata object holding a layout definition as text, reported as the LayoutDefinition catalog
 * type.
 */
using System.Xml.Serialization;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.Rendering
{
    public class LayoutDefinition : MetadataObject
    {
        public string Definition { get; set; }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.LayoutDefinition; }
        }

        public LayoutDefinition()
            : base(System.Guid.Empty, string.Empty)
        {
        }

        /// <summary>
        /// The layout type string becomes the base object's name, and the definition text is stored
        /// as given.
        /// </summary>
        public LayoutDefinition(System.Guid guid, string layoutType, string layoutDefinition) : base(guid, layoutType)
        {
            this.Definition = layoutDefinition;
        }
    }
}
