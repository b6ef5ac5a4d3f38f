/*
 * Holds reusable SQL fragments for case queries: a FROM over the VWBA_WFE_WFCASE view, joins to
 * WORKFLOW and WFCLASS, and conditions that begin with AND so they can be appended after a WHERE.
 */
using Prirenor.DA;
using PrireNor.Log;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class QueryRepository : IQueryRepository
    {
        public const string CasesViewJoin = " FROM VWBA_WFE_WFCASE c ";
        public const string CasesWorkflowJoin = " INNER JOIN WORKFLOW w ON w.idWorkflow = c.idworkflow ";
        public const string WorkflowWfclassJoin = " INNER JOIN WFCLASS wfc ON wfc.idWfClass = w.idWfClass ";
        public const string CaseStateCondition = " AND c.idcasestate IN (1, 2, 6) ";
        public const string WorkflowActiveCondition = " AND w.wfActive = 1 ";
        public const string HasCaseNumberCondition = " AND c.hasCaseNumber = 1 ";
        public const string CaseSolutionCondition = " AND c.casSolutionDate >= CASE WHEN w.atRiskTime IS NULL THEN @riskTime WHEN w.atRiskTime = 0 THEN @riskTime ELSE {AT_RISK_TIME_CLAUSE} END ";
    }
}
