/*
 * Describes the WfClass table: 15 identically named columns, with idWfClass as the identity and no
 * aliases.
 */
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    internal class WFClassColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// Each of the 15 names matches a WfClassRelational field set by
        /// ProcessClassToRelationalMapper. These include the possibly truncated wfClsDescription
        /// and the fixed idAllocPrinciple and display values.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>
        {
            {"idWfClass", "idWfClass"},
            {"wfClsName", "wfClsName"},
            {"wfClsDisplayName", "wfClsDisplayName"},
            {"wfClsDescription", "wfClsDescription"},
            {"wfClsHelpText", "wfClsHelpText"},
            {"wfClsDisplayOrder", "wfClsDisplayOrder"},
            {"wfClsCreationDate", "wfClsCreationDate"},
            {"guidWFClass", "guidWFClass"},
            {"idCategory", "idCategory"},
            {"idAllocPrinciple", "idAllocPrinciple"},
            {"idwfAccessType", "idwfAccessType"},
            {"display", "display"},
            {"wfClsUseParentRadNumber", "wfClsUseParentRadNumber"},
            {"dplyWFClass", "dplyWFClass"},
            {"wfClsHelpURL", "wfClsHelpURL" }
        };


        #region ITableColumnsMapping members

        public Dictionary<string, string> GetMapping() { return _columnsMapping; }

        public List<string> GetIdentityColumns()
        {
            // Goes through the dictionary, so removing the idWfClass entry makes this throw
            // KeyNotFoundException.
            return new List<string> { _columnsMapping["idWfClass"] };
        }

        public Dictionary<string, string> GetAliasColumns()
        {
            return new Dictionary<string, string>();
        }

        #endregion
    }
}
