/*
 * Turns a relational category row into a catalog Category object whose parent id is the owning
 * application's GUID. No validation is done: the row is cast and its fields copied, and a catalog
 * name and display order are derived along the way.
 */
using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.RelationalObjects;
using System;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.ApplicationsAndCategories.Mappers
{
    internal class CategoryMapper : IMapper
    {
        public Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration)
        {
            CategoryRelational categoryRelational = (CategoryRelational)relationalObject;
            return GetCategoryCatalog(categoryRelational);
        }

        private Prirenor.Metadata.ProcessEngine.Applications.Category GetCategoryCatalog(CategoryRelational categoryRelational)
        {
            // The catalog name is the Category enum member's name, an underscore and the category
            // GUID, so it differs for each GUID. A null display order becomes 1. A set value goes
            // through Convert.ToInt16, which throws OverflowException outside the Int16 range.
            Metadata.ProcessEngine.Applications.Category category =
                new Metadata.ProcessEngine.Applications.Category
                {
                    CatalogName = Enum.GetName(typeof(Objects), Prirenor.Catalog.Objects.Category) + "_" + categoryRelational.GuidCategory,
                    DisplayName = categoryRelational.CatDisplayName,
                    Description = categoryRelational.CatDescription,
                    HelpText = categoryRelational.CatHelpText,
                    DisplayOrder = categoryRelational.CatDisplayOrder != null ? Convert.ToInt16(categoryRelational.CatDisplayOrder.Value) : 1,
                    Id = categoryRelational.GuidCategory,
                    MetadataState = categoryRelational.DplyCategory,
                    ParentCategory = categoryRelational.GuidParentCategory,
                    DeployOnParent = false,
                    ParentId = categoryRelational.GuidApplication
                };
            return category;
        }
    }
}
