using System.Xml.Serialization;

namespace Prirenor.DataStore.ExtendData
{
    /// <summary>
    /// Root of the extension schema XML that ExtendData.LoadSchema reads: one Table element per
    /// table to add to the data store.
    /// </summary>
    [XmlRoot("Tables")]
    public class Tables
    {
        [XmlElement("Table")]
        public TablesTable[] Table { get; set; }
    }

    public class TablesTable
    {
        public string Name { get; set; }

        [XmlArrayItem("ColumnSchema", IsNullable = false)]
        public TablesTableColumnSchema[] TableSchema { get; set; }

        public TablesTableExtractScripts ExtractScripts { get; set; }
    }

    public class TablesTableExtractScripts
    {
        public TablesTableExtractScriptsFullExtract FullExtract { get; set; }
    }

    public class TablesTableExtractScriptsFullExtract
    {
        /// <summary>
        /// Path of the script file that fills the table on a full extract.
        /// </summary>
        public string FileName { get; set; }
    }

    public class TablesTableColumnSchema
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Length { get; set; }
        public bool Nullable { get; set; }

        [XmlArrayItem("Constraint", IsNullable = false)]
        public TablesTableColumnSchemaConstraint[] Relationships { get; set; }
    }

    /// <summary>
    /// Type is "PrimaryKey", "ForeignKey" or "DataStoreRelation"; each type reads its own members.
    /// </summary>
    public class TablesTableColumnSchemaConstraint
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public bool IsClustered { get; set; }
        public bool IsAsc { get; set; }
        public TablesTableColumnSchemaConstraintReferences References { get; set; }
        public string TargetTable { get; set; }
        public string TargetColumnToExtract { get; set; }
        public string TargetColumnType { get; set; }
        public string TableColumnMatch { get; set; }
        public string TargetColumnMatch { get; set; }
    }

    public class TablesTableColumnSchemaConstraintReferences
    {
        public string TargetTable { get; set; }
        public string TargetColumn { get; set; }
    }
}
