using System;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.CaseResources.Model;
using PrireNor.Web.Interfaces.Process.Models;
using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.CaseResources
{
    /// <summary>
    /// Case Resource Manager
    /// </summary>
    public interface ICaseResourceManager
    {
        /// <summary>
        /// Save new discussion, comment or tag to a case
        /// </summary>
        /// <param name="caseResource">The case resource</param>
        /// <param name="attachmentsToCreate">The attachment GUIDS to create</param>
        /// <param name="attachmentsToDelete">The attachment GUIDS to delete</param>
        void SaveCaseResource(ICaseResource caseResource, List<Guid> attachmentsToCreate, List<Guid> attachmentsToDelete);

        /// <summary>
        /// Update an discussion or comment
        /// </summary>
        /// <param name="caseResource">The case resource</param>
        /// <param name="attachmentsToCreate">The attachment GUIDS to create</param>
        /// <param name="attachmentsToDelete">The attachment GUIDS to delete</param>
        void UpdateCaseResource(ICaseResource caseResource, List<Guid> attachmentsToCreate, List<Guid> attachmentsToDelete);

        /// <summary>
        /// Delete the all children of a discussion
        /// </summary>
        /// <param name="idCaseResource">The id case resource</param>
        /// <param name="attachmentsToDelete">The attachment GUIDS to delete</param>
        void DeleteCaseResource(Guid idCaseResource, List<Guid> attachmentsToDelete);

        /// <summary>
        /// Get the list of discussions of a case
        /// </summary>
        /// <param name="globalParent">The global parent</param>
        /// <returns></returns>
        List<Discussion> GetDiscussions(string globalParent);

        /// <summary>
        /// Get the list of comments of a case
        /// </summary>
        /// <param name="idParent">The id parent</param>
        /// <param name="dateTime">The last date</param>
        /// <param name="count">The comments count to return</param>
        /// <returns></returns>
        List<Comment> GetComments(Guid idParent, long dateTime, int count);

        /// <summary>
        /// Gets the count comments of one discussion
        /// </summary>
        /// <param name="idParent">The id parent</param>
        /// <returns></returns>
        int GetCountComments(Guid idParent);

        /// <summary>
        /// Gets the count files of one case
        /// </summary>
        /// <param name="globalParent">The global parent</param>
        /// <returns></returns>
        int GetCountFiles(string globalParent);

        /// <summary>
        /// Creates and saves the attachment on the storage system.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        void SaveAttachment(Attachment attachment);

        /// <summary>
        /// Gets the specified id attachment.
        /// </summary>
        /// <param name="idAttachment">The id attachment.</param>
        /// <returns></returns>
        Attachment GetAttachment(Guid idAttachment);

        /// <summary>
        /// Mark the list of attachments as deleted
        /// </summary>
        /// <param name="markAsDeleted">If mark as deleted</param>
        /// <param name="guids">The GUIDS of attachments separated by comma</param>
        void MarkAttachmentsAsDeleted(bool markAsDeleted, string guids);

        /// <summary>
        /// Gets the list of files of a case
        /// </summary>
        /// <param name="globalParent">The global parent</param>
        /// <param name="dateTime">The last date</param>
        /// <param name="count">The files count to return</param>
        /// <returns></returns>
        List<Model.File> GetFiles(string globalParent, long dateTime, int count);

        /// <summary>
        /// Get the thumbnail of list of the image files of a case
        /// </summary>
        /// <param name="guids">The file attachments guids</param>
        /// <param name="width">The width of the thumbs</param>
        /// <param name="height">The heigth of the thumbs</param>
        /// <returns></returns>
        List<Attachment> GetFileThumbnails(string guids, int width, int height);

        /// <summary>
        /// Gets the list of tags of a case
        /// </summary>
        /// <param name="globalParent">The global parent</param>
        /// <returns></returns>
        List<TagLabel> GetTags(string globalParent);

        /// <summary>
        /// Mark the list of case resources as deleted
        /// </summary>
        /// <param name="markAsDeleted">If mark as deleted</param>
        /// <param name="guid">The GUID of case resources</param>
        void MarkCaseResourceAsDeleted(bool markAsDeleted, Guid guid);

        /// <summary>
        /// Gets the time line info.
        /// </summary>
        /// <param name="credential">The user credential.</param>
        /// <param name="radNumber">The radication number.</param>
        /// <returns></returns>        
        TimeLineInfo GetTimeLineByRadNumber(ICredential credential, string radNumber);

        /// <summary>
        /// Gets the timeline
        /// </summary>
        /// <param name="credential">The user credential.</param>
        /// <param name="caseId">The case identifier</param>
        /// <returns>
        /// TimeLineInfo
        /// </returns>        
        TimeLineInfo GetTimeLineByCaseId(ICredential credential, int caseId);

        /// <summary>
        /// Gets the work item assignees.
        /// </summary>
        /// <param name="idWorkitem">The identifier workitem.</param>
        /// <returns></returns>
        List<Int32> GetWorkItemAssignees(Int32 idWorkitem);

        /// <summary>
        /// Gets the work item ids with guids.
        /// </summary>
        /// <param name="idWorkitem">The identifier workitem.</param>
        /// <returns></returns>
        List<ItemAssigneeWorkItem> GetWorkItemIdGuidAssignees(Int32 idWorkitem);

        /// <summary>
        /// Validates the access.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="radNumber">The radication number.</param>
        /// <returns></returns>
        bool ValidateAccess(ICredential credential, string radNumber);
    }
}
