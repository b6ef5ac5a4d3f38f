/*
 * Describes the Workflow table: 28 identically named columns, with idWorkflow as the identity and
 * no aliases.
 */
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    internal class WorkflowColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// ProcessToRelationalMapper fills 17 of these names, wfCaseAccessType only when
        /// caseAccessType is given. ProcessOverridablePropertiesToRelationalMapper fills three
        /// more: wfEstimatedDuration, atRiskTime and wfMobileAccess. Neither mapper sets
        /// wfDocument, wfExtEstimatedDuration, wfEnvironment, idScopeDef, wfImage, idPool, wfXPDL
        /// or wfDocumentationSettings.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>
        {
            {"idWorkflow", "idWorkflow"},
            {"wfActive", "wfActive"},
            {"wfVersion", "wfVersion"},
            {"wfDocument", "wfDocument"},
            {"wfCreationDate", "wfCreationDate"},
            {"wfEstimatedDuration", "wfEstimatedDuration"},
            {"idWFClass", "idWFClass"},
            {"guidWorkflow", "guidWorkflow"},
            {"wfLowTolerance", "wfLowTolerance"},
            {"wfHighTolerance", "wfHighTolerance"},
            {"wfExtEstimatedDuration", "wfExtEstimatedDuration"},
            {"wfEnvironment", "wfEnvironment"},
            {"idScopeDef", "idScopeDef"},
            {"wfSupportsScopes", "wfSupportsScopes"},
            {"dplyWorkflow", "dplyWorkflow"},
            {"wfImage", "wfImage"},
            {"idPool", "idPool"},
            {"wfXPDL", "wfXPDL"},
            {"wfModelerCreationVersion", "wfModelerCreationVersion"},
            {"wfModelerVersion", "wfModelerVersion"},
            {"wfDocumentationSettings", "wfDocumentationSettings"},
            {"wfCaseAccessType", "wfCaseAccessType"},
            {"wfRenderVersion", "wfRenderVersion"},
            {"formsVersion", "formsVersion"},
            {"idGlobalForm", "idGlobalForm"},
            {"idSummaryForm", "idSummaryForm"},
            {"wfMobileAccess", "wfMobileAccess"},
            {"atRiskTime", "atRiskTime"}
        };

        #region ITableColumnsMapping members

        /// <summary>
        /// Returns the shared field rather than a copy.
        /// </summary>
        public Dictionary<string, string> GetMapping() { return _columnsMapping; }

        public List<string> GetIdentityColumns()
        {
            // The identity name is a literal, kept equal to the idWorkflow key by hand.
            return new List<string> { "idWorkflow" };
        }

        public Dictionary<string, string> GetAliasColumns()
        {
            return new Dictionary<string, string>();
        }

        #endregion
    }
}
