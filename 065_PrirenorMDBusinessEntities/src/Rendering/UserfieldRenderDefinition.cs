/*
 * Render definition for userfields: it reports its own catalog type and a customizable override
 * style, and both constructors set it to deploy with its parent.
 */
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Rendering
{
    public class UserfieldRenderDefinition : RenderDefinition
    {
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.UserfieldRenderDefinition; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }

        /// <summary>
        /// Chains to RenderDefinition's parameterless constructor, so the id is Guid.Empty and the
        /// name is empty.
        /// </summary>
        public UserfieldRenderDefinition()
        {
            this.DeployOnParent = true;
        }

        /// <summary>
        /// Uses the three-argument base constructor, so FormType and ViewType stay at their
        /// defaults.
        /// </summary>
        public UserfieldRenderDefinition(System.Guid guid, string renderType, string renderDefinition) :base(guid,renderType,renderDefinition){

            this.DeployOnParent = true;
        }
    }
}
