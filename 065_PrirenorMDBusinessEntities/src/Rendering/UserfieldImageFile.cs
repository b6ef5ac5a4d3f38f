/*
 * Binary counterpart of the userfield file: it keeps image bytes instead of text, reports its own
 * catalog type, and both constructors set it to deploy with its parent.
 */
using System.Xml.Serialization;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.Rendering
{
    public class UserfieldImageFile : MetadataObject
    {
        /// <summary>
        /// Tagged BinaryField, unlike the text Definition of the other userfield types.
        /// </summary>
        [BinaryField]
        public byte[] Image { get; set; }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.UserfieldImageFile; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }

        public UserfieldImageFile()
        {
            this.DeployOnParent = true;
        }

        /// <summary>
        /// The array is stored by reference, not copied, so later changes to the caller's array
        /// show here; ParentId is set as well.
        /// </summary>
        public UserfieldImageFile(System.Guid guid, string renderType, byte[] image, System.Guid parentId):base(guid,renderType)
        {
            Image = image;
            DeployOnParent = true;
            ParentId = parentId;
        }
    }
}
