using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.ProcessEngine.Applications
{
    /// <summary>
    /// A process category. ParentId is the owning application; ParentCategory is null for a top
    /// level category.
    /// </summary>
    public class Category : MetaDataCatalogObject
    {
        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string HelpText { get; set; }

        public int? DisplayOrder { get; set; }

        [Metadata(PropertyType = PropertyType.Reference)]
        public Guid? ParentCategory { get; set; }

        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Category; }
        }
    }
}
