using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for BaSubprocMapping columns
    /// </summary>
    internal class SubProcMappingColumnMapping : ITableColumnsMapping
    {
        /// <summary>
        /// This mapping has no id column of its own; idTask refers to the owning task.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "direction", "direction" },
            { "source", "source" },
            { "target", "target" },
            { "idTask", "idTask" },
            { "guidSubprocMapping", "guidSubprocMapping" },
            { "dplySubprocMapping", "dplySubprocMapping"}
        };

        /// <summary>
        /// Mapping of columns
        /// </summary>
        /// <returns>
        /// Dictionary with <c>ColumnName</c> as the <c>Key</c> and <c>ColumnValue</c> as the <c>Value</c>
        /// </returns>
        public Dictionary<string, string> GetMapping()
        {
            return _columnsMapping;
        }

        /// <summary>
        /// Gets the identity columns.
        /// </summary>
        /// <returns>A list of Columns that ara identitys</returns>
        public List<string> GetIdentityColumns()
        {
            // An empty list means there are no identity columns.
            return new List<string>();
        }

        /// <summary>
        /// Gets the alias for columns
        /// </summary>
        /// <returns>A dictionary contains column name as key and alias as the value</returns>
        public Dictionary<string, string> GetAliasColumns()
        {
            return new Dictionary<string, string>();
        }
    }
}
