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

        /// <summary>The display name and name of the entity the constructor creates.</summary>
        public string DisplayNameEntity { get; set; }

        public string NameEntity { get; set; }

        /// <summary>What creates the instance (its kind and the referenced object), when set.</summary>
        public EntityConstructorCreator Creator { get; set; }

        /// <summary>The entity whose values the new instance inherits, when set.</summary>
        public System.Guid? InheritEntity { get; set; }
    }

    public class EntityConstructorCreator
    {
        public string Type { get; set; }

        public System.Guid Reference { get; set; }
    }
}
