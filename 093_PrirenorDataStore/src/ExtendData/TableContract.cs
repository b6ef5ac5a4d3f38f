/*
 * Binds, through Newtonsoft.Json, a JSON contract for copying tables. The contract holds a
 * configuration with a source and a target connection set, and a list of tables. Each table maps a
 * source definition to a target definition, and each definition has columns and constraints. The
 * JsonProperty names fix the camelCase keys the JSON must use: renaming a C# property leaves the
 * format unchanged, but changing a PropertyName stops existing JSON from binding to it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Prirenor.DataStore.ExtendData
{
    /// <summary>
    /// Entity contract: the tables to copy from the source database into the data store.
    /// </summary>
    public class TableContract
    {
        /// <summary>
        /// Configuration has no initializer, so a contract without a "configuration" key
        /// deserializes with Configuration left null.
        /// </summary>
        [JsonProperty(PropertyName = "configuration")]
        public ContractConfiguration Configuration { get; set; }

        /// <summary>
        /// Tables starts as an empty list, so a contract with no "tables" key yields an empty list
        /// rather than null; Columns and Constraints below follow the same rule.
        /// </summary>
        [JsonProperty(PropertyName = "tables")]
        public List<TableContractItem> Tables { get; set; } = new List<TableContractItem>();
    }

    public class TableContractItem
    {
        [JsonProperty(PropertyName = "table")]
        public TableMapping Table { get; set; }
    }

    /// <summary>
    /// The table as it is read from the source and as it is written to the target.
    /// </summary>
    public class TableMapping
    {
        [JsonProperty(PropertyName = "source")]
        public TableDefinition Source { get; set; }

        [JsonProperty(PropertyName = "target")]
        public TableDefinition Target { get; set; }
    }

    public class TableDefinition
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "columns")]
        public List<ColumnDefinition> Columns { get; set; } = new List<ColumnDefinition>();

        [JsonProperty(PropertyName = "constraints")]
        public List<ConstraintDefinition> Constraints { get; set; } = new List<ConstraintDefinition>();
    }

    public class ColumnDefinition
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Length is held as a string, so it carries whatever text the contract gives; nothing here
        /// checks that it is a number.
        /// </summary>
        [JsonProperty(PropertyName = "length")]
        public string Length { get; set; }

        /// <summary>
        /// A bool defaults to false, so a column whose JSON has no "nullable" key reads as not
        /// nullable.
        /// </summary>
        [JsonProperty(PropertyName = "nullable")]
        public bool Nullable { get; set; }
    }

    public class ConstraintDefinition
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// TargetColumn names a column only by string; nothing here ties it to an entry in Columns.
        /// </summary>
        [JsonProperty(PropertyName = "targetColumn")]
        public string TargetColumn { get; set; }
    }

    /// <summary>
    /// The source and target databases of a contract.
    /// </summary>
    public class ContractConfiguration
    {
        [JsonProperty(PropertyName = "source")]
        public ConfigurationSet Source { get; set; }

        [JsonProperty(PropertyName = "target")]
        public ConfigurationSet Target { get; set; }
    }

    /// <summary>
    /// Connection values of one database; DatabaseType is "SQLSERVER" or else Oracle.
    /// </summary>
    public class ConfigurationSet
    {
        [JsonProperty(PropertyName = "databaseType")]
        public string DatabaseType { get; set; }

        [JsonProperty(PropertyName = "dataSource")]
        public string DataSource { get; set; }

        [JsonProperty(PropertyName = "instance")]
        public string Instance { get; set; }

        [JsonProperty(PropertyName = "initialCatalog")]
        public string InitialCatalog { get; set; }

        [JsonProperty(PropertyName = "user")]
        public string User { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }
    }
}
