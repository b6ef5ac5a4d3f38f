using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Entities.Contexts
{
    /// <summary>
    /// A stakeholder context of the metadata catalog.
    /// </summary>
    public class Context : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Context; }
        }
    }
}
