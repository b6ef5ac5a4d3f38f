using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.CaseResources;
using PrireNor.Web.Interfaces.CaseResources.Model;
using PrireNor.Web.Interfaces.Process.Models;
using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.CaseResources
{
    public interface ICaseResourceRepository
    {
        /// <summary>
        /// Save the case resource on the storage system.
        /// </summary>
        /// <param name="caseResource">The case resource.</param>
        /// <param name="attachmentsToCreate">The attachment GUIDS to create</param>
        /// <param name="attachmentsToDelete">The attachment GUIDS to delete</param>
        void Save(BACaseResource caseResource, List<Guid> attachmentsToCreate, List<Guid> attachmentsToDelete);

        /// <summary>
        /// Update the case resource on the storage system.
        /// </summary>
        /// <param name="caseResource">The case resource.</param>
        /// <param name="attachmentsToCreate">The attachment GUIDS to create</param>
        /// <param name="attachmentsToDelete">The attachment GUIDS to delete</param>
        void Update(BACaseResource caseResource, List<Guid> attachmentsToCreate, List<Guid> attachmentsToDelete);

        /// <summary>
        /// Deletes the case resource.
        /// </summary>
        /// <param name="idCaseResource">The id case resource.</param>
        /// <param name="attachmentsToDelete">The attachment GUIDS to delete</param>
        void Delete(Guid idCaseResource, List<Guid> attachmentsToDelete);

        /// <summary>
        /// Get a list of discussions
        /// </summary>
        /// <param name="globalParent">The global parent</param>
        /// <returns></returns>
        List<BACaseResource> GetDiscussions(string globalParent);

        /// <summary>
        /// Get a list of comments
        /// </summary>
        /// <param name="idParent">The id parent</param>
        /// <param name="dateTime">The last date</param>
        /// <param name="count">The comments count</param>
        /// <returns></returns>
        List<BACaseResource> GetComments(Guid idParent, long dateTime, int count);

        /// <summary>
        /// Gets the count of comments of a discussion
        /// </summary>
        /// <param name="idParent">The id parent</param>
        /// <returns></returns>
        int GetCountComments(Guid idParent);
        /// <summary>
        /// Counts the files attached under the given global parent.
        /// </summary>
        int GetCountFiles(string globalParent);

        /// <summary>
        /// Tells whether the global parent (a case number or id, 072's CaseHandlerFacade) has discussions or comments.
        /// </summary>
        bool HasDiscussionsOrComment(string globalParent);

        /// <summary>
        /// Gets the list of files by parameters
        /// </summary>
        /// <param name="globalParent">The global parent</param>
        /// <param name="dateTime">The last date</param>
        /// <param name="count">The comments count</param>
        /// <returns></returns>
        List<BACaseResource> GetFiles(string globalParent, long dateTime, int count);

        /// <summary>
        /// Gets the list of tags by parameters
        /// </summary>
        /// <param name="globalParent">The global parent</param>
        /// <returns></returns>
        List<BACaseResource> GetTags(string globalParent);

        /// <summary>
        /// Mark an attachment as deleted
        /// </summary>
        /// <param name="markAsDeleted">If mark as deleted</param>
        /// <param name="guid">The GUID of attachment</param>
        void MarkAttachmentAsDeleted(bool markAsDeleted, Guid guid);

        /// <summary>
        /// Get the type of storage of an attachment
        /// </summary>
        /// <param name="guid">The GUID of attachment</param>
        /// <returns></returns>
        StorageType GetAttachmentStorageType(Guid guid);

        /// <summary>
        /// Mark a case resource as deleted
        /// </summary>
        /// <param name="markAsDeleted">If mark as deleted</param>
        /// <param name="guid">The GUID of case resource</param>
        void MarkCaseResourceAsDeleted(bool markAsDeleted, Guid guid);

        /// <summary>
        /// Gets the time line info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="radNumber">The radication number.</param>
        /// <returns></returns>
        TimeLineInfo GetTimeLineEventsByRadNumber(ICredential credential, string radNumber);

        /// <summary>
        /// Gets the timeline
        /// </summary>
        /// <param name="credential">The user credential.</param>
        /// <param name="caseId">The case identifier</param>
        /// <returns>
        /// TimeLineInfo
        /// </returns>        
        TimeLineInfo GetTimeLineEventsByCaseId(ICredential credential, int caseId);

        /// <summary>
        /// Loads the work item assignees.
        /// </summary>
        /// <param name="idWorkitem">The identifier workitem.</param>
        /// <returns></returns>
        List<Int32> LoadWorkItemAssignees(Int32 idWorkitem);

        /// <summary>
        /// Loads the item assignee work item.
        /// </summary>
        /// <param name="idWorkitem">The identifier workitem.</param>
        /// <returns></returns>
        List<ItemAssigneeWorkItem> LoadItemAssigneeWorkItem(Int32 idWorkitem);

        /// <summary>
        /// Resolves the global parent, the string key shared by a case's resources, from a parent
        /// resource id.
        /// </summary>
        string GetGlobalParentByIdParent(Guid idParent);
        /// <summary>
        /// Resolves the global parent from a resource id.
        /// </summary>
        string GetGlobalParentByResourceId(Guid idCase);
    }
}
