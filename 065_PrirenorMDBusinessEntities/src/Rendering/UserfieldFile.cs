/*
 * Userfield file whose content is a definition string, with a customizable override style. Both
 * constructors set it to deploy with its parent.
 */
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Rendering
{
    public class UserfieldFile : MetadataObject
    {
        public string Definition { get; set; }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.UserfieldFile; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }

        public UserfieldFile()
        {
            this.DeployOnParent = true;
        }

        /// <summary>
        /// Also sets ParentId on the base object, tying the file to the given parent; the
        /// parameterless constructor leaves ParentId untouched.
        /// </summary>
        public UserfieldFile(System.Guid guid, string renderType, string userfieldDefinition, System.Guid parentId)
            : base(guid, renderType) {
            this.Definition = userfieldDefinition;
            DeployOnParent = true;
            ParentId = parentId;
        }
    }
}
