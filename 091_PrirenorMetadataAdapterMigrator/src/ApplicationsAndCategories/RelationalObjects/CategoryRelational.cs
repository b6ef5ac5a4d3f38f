/*
 * Holds one category row read for migration. CategoryMapper maps it to a Category.
 */
using System;

namespace Prirenor.Metadata.Adapter.Migrator.ApplicationsAndCategories.RelationalObjects
{
    public class CategoryRelational: IMigratorObject
    {
        public bool? IsSystem { get; set; }
        public string CatName { get; set; }
        public string CatDisplayName { get; set; }
        public string CatDescription { get; set; }
        public string CatHelpText { get; set; }
        /// <summary>
        /// When this is null the category's display order becomes 1. A value outside the short
        /// range makes the mapper throw.
        /// </summary>
        public int? CatDisplayOrder { get; set; }
        public Guid GuidCategory { get; set; }
        public short DplyCategory { get; set; }
        public Guid? GuidParentCategory { get; set; }
        /// <summary>
        /// Becomes the Category's ParentId.
        /// </summary>
        public Guid GuidApplication { get; set; }
        public bool Deleted { get; set; }
    }
}
