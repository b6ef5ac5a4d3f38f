using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for FunctionalAreaPosition columns
    /// </summary>
    internal class FunctionalAreaPositionColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// Links a functional area to a workflow and holds its DiagramYPos.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "idFunctionalAreaPosition", "idFunctionalAreaPosition" },
            { "idFunctionalArea", "idFunctionalArea" },
            { "idWorkflow", "idWorkflow" },
            { "DiagramYPos", "DiagramYPos" },
            { "guidFunctionalAreaPosition", "guidFunctionalAreaPosition" },
            { "dplyFunctionalAreaPosition", "dplyFunctionalAreaPosition" }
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
            // The identity is idFunctionalAreaPosition only; the linked ids are not identities.
            return new List<string>()
                       {
                           "idFunctionalAreaPosition"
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
