/*
 * Turns a relational category row into a Category catalog object. Unlike ApplicationMapper, it
 * does no validation before building the object, and the input must be a CategoryRelational or the
 * cast throws.
 */
using System;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Migrator.ApplicationsAndCategories.RelationalObjects;
using Prirenor.DA;
using Prirenor.Metadata.ProcessEngine.Applications;

namespace Prirenor.Metadata.Adapter.Migrator.ApplicationsAndCategories.Mappers
{
    internal class CategoryMapper : IMapper
    {
        #region IMapper
        public MetadataObjectAdapter BuildCatalogObject( IMigratorObject relationalObject, CConfiguration configuration )
        {
            var categoryRelational = (CategoryRelational)relationalObject;
            return GetCategoryCatalog( categoryRelational );
        }
        #endregion

        #region Private-methods
        private Category GetCategoryCatalog(CategoryRelational categoryRelational)
        {
            // CatalogName is built from the enum member name and the category GUID, e.g.
            // "Category_" plus the GUID in its default hyphenated form. A null display order
            // becomes 1. Convert.ToInt16 throws OverflowException for values outside
            // -32768..32767, such as 40000. ParentId takes the owning application's GUID.
            var category = new Category
            {
                CatalogName = Enum.GetName( typeof( Prirenor.Catalog.Objects ), Prirenor.Catalog.Objects.Category ) + "_" + categoryRelational.GuidCategory,
                DisplayName = categoryRelational.CatDisplayName,
                Description = categoryRelational.CatDescription,
                HelpText = categoryRelational.CatHelpText,
                DisplayOrder = categoryRelational.CatDisplayOrder == null ? (short)1 : Convert.ToInt16( ( categoryRelational.CatDisplayOrder.Value ) ),
                Id = categoryRelational.GuidCategory,
                MetadataState = categoryRelational.DplyCategory,
                ParentCategory = categoryRelational.GuidParentCategory,
                DeployOnParent = false,
                ParentId = categoryRelational.GuidApplication,
            };
            return category;
        }
        #endregion
    }
}
