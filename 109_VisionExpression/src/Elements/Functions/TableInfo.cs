using System.Collections.Generic;
using System.ComponentModel;

namespace Vision.Expression.Elements.Functions
{
    /// <summary>
    /// Mapping metadata of a class marked with a Table attribute, as ReflectionUtil builds and caches it.
    /// Columns and Associations are keyed by the lower-cased property name.
    /// </summary>
    public class TableInfo
    {
        public string Name { get; set; }

        public Dictionary<string, ColumnInfo> Columns { get; set; }

        public Dictionary<string, AssociationInfo> Associations { get; set; }

        /// <summary>
        /// Key column name; "id" plus the table name when no column is marked as primary key.
        /// </summary>
        public string Key { get; set; }

        public PropertyDescriptor KeyPropertyDescriptor { get; set; }

        public bool IsIdentity { get; set; }

        /// <summary>
        /// Row guid column name, or null when the table has none.
        /// </summary>
        public string Guid { get; set; }

        public PropertyDescriptor GuidPropertyDescriptor { get; set; }

        public bool HasBlobValues { get; set; }
    }
}
