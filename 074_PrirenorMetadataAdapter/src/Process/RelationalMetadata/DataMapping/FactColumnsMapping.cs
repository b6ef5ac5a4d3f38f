using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for Fact columns
    /// </summary>
    internal class FactColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// The entity references are idLeftEntity and idRightEntity.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "idFact", "idFact" },
            { "factName", "factName" },
            { "factDisplayName", "factDisplayName" },
            { "idFactRelationType", "idFactRelationType" },
            { "factSrc", "factSrc" },
            { "idLeftEntity", "idLeftEntity" },
            { "idRightEntity", "idRightEntity" },
            { "guidFact", "guidFact" },
            { "dplyFact", "dplyFact" },
            { "bidirectional", "bidirectional" },
            { "idParentRelation", "idParentRelation" },
            { "factDisplayOrder", "factDisplayOrder" },
            { "isVisible", "isVisible" },
            { "automapped", "automapped" }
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
            // A new list on each call, with idFact as the identity.
            return new List<string>()
                       {
                           "idFact"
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
