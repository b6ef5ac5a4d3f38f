/*
 * Builds a CategoryRelational from a typed Category. Ids for the category, its owning application
 * and its optional parent category come from IRelationGuidId. The catalog name is shortened, the
 * creation date is the current local time and the deploy state is 0. Both Id and ParentId must
 * have values.
 */
using Prirenor.Metadata.ProcessEngine.Applications;
using System;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Mappers
{
   internal class CategoriesMapper
   {
      /// <summary>
      /// Deleted is not set here and keeps its default of false.
      /// </summary>
      public CategoryRelational BuildDataRelational(Category categoryCatalog, IRelationGuidId relationGuidId)
      {

          var categoryRelataional = new CategoryRelational
          {
              GuidCategory = categoryCatalog.Id.Value,
              IdCategory = relationGuidId.GetId(categoryCatalog.Id.Value, TableType.Category),

              CatName = GetCatName(categoryCatalog),
              CatDisplayName = categoryCatalog.DisplayName,
              CatDescription = categoryCatalog.Description,
              CatHelpText = categoryCatalog.HelpText,
              CatDisplayOrder = categoryCatalog.DisplayOrder,
              CatCreationDate = DateTime.Now,
              IdParentCategory = GetIdParentCategory(relationGuidId, categoryCatalog),
              IdApplication = relationGuidId.GetId(categoryCatalog.ParentId.Value, TableType.Application),
              IsSystem = categoryCatalog.IsSystem,
              DplyCategory = 0
          };



         return categoryRelataional;
      }

      /// <summary>
      /// Removes every underscore, then keeps at most 26 characters. For example,
      /// "my_long_category_name_for_sales_reports" becomes the 33-character
      /// "mylongcategorynameforsalesreports", which is cut to "mylongcategorynameforsales".
      /// </summary>
      private string GetCatName(Category categoryCatalog)
      {
         var catName = categoryCatalog.CatalogName.Replace("_", string.Empty);

         if (catName.Length > 26)
         {
            catName = catName.Substring(0, 26);
         }

         return catName;
      }

      /// <summary>
      /// With no ParentCategory the result is null; otherwise the parent's id is resolved as a
      /// Category.
      /// </summary>
      private int? GetIdParentCategory(IRelationGuidId relationGuidId, Category categoryCatalog)
      {
         int? IdParentCategory = null;

         if (categoryCatalog.ParentCategory.HasValue)
         {
            IdParentCategory = relationGuidId.GetId(categoryCatalog.ParentCategory.Value, TableType.Category);
         }

         return IdParentCategory;
      }
   }
}
