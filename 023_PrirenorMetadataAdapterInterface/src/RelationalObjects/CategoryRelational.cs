/*
 * Plain property bag for a category row, holding its application Guid and an optional parent
 * category Guid.
 */
using System;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.Interfaces.RelationalObjects
{
    public class CategoryRelational : IRelationalCategory
    {
        public bool? IsSystem { get; set; }

        public string CatName { get; set; }

        public string CatDisplayName { get; set; }

        public string CatDescription { get; set; }

        public string CatHelpText { get; set; }

        public int? CatDisplayOrder { get; set; }

        public Guid GuidCategory { get; set; }

        public short DplyCategory { get; set; }

        /// <summary>
        /// Null when the category has no parent category.
        /// </summary>
        public Guid? GuidParentCategory { get; set; }

        public Guid GuidApplication { get; set; }

        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // MapFromCatalog always throws NotSupportedException, so instances must be filled
            // through their setters.
            throw new NotSupportedException();
        }
    }
}
