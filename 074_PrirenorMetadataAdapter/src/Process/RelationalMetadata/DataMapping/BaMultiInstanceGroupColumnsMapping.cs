using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for BAMultiInstanceGroup columns
    /// </summary>
    internal class BaMultiInstanceGroupColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// Keys and values are the same names. The loader matches row columns such as
        /// guidMultiInstanceGroup against this map.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "idMultiInstanceGroup", "idMultiInstanceGroup" },
            { "idMultiInstanceProperty", "idMultiInstanceProperty" },
            { "GroupOrder", "GroupOrder" },
            { "xpath", "xpath" },
            { "guidMultiInstanceGroup", "guidMultiInstanceGroup" },
            { "dplyMultiInstanceGroup", "dplyMultiInstanceGroup" }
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
            // A new list is returned on each call, so callers may change it without affecting
            // other callers.
            return new List<string>()
                       {
                           "idMultiInstanceGroup"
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
