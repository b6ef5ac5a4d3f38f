using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The data schema of a live (ad hoc) process.
    /// </summary>
    public class AdhocDataSchema : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocDataSchema; }
        }

        public System.Collections.Generic.List<AdhocDataSchemaProperty> Properties { get; set; }
    }

    /// <summary>A property (field) of a live process data schema.</summary>
    public class AdhocDataSchemaProperty
    {
        public string Name { get; set; }

        public AdhocPropertyType? Type { get; set; }

        /// <summary>The entity the property belongs to, when it is a field of a related entity.</summary>
        public System.Guid? ParentEntity { get; set; }

        public string DisplayName { get; set; }

        public bool IsColumn { get; set; }

        public AdhocPropertySourceType? Source { get; set; }

        public System.Guid? RelatedEntity { get; set; }

        public System.Collections.Generic.List<PredefinedValue> PredefinedValues { get; set; }
    }
}
