using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for Phase columns
    /// </summary>
    internal class PhaseColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// The trailing comma after dplyPhase is allowed in a collection initializer.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "idPhase", "idPhase" },
            { "phaseName", "phaseName" },
            { "phaseDisplayName", "phaseDisplayName" },
            { "phaseDescription", "phaseDescription" },
            { "phaseHelpText", "phaseHelpText" },
            { "idPhaseType", "idPhaseType" },
            { "idWorkflow", "idWorkflow" },
            { "guidPhase", "guidPhase" },
            { "DiagramXPos", "DiagramXPos" },
            { "dplyPhase", "dplyPhase" },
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
            // A new list on each call, with idPhase as the identity.
            return new List<string>()
                       {
                           "idPhase"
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
