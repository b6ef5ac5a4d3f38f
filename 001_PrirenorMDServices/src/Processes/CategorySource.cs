/*
 * Loads process categories through the legacy data context, aliased as OldDataContext, and maps
 * each legacy category into the Category business entity, either the whole set or a single one by
 * Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.Injection.Attributes;
using OldCategory = PrireNor.BusinessEntities.Processes.Category;
using OldDataContext = PrireNor.DataServices.DataContext;

namespace Prirenor.MD.Services.Processes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CategorySource : RelationalSourceBase<Category>, ICategorySource
    {
        protected override List<Category> OverrideLoad()
        {
            var categories = OldDataContext.Processes.GetAllCategories();
            return categories.Select(GetCategory).ToList();
        }

        /// <summary>
        /// Throws ArgumentException for an empty Guid and returns null when no category has that
        /// Guid.
        /// </summary>
        protected override Category OverrideLoad(Guid id)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentException("id");
            }
            // Single lookups go through the Globalization context, the full list through the
            // Processes context.
            var category = OldDataContext.Globalization.GetObjectByGuid<OldCategory>(id);
            if (category == null)
            {
                return null;
            }
            var newCategory = GetCategory(category);
            return newCategory;
        }
        
        /// <summary>
        /// Field-by-field copy of id, names, creation date, description, display order and help
        /// text into a new Category.
        /// </summary>
        private Category GetCategory(OldCategory oldCategory)
        {
            var newCategory = new Category();
            newCategory.Id = oldCategory.Guid;
            newCategory.Name = oldCategory.Name;
            newCategory.DisplayName = oldCategory.DisplayName;
            newCategory.CreationDate = oldCategory.CreationDate;
            newCategory.Description = oldCategory.Description;
            newCategory.DisplayOrder = oldCategory.DisplayOrder;
            newCategory.HelpText = oldCategory.HelpText;
            return newCategory;
        }
        }
}
