/*
 * Maps one row of the Category metadata table to an abstract entity whose properties all lack
 * bodies, so a derived type must supply their storage. Columns marked CanBeNull = false are
 * required. ParentCategory points back to the same type, which lets categories nest, and
 * Application ties each category to an application row.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;

    [Table("Category", TableContentType.Metadata)]
    public abstract class Category
    {
        [TypeColumn("Id")]
        [Column("idCategory", CanBeNull = false)]
        public abstract int Id { get; set; }

        [TypeColumn("Name")]
        [Column("catName", CanBeNull = false)]
        public abstract string Name { get; set; }

        [Column("catDisplayName", CanBeNull = false)]
        public abstract string DisplayName { get; set; }

        [Column("catDescription")]
        public abstract string Description { get; set; }

        [Column("catHelpText")]
        public abstract string HelpText { get; set; }

        [Column("catDisplayOrder")]
        public abstract Nullable<int> DisplayOrder { get; set; }

        [Column("catCreationDate", CanBeNull = false)]
        public abstract DateTime CreationDate { get; set; }

        /// <summary>
        /// Unlike Application below, this reference column is not marked CanBeNull = false, so a
        /// category may have no parent and sit at the top of the tree.
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idParentCategory")]
        public abstract Category ParentCategory { get; set; }

        [ReferenceRelationUsed(true)]
        [Column("idApplication", CanBeNull = false)]
        public abstract Application Application { get; set; }

        [TypeColumn("Guid")]
        [Column("guidCategory", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        [Column("dplyCategory", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
