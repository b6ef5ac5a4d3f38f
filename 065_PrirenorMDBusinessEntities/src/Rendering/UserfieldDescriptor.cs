/*
 * Userfield descriptor held as a definition string, with its own catalog type and a customizable
 * override style.
 */
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Rendering
{
    public class UserfieldDescriptor : MetadataObject
    {
        public string Definition { get; set; }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.UserfieldDescriptor; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }

        public UserfieldDescriptor() 
            : base(System.Guid.Empty, string.Empty)
        {
        }

        /// <summary>
        /// The render type string becomes the base name and the descriptor text is stored
        /// unchanged. The parameterless constructor instead uses Guid.Empty and an empty name.
        /// </summary>
        public UserfieldDescriptor(System.Guid guid, string renderType, string userfieldDefinition) :
            base(guid, renderType)
        {
            this.Definition = userfieldDefinition;
        }
    }
}
