using System;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.BusinessEntities.Common;

namespace Prirenor.MD.Services.Common
{
    /// <summary>
    /// Provides a interface for controlled object services
    /// </summary>
    public interface IControlledObjectCollaborationServices : ICrudServices<CollaborationControlObject>
    {
        /// <summary>
        /// Checks out the given element
        /// </summary>
        /// <param name="elementId">Element to be checked out id</param>
        /// <returns>Return true if is checked out, otherwise false</returns>
        bool CheckOutObject(Guid elementId);

        /// <summary>
        /// Check in an element
        /// </summary>
        /// <param name="elementId">Element id</param>
        /// <param name="comment">The comment for the checkin</param>
        /// <returns>Return true if is checked in, otherwise false</returns>
        bool CheckInObject(Guid elementId, string comment);

        /// <summary>
        /// Verifies if the given element is checked out
        /// </summary>
        /// <param name="elementId">Element id</param>
        /// <returns>True if checked out, otherwise false</returns>
        bool IsObjectCheckedOut(Guid elementId);

        /// <summary>
        /// Get a message with checkout user information
        /// </summary>
        /// <param name="elementId">Element id</param>
        /// <returns>A message with checkout user information</returns>
        string GetCheckOutInfo(Guid elementId);

        /// <summary>
        /// Force a checkin for the given element
        /// </summary>
        /// <param name="elementId">Element id</param>
        /// <param name="comment">Comment to register with this checkin</param>
        /// <returns>True if the operation was accomplished, otherwise false</returns>
        bool ForceCheckIn(Guid elementId, string comment);
       
        /// <summary>
        /// Verifies if an user is the same that checked out the given element
        /// </summary>
        /// <param name="elementId">Element id</param>
        /// <returns>True if the user is the same, false otherwise</returns>
        bool IsSameUser(Guid elementId);
    }
}
