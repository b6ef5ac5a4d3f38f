/*
 * Describes the Task table for relational metadata mapping: a fixed dictionary that pairs each
 * name with its mapped column name, idTask as the identity column, and no alias columns. The
 * identity is read back through the dictionary, so it returns whatever name idTask maps to.
 * Consumers receive the mapping through ITableColumnsMapping.
 */
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    internal class TaskColumnsMapping : ITableColumnsMapping
    {
        /// <summary>
        /// Each key equals its value except tskShowFeedBack, which maps to tskShowFeedback with a
        /// lower-case b. The dictionary uses the default case-sensitive string comparer, so lookups
        /// must use the key's exact spelling. The field belongs to each instance, and the Simple
        /// and offLine comments only label groups of entries.
        /// </summary>
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>
        {
            // Simple
            {"idTask", "idTask"},
            {"tskName", "tskName"},
            {"tskDisplayName", "tskDisplayName"},
            {"tskDescription", "tskDescription"},
            {"tskHelpText", "tskHelpText"},
            {"tskDuration", "tskDuration"},
            {"allowReassign", "allowReassign"},
            {"idWorkflow", "idWorkflow"},
            {"idPhase", "idPhase"},
            {"guidTask", "guidTask"},
            {"idTaskType", "idTaskType"},
            {"idFunctionalArea", "idFunctionalArea"},
            {"idSubWfClass", "idSubWfClass"},
            {"idSubProcType", "idSubProcType"},
            {"sendNotification", "sendNotification"},
            {"tskCost", "tskCost"},
            {"tskPriority", "tskPriority"},
            {"tskWaitDelay", "tskWaitDelay"},
            {"idSubProcMappingTypeI", "idSubProcMappingTypeI"},
            {"idSubProcMappingTypeO", "idSubProcMappingTypeO"},

            {"DiagramXPos", "DiagramXPos"},
            {"DiagramYPos", "DiagramYPos"},
            {"DiagramWidth", "DiagramWidth"},
            {"DiagramHeight", "DiagramHeight"},

            {"tskLowTolerance", "tskLowTolerance"},
            {"tskHighTolerance", "tskHighTolerance"},
            {"idMultiInstanceFact", "idMultiInstanceFact"},
            {"idMultiInstanceGroupByAttrib", "idMultiInstanceGroupByAttrib"},
            {"idMultiInstanceExitMode", "idMultiInstanceExitMode"},
            {"guidMultiInstanceExitRule", "guidMultiInstanceExitRule"},
            {"idTaskToSync", "idTaskToSync"},

            {"isRollbackPoint", "isRollbackPoint"},
            {"idSubWorkflow", "idSubWorkflow"},
            {"tskExtDuration", "tskExtDuration"},
            {"sendAlarms", "sendAlarms"},
            {"tskIsAsynchTask", "tskIsAsynchTask"},
            {"tskNumberOfRetries", "tskNumberOfRetries"},
            {"tskRetryInterval", "tskRetryInterval"},
            {"tskShowFeedBack", "tskShowFeedback"},
            {"tskAsynchTimeout", "tskAsynchTimeout"},
            {"tskCompensation", "tskCompensation"},

            {"tskTransactional", "tskTransactional"},
            {"tskEmbedded", "tskEmbedded"},
            {"tskScopeEnabled", "tskScopeEnabled"},
            {"idScopeDef", "idScopeDef"},
            {"tskSingleton", "tskSingleton"},
            {"tskMultiple", "tskMultiple"},

            {"dplyTask", "dplyTask"},

            {"tskTimerEventDuration", "tskTimerEventDuration"},

            {"tskExpanded", "tskExpanded"},
            {"tskExpandedWidth", "tskExpandedWidth"},
            {"tskExpandedHeight", "tskExpandedHeight"},
            {"idCompensationTargetTask", "idCompensationTargetTask"},
            {"idErrorCode", "idErrorCode"},

            {"tskURLHelp", "tskURLHelp"},
            {"idTaskSubType", "idTaskSubType"},
            {"idTaskLinkTo", "idTaskLinkTo"},
            {"idTaskLinkFrom", "idTaskLinkFrom"},
            {"MultiInstanceXPath", "MultiInstanceXPath"},
            {"isThrow", "isThrow"},
            {"idTaskMessage", "idTaskMessage"},
            {"idTransitionMessage", "idTransitionMessage"},
            {"idCaseXPath", "idCaseXPath"},
            {"idMultiInstanceProperty", "idMultiInstanceProperty"},

            {"idForm", "idForm"},
            {"tskMobileAccess", "tskMobileAccess"},
            {"tskMessageAfterProcess", "tskMessageAfterProcess"},
            {"idStartForm", "idStartForm"},
            {"tskAllowReleaseActivity", "tskAllowReleaseActivity"},

            // offLine
            {"offLineAsOnline", "offLineAsOnline" }
        };

        #region ITableColumnsMapping members

        /// <summary>
        /// Returns the field itself rather than a copy, so a change made by any caller alters the
        /// mapping for every later caller of this instance.
        /// </summary>
        public Dictionary<string, string> GetMapping() { return _columnsMapping; }

        public List<string> GetIdentityColumns()
        {
            // Indexing with a missing key throws KeyNotFoundException, so idTask must stay in the
            // dictionary. Each call builds a new single-item list.
            return new List<string> { _columnsMapping["idTask"] };
        }

        public Dictionary<string, string> GetAliasColumns()
        {
            // Each call returns a fresh empty dictionary, so Task has no alias columns, unlike
            // TransitionDiagramColumnsMapping.
            return new Dictionary<string, string>();
        }

        #endregion
    }
}
