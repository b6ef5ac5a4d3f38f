/*
 * Maps one category row for LINQ to SQL: its text fields, the application it belongs to, the
 * workflow classes filed under it, and a parent/child hierarchy of categories through
 * IdParentCategory. A DataContext fills ParentCategory, ChildCategories and WorkflowClasses by
 * matching the stated key properties, so on a plain new instance they stay unset.
 */
using Prirenor.Persistence.Mapping;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "VWBA_CATEGORY")]
    public class Category
    {
        /// <summary>
        /// Assigned by the database on insert, so a new instance holds 0 here until it is
        /// submitted.
        /// </summary>
        [Column(Name = "idCategory", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "catName", CanBeNull = false)]
        public string Name { get; set; }

        [Column(Name = "catDisplayName", CanBeNull = false)]
        public string DisplayName { get; set; }

        [Column(Name = "catDescription")]
        public string Description { get; set; }

        [Column(Name = "catHelpText")]
        public string HelpText { get; set; }

        [Column(Name = "catDisplayOrder")]
        public int? DisplayOrder { get; set; }

        [Column(Name = "catCreationDate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Null marks a category with no parent; otherwise it should equal another category's Id so
        /// that ParentCategory can resolve.
        /// </summary>
        [Column(Name = "idParentCategory")]
        public int? IdParentCategory { get; set; }

        [Column(Name = "idApplication")]
        public int IdApplication { get; set; }

        /// <summary>
        /// Gets or sets the Guid of the category
        /// </summary>
        [Column(Name = "guidCategory")]
        public Guid Guid { get; set; } = Guid.NewGuid();

        [Column(Name = "dplyCategory")]
        public MetadataState DeploymentState { get; set; }

        [Association(ThisKey = "IdApplication", OtherKey = "Id")]
        public Application Application { get; set; }

        [Association(ThisKey = "IdParentCategory", OtherKey = "Id")]
        public Category ParentCategory { get; set; }

        /// <summary>
        /// Only OtherKey is given, so this side's key defaults to the primary key: the children are
        /// the categories whose IdParentCategory equals this Id.
        /// </summary>
        [Association(OtherKey = "IdParentCategory")]
        public List<Category> ChildCategories { get; set; }

        [Association(OtherKey = "IdCategory")]
        public List<WorkflowClass> WorkflowClasses { get; set; }
    }
}
