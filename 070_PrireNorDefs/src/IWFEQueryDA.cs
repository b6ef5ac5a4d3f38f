/*
 * Declares read queries over workflow data. Each method takes an iProcId, workflow id, transition
 * id or case id and returns either an int or a DataTable whose columns are left to the
 * implementation. The interface extends IDisposable, so callers must dispose an implementation
 * once its queries are done. getTrailInfoWithoutUsers has int and Guid overloads.
 */
using System;
using System.Data;

namespace PrireNor.Defs
{
    public interface IWFEQueryDA : IDisposable
    {
        // Main workflow process information
        int getWFClassId(int iProcId);

        int getWorkflowId(int iProcId);

        DataTable getPhases(int iWorkflowId);

        DataTable getFunctionalAreas(int iWorkflowId);

        DataTable getTasks(int iWorkflowId);

        DataTable getTransitions(int iWorkflowId);

        DataTable getTransitionNodes(int iTransitionId);

        DataTable getProcessDefinitionInfo(int iWorkflowId);

        DataTable getTrailInfo(int iProcId);

        //Used in next functions for performance optimization
        DataTable getTrailInfoWithoutUsers(int idCase);

        DataTable getTrailInfoWithoutUsers(Guid guid);

        //Used in loadRisks method for performance optimization
        DataTable getTrailUsers(int iProcId, Guid guidTask);

        DataTable getCurrentWorkItems(int iProcId);

        DataTable getFinalActivities(int iProcId);

        DataTable getClosedTasks(int iProcId);

        /// <summary>
        /// The id here is a long, while every other id parameter is an int or a Guid.
        /// </summary>
        DataTable getWorkItemAssignees(long idWorkitem);

        DataTable getChildrenProcesses(int iParentProcId, int iSubWfClassId);

        DataTable getProcessInfo(int iProcId);

        DataTable getCaseInfoInsideModule(int iCaseId, int iParentTaskId);
    }
}
