using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for BAMultiInstanceProperty columns
    /// </summary>
    internal class BaMultiInstancePropertyColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// Contains the columns that the task loader maps into the multi-instance property from the
        /// task row.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "idMultiInstanceProperty", "idMultiInstanceProperty" },
            { "sequential", "sequential" },
            { "loopCardinalityXPath", "loopCardinalityXPath" },
            { "loopCardinalityInt", "loopCardinalityInt" },
            { "loopCardinalityType", "loopCardinalityType" },
            { "orderByAttrib", "orderByAttrib" },
            { "orderDirection", "orderDirection" },
            { "canClearPrevious", "canClearPrevious" },
            { "targetXPath", "targetXPath" },
            { "guidMultiInstanceProperty", "guidMultiInstanceProperty" },
            { "dplyMultiInstanceProperty", "dplyMultiInstanceProperty" }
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
            // A new list on each call; the identity is idMultiInstanceProperty.
            return new List<string>()
                       {
                           "idMultiInstanceProperty"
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
