/*
 * Contract for putting a workflow's customized result columns into case and work item lists. It
 * builds SQL text pieces such as select fields, join parts and queries for involved cases, and
 * configures a result DataSet. Most members come in pairs that identify the workflow either by
 * integer id or by Guid, taking otherwise identical parameters.
 */
using System.Data;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface ICustomizedColumnService
    {
        void CreateWorkflowPath(DataSet data);

        void ConfigureResultList(
            DataSet data, 
            bool useCustomizedResults, 
            int idWorkflow,
            EInstanceType instanceType, 
            string reportName, 
            ICredential credential);

        void ConfigureResultList(
            DataSet data, 
            bool useCustomizedResults, 
            System.Guid guidWorkflow,
            EInstanceType instanceType, 
            string reportName, 
            ICredential credential);

        /// <summary>
        /// GetSqlJoinPart and GetSelectFields take an instance type and exist only with an integer
        /// workflow id.
        /// </summary>
        string GetSqlJoinPart(
            int idWorkflow,
            CasesType casesType,
            EInstanceType instanceType,
            bool involvesClosedCases);

        /// <summary>
        /// omitDefaultColumns defaults to false when the caller leaves it out.
        /// </summary>
        string GetSelectFields(
            int idWorkflow, 
            EInstanceType instanceType,
            string reportName,
            bool omitDefaultColumns = false);

        string GetInvolvedCasesFromWorkitem(
            CasesType casesType, 
            bool useCustomizedResults, 
            int idWorkflow,
            string reportName, 
            bool involvesClosedCases = false);

        string GetInvolvedCasesFromWorkitem(
            CasesType casesType, 
            bool useCustomizedResults,
            System.Guid guidWorkflow,
            string reportName,
            bool involvesClosedCases = false);

        string GetCaseListSelectFields(
            bool useCustomizedResults, 
            int idWorkflow, 
            string reportName);

        string GetCaseListSelectFields(
            bool useCustomizedResults, 
            System.Guid guidWorkflow, 
            string reportName);

        /// <summary>
        /// Unlike GetInvolvedCasesFromWorkitem, both overloads of this method require
        /// involvesClosedCases to be passed explicitly.
        /// </summary>
        string GetCaseListCustomizedColumnJoins(
            int idWorkflow, 
            CasesType casesType,
            bool useCustomizedResults, 
            bool involvesClosedCases);

        string GetCaseListCustomizedColumnJoins(
            System.Guid guidWorkflow, 
            CasesType casesType,
            bool useCustomizedResults, 
            bool involvesClosedCases);
       
        string GetWorkItemListSelectFields(
            bool useCustomizedResults, 
            int idWorkflow,
            string reportName);

        string GetWorkItemListSelectFields(
            bool useCustomizedResults,
            System.Guid guidWorkflow,
            string reportName);

        string GetWorkItemListInnerJoinPart(
            int idWorkflow, 
            CasesType casesType,
            bool useCustomizedResults, 
            bool involvesClosedCases = false);

        /// <summary>
        /// Here involvesClosedCases has no default, while the integer-id overload defaults it to
        /// false, so a call moved from one overload to the other may need the argument added.
        /// </summary>
        string GetWorkItemListInnerJoinPart(
            System.Guid guidWorkflow, 
            CasesType casesType,
            bool useCustomizedResults, 
            bool involvesClosedCases);

        /// <summary>
        /// Only an integer-id form exists, unlike the paired list methods around it.
        /// </summary>
        string GetCasesWithWorkItem(
            CasesType casesType, 
            bool useCustomizedResults, 
            int idWorkflow,
            string reportName, 
            bool involvesClosedCases = false);
    }
}
