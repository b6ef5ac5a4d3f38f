using System;
using System.Collections.Generic;
using PrireNor.Defs;

namespace PrireNor.Organization.UserDelegate
{
    /// <summary>
    /// Resolves delegations and builds the queries that list the work items a user can reach
    /// through them.
    /// </summary>
    public interface IUserDelegationManager
    {
        /// <summary>
        /// Gets the idUser who delegates to given user.
        /// </summary>
        /// <param name="idUser">The idUser.</param>
        /// <returns></returns>
        List<int> GetUsersWhoDelegateToUser(int idUser, int idWfClass = 0);

        /// <summary>
        /// Gets the idUser who delegates to given user.
        /// </summary>
        /// <param name="idUser">The idUser.</param>
        /// <returns></returns>
        List<int> GetUsersDelegatedByUser(int idUser, int idWfClass = 0);

        /// <summary>
        /// Gets the delegation data.
        /// </summary>
        /// <param name="idUser">The user id.</param>
        /// <returns>UserDelegationData</returns>
        UserDelegationData GetDelegationDataForUser(int idUser);

        /// <summary>
        /// Gets the delegation data.
        /// </summary>
        /// <param name="idUser">The user id.</param>
        /// <param name="startDateDelegation">Date time.</param>
        /// <param name="endDateDelegation">Date time.</param>
        /// <returns>UserDelegationData</returns>
        UserDelegationData GetDelegationDataForUserInRangeDate(int idUser, DateTime startDateDelegation, DateTime endDateDelegation);

        /// <summary>
        /// Gets the query to get all work items assigned to idUser or his/their delegates as XML.
        /// </summary>
        /// <param name="idUser"></param>
        /// <returns>XML containing a list of intitemId's.</returns>
        string WorkItemsAvailableToUser(int idUser);

        /// <summary>
        /// Gets the query to get all work items assigned to idUser or his/their delegates in workflow wfClass as XML.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idWfClass"></param>
        /// <returns>XML containing a list of intitemId's.</returns>
        string WorkItemsAvailableToUserByWfClassQuery(int idUser, int idWfClass = 0);

        /// <summary>
        /// Gets the query to get all work items assigned to idUser or his/their delegates in task idTask as XML.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idTask"></param>
        /// <returns>XML containing a list of intitemId's.</returns>
        string WorkItemsAvailableToUserByIdTaskQuery(int idUser, int idTask);

        /// <summary>
        /// Gets the query to get all work items assigned to idUser or his/their delegates in task taskName as XML.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="taskName"></param>
        /// <returns>XML containing a list of intitemId's.</returns>
        string WorkItemsAvailableToUserByTaskNameQuery(int idUser, string taskName);

        /// <summary>
        /// Gets the query to get all work items assigned to idUser or his/their delegates in case idCase as XML.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idCase"></param>
        /// <returns>XML containing a list of intitemId's.</returns>
        string WorkItemsAvailableToUserByCaseIdQuery(int idUser, int idCase);

        /// <summary>
        /// Gets the query to get all work items assigned to idUser or his/their delegates in case caseGuid as XML.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="caseGuid"></param>
        /// <returns>XML containing a list of intitemId's.</returns>
        string WorkItemsAvailableToUserByCaseGuidQuery(int idUser, Guid caseGuid);

        /// <summary>
        /// Gets the query to get all work items assigned to idUser or his/their delegates in case radNumber as XML.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="radNumber"></param>
        /// <returns>XML containing a list of intitemId's.</returns>
        string WorkItemsAvailableToUserByCaseRadNumberQuery(int idUser, string radNumber);

        /// <summary>Gets the query to get all work items assigned to idUser or his/their delegates in process idWorkflow as XML.</summary>
        /// <param name="idUser"></param>
        /// <param name="idWorkflow"></param>
        /// <returns>XML containing a list of intitemIds</returns>
        string WorkItemsAvailableToUserByIdWorkflow(int idUser, int idWorkflow);

        /// <summary>
        /// Lists to comma separated string.
        /// </summary>
        /// <param name="userIds">The user ids.</param>
        /// <returns></returns>
        string ListToCommaSeparatedString(List<int> userIds);

        /// <summary>
        /// Clears the cache.
        /// </summary>
        /// <param name="idUser">The idUser.</param>
        /// <param name="oldDelegates">The old delegates. This is used when updating delegates to invalidate cache.</param>
        void ClearCache(int idUser, List<int> oldDelegates = null);

        /// <summary>
        /// Determines if the new user has all roles and positions given to delegate, else inserts them
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idDelegate"></param>
        void ValidateNewUserDelegate(int idUser, String userFullName, int idDelegate);
    }
}
