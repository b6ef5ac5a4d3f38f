/*
 * Stores a render definition string with the form kind it targets and the view type, reporting the
 * RenderDefinition catalog type. UserfieldRenderDefinition builds on it.
 */
using System.Xml.Serialization;
using Prirenor.MD.BusinessEntities.Rendering.Model;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.Rendering
{
    public class RenderDefinition : MetadataObject
    {
        public string Definition { get; set; }

        public Prirenor.Catalog.Objects FormType { get; set; }

        public ViewType ViewType { get; set; }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.RenderDefinition; }
        }

        public RenderDefinition()
            : base(System.Guid.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Leaves FormType and ViewType at their default zero values; the render type string
        /// becomes the base name.
        /// </summary>
        public RenderDefinition(System.Guid guid, string renderType, string renderDefinition)
            : base(guid, renderType)
        {
            this.Definition = renderDefinition;
        }

        /// <summary>
        /// ViewType falls back to Desktop when the caller omits it, so callers only pass it for
        /// other views.
        /// </summary>
        public RenderDefinition(System.Guid guid, string renderType, string renderDefinition, Prirenor.Catalog.Objects formType, ViewType viewType = ViewType.Desktop)
            : base(guid, renderType)
        {
            this.Definition = renderDefinition;
            this.FormType = formType;
            this.ViewType = viewType;
        }
    }
}
