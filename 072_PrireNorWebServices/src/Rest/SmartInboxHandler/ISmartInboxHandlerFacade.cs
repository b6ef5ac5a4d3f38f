using PrireNor.Defs.SmartInbox;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.SmartInboxHandler
{
    /// <summary>
    /// Uses Guid identities throughout, except GetUserTasksForProcessInboxFilter, which takes an
    /// int process id.
    /// </summary>
    public interface ISmartInboxHandlerFacade
    {
        /// <summary>
        /// Try to get a smart inbox by filters
        /// </summary>
        /// <param name="smartInboxId">The smart inbox to return</param>
        /// <param name="ownerId">The owner to return the smart inbox</param>
        /// <param name="data">If the smart inbox was created, the error otherwise</param>
        /// <returns>If the smart inbox exist the smart inbox, null otherwise</returns>
        bool TryGetSmartInbox(Guid smartInboxId, Guid? ownerId, out object data);

        /// <summary>
        /// Get all the smarta inbox where the user is the owner or do not have owner
        /// </summary>
        /// <returns>The smart inboxs</returns>
        List<object> GetAllSmartInbox();

        /// <summary>
        /// Create a new user smart inbox
        /// </summary>
        /// <param name="newContent">The content information</param>
        /// <param name="error">If the smart inbox was created, the error otherwise</param>
        /// <returns>If the smart inbox was created, true otherwise false</returns>
        bool CreateUserSmartInbox(JObject newContent, out string error);

        /// <summary>
        /// Create a new default smart inbox
        /// </summary>
        /// <param name="newContent">The content information</param>
        /// <param name="error">If the smart inbox was created, the error otherwise</param>
        /// <returns>If the smart inbox was created, true otherwise false</returns>
        bool CreateDefaultSmartInbox(JObject newContent, out string error);

        /// <summary>
        /// Update a smart inbox
        /// </summary>
        /// <param name="smartInboxId">The smart inbox to update</param>
        /// <param name="newContent">The content information</param>
        /// <param name="isPartial">If the update is partial</param>
        /// <returns>If the smart inbox was created, true otherwise false</returns>
        bool UpdateSmartInbox(Guid smartInboxId, JObject newContent, bool isPartial = false);

        /// <summary>
        /// Delete a smart inbox
        /// </summary>
        /// <param name="smartInboxId">The smart inbox to delete</param>
        /// <returns>If the smart inbox was created, true otherwise false</returns>
        bool DeleteSmartInbox(Guid smartInboxId);

        /// <summary>
        /// Get all the processes
        /// </summary>
        /// <returns>THe processes</returns>
        List<object> GetProcesses();

        /// <summary>
        /// Get the custom columns for a processes
        /// </summary>
        /// <param name="processList">The list of processes</param>
        /// <returns>The custom columns</returns>
        List<object> GetCustomizedColumns(List<Guid> processList);

        /// <summary>
        /// Get the smart inbox columns for a smart inbox
        /// </summary>
        /// <param name="smartInboxId">The smart inbox id</param>
        /// <returns>The smart inbox</returns>
        Dictionary<Guid, List<SmartInboxColumn>> GetCustomizedColumnsBySmartInbox(Guid smartInboxId);

        /// <summary>
        /// Get the available customized columns for a smart inbox
        /// </summary>
        /// <param name="wfClassGuid">The process</param>
        /// <returns>The available customized columns</returns>
        List<SmartInboxColumn> GetCustomizedColumnsByProcess(Guid wfClassGuid);

        /// <summary>
        /// Gets the filter parameters for a smart inbox
        /// </summary>
        /// <param name="smartInboxId">The smart inbox</param>
        /// <param name="filterContent">The filter content in XML</param>
        /// <returns>The filter parameters</returns>
        List<FilterParameter> GetFilterParameters(Guid smartInboxId, string filterContent = null);

        /// <summary>
        /// Gets the instances of an entity
        /// </summary>
        /// <param name="entityGuid">The entity guid</param>
        /// <param name="wildcard">The wildcard</param>
        /// <param name="rows">The rows to return</param>
        /// <returns>The entity instances</returns>
        List<object> GetEntityInstances(Guid entityGuid, string wildcard, int rows);

        /// <summary>
        /// Share a smart inbox
        /// </summary>
        /// <param name="smartInboxId">The smart inbox id</param>
        /// <param name="recipients">The recipients</param>
        /// <param name="errors">The errors related with the sharing</param>
        /// <returns>If the smart inbox was shared</returns>
        bool ShareSmartInbox(Guid smartInboxId, List<string> recipients, out Dictionary<string, List<string>> errors);

        /// <summary>
        /// Get the available default smart inbox for a user owner
        /// </summary>
        /// <returns>The available editables default smart inbox</returns>
        List<object> GetDefaultSmartInbox();

        /// <summary>
        /// Gets the processes that the profile has
        /// </summary>
        /// <param name="wildcard">Filter to get specific profiles</param>
        /// <returns>The related processes</returns>
        List<object> GetProfiles(string wildcard);

        /// <summary>
        /// Gets the filter parameters for a process
        /// </summary>
        /// <param name="wfClass">The wfclass</param>
        /// <param name="filterContent">The filter content in XML</param>
        /// <returns>The filter parameters</returns>
        List<FilterParameter> GetFilterParametersByProcess(Guid? wfClass, string filterContent);

        /// <summary>
        /// Gets the default and the smart inboxes that the user is owner
        /// </summary>
        /// <param name="smartInboxId">The smart inbox</param>
        /// <param name="wfClassList">The wfClass to filter (may be null)</param>
        /// <returns>The user task (like MyTasks)</returns>
        List<object> GetUserTasksForSmartInboxFilter(Guid smartInboxId, List<Guid> wfClassList = null);

        /// <summary>
        /// Gets the default and the smart inboxes that the user is owner for the wfClass (Inbox)
        /// </summary>
        /// <param name="wfClassId">The wfClassId</param>
        List<object> GetUserTasksForProcessInboxFilter(int wfClassId);
    }
}
