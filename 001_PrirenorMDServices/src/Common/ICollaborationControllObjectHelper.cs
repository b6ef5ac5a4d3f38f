using System;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.BusinessEntities.MetadataSecurity;

namespace Prirenor.MD.Services.Common
{
    /// <summary>
    /// Specifies the contract for helpers that must work with CollaborationControlObjectHelper
    /// </summary>
    public interface ICollaborationControllObjectHelper
    {
        /// <summary>
        /// Builds the model by a given parent id
        /// </summary>
        /// <param name="parentId">Element id corresponding to parent_Id</param>
        /// <returns>ControlObjectCollaboration model</returns>
        CollaborationControlObject BuildModel(Guid parentId);

        /// <summary>
        /// Gets the status of the collaboration object
        /// </summary>
        /// <param name="collaborationControlObject">ControlObject collaboration model</param>
        /// <returns>Current status (checked-out, checked-in or none)</returns>
        ECollaborationStatus GetStatus(CollaborationControlObject collaborationControlObject);

        /// <summary>
        /// Checks out the current object
        /// </summary>
        /// <param name="collaborationControlObject">ControlObject collaboration model</param>
        /// <param name="userGuid">User guid</param>
        /// <param name="userName">User name</param>
        void CheckOutObject(CollaborationControlObject collaborationControlObject, Guid userGuid, string userName);

        /// <summary>
        /// Checks in the current object
        /// </summary>
        /// <param name="collaborationControlObject">ControlObject collaboration model</param>
        /// <param name="userName">User name</param>
        /// <param name="comment">Comment to apply</param>
        void CheckInObject(CollaborationControlObject collaborationControlObject, string userName, string comment);

        /// <summary>
        /// Returns a formated message with the check-out info
        /// </summary>
        /// <param name="collaborationControlObject">ControlObject collaboration model</param>
        /// <returns>A formated message with the check-out info</returns>
        string GetCheckOutInfo(CollaborationControlObject collaborationControlObject, MetadataAuthorizationUser metadataUser);

        /// <summary>
        /// Returns the user who checked out the object
        /// </summary>
        /// <param name="collaborationControlObject">ControlObject collaboration model</param>
        /// <returns>Username who checked-out the object</returns>
        string GetCheckOutUser(CollaborationControlObject collaborationControlObject);

        /// <summary>
        /// Verifies if an user is the same that checked out the current object
        /// </summary>
        /// <param name="userId">A user id to check</param>
        /// <param name="collaborationControlObject">ControlObject collaboration model</param>
        /// <returns>True if the user is the same, false otherwise</returns>
        bool IsSameUser(Guid userId, CollaborationControlObject collaborationControlObject);        
    }
}
