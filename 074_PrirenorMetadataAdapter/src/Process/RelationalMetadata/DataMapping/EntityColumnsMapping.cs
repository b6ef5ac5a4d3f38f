using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Mapping for Entity columns
    /// </summary>
    internal class EntityColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// guidSrcClass and guidSrcProvider are included here alongside the other entity columns.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>()
        {
            { "idEnt", "idEnt" },
            { "entName", "entName" },
            { "entDisplayName", "entDisplayName" },
            { "entType", "entType" },
            { "entSrc", "entSrc" },
            { "entSrcType", "entSrcType" },
            { "entSurrogateKey", "entSurrogateKey" },
            { "entDisplayAttrib", "entDisplayAttrib" },
            { "guidEnt", "guidEnt" },
            { "idParentEnt", "idParentEnt" },
            { "AllowDelete", "AllowDelete" },
            { "entSrcCacheTimeOut", "entSrcCacheTimeOut" },
            { "idSrcAssembly", "idSrcAssembly" },
            { "entDescription", "entDescription" },
            { "entAdministrable", "entAdministrable" },
            { "entSrcSystem", "entSrcSystem" },
            { "entContentType", "entContentType" },
            { "entExtSrc", "entExtSrc" },
            { "entSrcGlobalTimeOut", "entSrcGlobalTimeOut" },
            { "entLogged", "entLogged" },
            { "entReplicated", "entReplicated" },
            { "dplyEnt", "dplyEnt" },
            { "entEKSrc", "entEKSrc" },
            { "formsVersion", "formsVersion" },
            { "idAddForm", "idAddForm" },
            { "idDisplayForm", "idDisplayForm" },
            { "idEditForm", "idEditForm" },
            { "pkName", "pkName" },
            { "hasIdentity", "hasIdentity" },
            { "guidSystem", "guidSystem" },
            { "extend", "extend" },
            { "guidReplication", "guidReplication" },
            { "guidSrcClass" , "guidSrcClass"},
            { "guidSrcProvider", "guidSrcProvider" }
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
            // idEnt is the only identity column; guidEnt is not listed.
            return new List<string>()
                       {
                           "idEnt"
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
