/*
 * Holds one category row under an application id. A null idParentCategory lets a category sit at
 * the top or nest under another, and catDisplayOrder is optional.
 */
using System;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class CategoryRelational
    {
        public int idCategory { get; set; }
        public string catName { get; set; }
        public string catDisplayName { get; set; }
        public string catDescription { get; set; }
        public string catHelpText { get; set; }
        public short? catDisplayOrder { get; set; }
        public System.DateTime catCreationDate { get; set; }
        public int? idParentCategory { get; set; }
        public int idApplication { get; set; }
        public Guid guidCategory { get; set; }
        public short dplyCategory { get; set; }
    }
}
