using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Entities.Constructors
{
    /// <summary>
    /// A constructor of entity instances.
    /// </summary>
    public class EntityConstructor : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.EntityConstructor; }
        }
    }
}
