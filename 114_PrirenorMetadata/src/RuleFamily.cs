using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata
{
    /// <summary>
    /// A family of rules; each family becomes one class of the rule context.
    /// </summary>
    public class RuleFamily : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.BR_RuleFamily; }
        }

        public string DisplayName { get; set; }
    }
}
