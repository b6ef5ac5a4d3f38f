using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for BAWfClassEntity columns
    /// </summary>
    internal class BaWfClassEntityColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// Keys are PascalCase while values are camelCase, so lookups must use the PascalCase keys.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "IdWfClassEntity", "idWfClassEntity" },
            { "IdWfClass", "idWfClass" },
            { "IdEnt", "idEnt" },
            { "IdAttrib", "idAttrib" },
            { "GuidWfClassEntity", "guidWfClassEntity" },
            { "DplyWfClassEntity", "dplyWfClassEntity" }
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
            // This lists the value name idWfClassEntity, not the PascalCase key.
            return new List<string>()
                       {
                           "idWfClassEntity"
                       };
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
