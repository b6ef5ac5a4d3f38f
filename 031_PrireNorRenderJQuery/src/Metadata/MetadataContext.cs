/*
 * Holds one metadata strategy given at construction and passes form requests to it, so callers get
 * a Form without knowing which strategy builds it.
 */
using PrireNor.Web.Interfaces.Render;
using Prirenor.Metadata.Forms;

namespace PrireNor.Render.JQuery.Metadata
{
    internal class MetadataContext
    {
        private IMetadataStrategy _metadataStrategy;

        public MetadataContext(IMetadataStrategy metadataStrategy)
        {
            _metadataStrategy = metadataStrategy;
        }

        public Form GetForm()
        {
            return _metadataStrategy.GetForm();
        }
    }
}
