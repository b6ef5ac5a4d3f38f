using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for FunctionalArea columns
    /// </summary>
    internal class FunctionalAreaColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// DiagramYPos appears both here and in the position mapping.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "idFunctionalArea", "idFunctionalArea" },
            { "faName", "faName" },
            { "faDisplayName", "faDisplayName" },
            { "faDescription", "faDescription" },
            { "guidFunctionalArea", "guidFunctionalArea" },
            { "DiagramYPos", "DiagramYPos" },
            { "dplyFunctionalArea", "dplyFunctionalArea" },
            { "idParentFunctionalArea", "idParentFunctionalArea" }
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
            // Read through the map, so renaming a value changes the identity column too. Removing
            // either key makes this throw KeyNotFoundException.
            return new List<string>()
                       {
                           _columnsMapping["idFunctionalArea"],
                           _columnsMapping["guidFunctionalArea"],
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
