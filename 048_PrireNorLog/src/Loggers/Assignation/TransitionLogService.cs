using System;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.Interfaces.AssignationLog;

namespace PrireNor.Log.Loggers.Assignation
{
    /// <summary>
    /// Service Layer to handle the Transition Log in the platform
    /// </summary>
    public interface TransitionLogService : ILoggerService
    {
        /// <summary>
        /// Adds to transition log.
        /// </summary>
        /// <param name="iProcId">The process id.</param>
        /// <param name="iTransitionId">The transition id.</param>
        /// <param name="transitionType">Transition types</param>
        /// <param name="iWorkItemFromId">The work item from id.</param>
        /// <param name="iWorkItemToId">The work item to id.</param>
        /// <param name="iUserId">The user id.</param>
        /// <param name="dtEntryDate">The date of entry.</param>
        void AddToTransitionLog(int iProcId, long iTransitionId, ETransitionType transitionType, long iWorkItemFromId, long iWorkItemToId, int iUserId, DateTime dtEntryDate);

        /// <summary>
        /// Gets the trail information.
        /// </summary>
        /// <param name="iCaseId">The case id.</param>
        /// <returns></returns>
        List<TransitionTrailLogInfo> GetTrailInfo(int iCaseId);

        /// <summary>
        /// Gets the trail information without users.
        /// </summary>
        /// <param name="iCaseId">The case id.</param>
        /// <returns></returns>
        List<TransitionTrailLogInfo> GetTrailInfoWithoutUsers(int iCaseId);

        /// <summary>
        /// Gets the trail information without users.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns></returns>
        List<TransitionTrailLogInfo> GetTrailInfoWithoutUsers(Guid guid);
        /// <summary>
        /// Gets the trail users.
        /// </summary>
        /// <param name="iCaseId">The case id.</param>
        /// <param name="guidTask">The identifier task.</param>
        /// <returns></returns>
        List<TransitionTrailLogInfo> GetTrailUsers(int iCaseId, Guid guidTask);

        /// <summary>
        /// Gets the activity log.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <returns></returns>
        List<TransitionTrailLogInfo> GetActivityLog(int idCase);

        /// <summary>
        /// Gets the work items from log after.
        /// </summary>
        /// <param name="iWorkItemId">The work item id.</param>
        /// <param name="iProcId">The process id.</param>
        /// <returns></returns>
        List<TransitionLogInfo> GetWorkItemsFromLogAfter(long iWorkItemId, int iProcId);

        /// <summary>
        /// Gets the transition log.
        /// </summary>
        /// <param name="idTransition">The id transition.</param>
        /// <returns></returns>
        List<TransitionLogInfo> GetTransitionLog(int idTransition);


        /// <summary>
        /// Gets the transition log.
        /// </summary>
        /// <param name="idTransition">The id transition.</param>
        /// <returns></returns>
        List<TransitionLogInfo> GetTransitionLog(List<int> idTransition);

        /// <summary>
        /// Gets the transition log information query result.
        /// </summary>
        /// <returns></returns>
        List<TransitionLogInfo> GetTransitionLogInfoQueryResult();

        /// <summary>
        /// Deletes the transition log id case.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        void DeleteTransitionLogIdCase(int idCase);


        /// <summary>
        /// Deletes the transition log work item.
        /// </summary>
        /// <param name="iWorkItemId">The work item id.</param>
        void DeleteTransitionLogWorkItem(long iWorkItemId);
    }
}
