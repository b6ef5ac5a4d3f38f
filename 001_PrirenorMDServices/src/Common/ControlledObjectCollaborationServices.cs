/*
 * Runs the check-out/check-in workflow for a catalog element through the one
 * CollaborationControlObject whose parent is that element. Each public method finds that object,
 * resolves the current Windows user to a metadata user, and asks the helper to read or change the
 * locking state. Changes are written back with Add for check-out and Update for check-in. Check-in
 * requires a checked-out state and, unless forced, the same user who checked it out. The methods
 * report refusals by returning false rather than throwing.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.BusinessEntities.MetadataSecurity;
using Prirenor.MD.Services.MetadataSecurity;
using System;
using System.Security.Principal;

namespace Prirenor.MD.Services.Common
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ControlledObjectCollaborationServices : ServiceBase<CollaborationControlObject>, IControlledObjectCollaborationServices, ICrudServices<CollaborationControlObject>
    {
        private ICollaborationControllObjectHelper _collaborationControllObjectHelper;
        private IMetadataAuthorizationUserServices _userServices;
        public ControlledObjectCollaborationServices(ICollaborationControllObjectHelper collaborationControllObjectHelper,Catalog.ICatalogServices catalogServices, IMetadataAuthorizationUserServices userServices) : base(catalogServices)
        {
            _collaborationControllObjectHelper = collaborationControllObjectHelper;
            _userServices = userServices;
        }
        public bool CheckOutObject(Guid elementId)
        {
            CollaborationControlObject collaborationControlObject = GetExistingObject(elementId);
            // A first check-out for an element has no control object yet, so one is built in the
            // checked-in state and then checked out.
            if (collaborationControlObject == null)
                collaborationControlObject = _collaborationControllObjectHelper.BuildModel(elementId);
            ECollaborationStatus collaborationStatus = _collaborationControllObjectHelper.GetStatus(collaborationControlObject);
            // An element already checked out, by anyone including the current user, cannot be
            // checked out again.
            if (collaborationStatus == ECollaborationStatus.CheckOut)
                return false;
            Guid userGuid = GetCurrentUserId();
            var userName = _userServices.GetById(userGuid).Name;
            _collaborationControllObjectHelper.CheckOutObject(collaborationControlObject, userGuid, userName );
            // The object is saved with Add whether it was newly built or loaded.
            Add(collaborationControlObject);

            return true;
        }

        public bool CheckInObject(Guid elementId,string comment)
        {
            CollaborationControlObject collaborationControlObject = GetExistingObject(elementId);
            if (collaborationControlObject == null)
                return false;
            Guid userGuid = GetCurrentUserId();
            // Check-in is refused in order: when there is no control object, when the current user
            // is unknown, when the element is not checked out, or when another user holds it.
            if (!_userServices.ExistsById(userGuid))
            {
                return false;
            }
            MetadataAuthorizationUser user = _userServices.GetById(userGuid);
            ECollaborationStatus collaborationStatus = _collaborationControllObjectHelper.GetStatus(collaborationControlObject);
            if (!collaborationStatus.Equals(ECollaborationStatus.CheckOut))
                return false;
            if (!_collaborationControllObjectHelper.IsSameUser(user.Id, collaborationControlObject))
                return false;
            _collaborationControllObjectHelper.CheckInObject(collaborationControlObject, user.Name,comment);
            Update(collaborationControlObject);
            return true;
        }
        public bool IsObjectCheckedOut(Guid elementId)
        {
            CollaborationControlObject collaborationControlObject = GetExistingObject(elementId);
            if (collaborationControlObject == null)
                return false;
            var status = _collaborationControllObjectHelper.GetStatus(collaborationControlObject);
            return status == ECollaborationStatus.CheckOut;
        }

        public string GetCheckOutInfo(Guid elementId)
        {
            CollaborationControlObject collaborationControlObject = GetExistingObject(elementId);
            // The holder id read from the JSON is parsed and then looked up to fill in the login
            // and full name.
            var user = _userServices.GetById(Guid.Parse(_collaborationControllObjectHelper.GetCheckOutUser(collaborationControlObject)));
            return _collaborationControllObjectHelper.GetCheckOutInfo(collaborationControlObject, user);
        }
        /// <summary>
        /// Same as CheckInObject except that there is no same-user check. Any known user can
        /// release an element checked out by someone else, and the history records that user's
        /// name.
        /// </summary>
        public bool ForceCheckIn(Guid elementId, string comment)
        {
            CollaborationControlObject collaborationControlObject = GetExistingObject(elementId);
            if (collaborationControlObject == null)
                return false;
            Guid userGuid = GetCurrentUserId();
            if (!_userServices.ExistsById(userGuid))
            {
                return false;
            }
            MetadataAuthorizationUser user = _userServices.GetById(userGuid);
            ECollaborationStatus collaborationStatus = _collaborationControllObjectHelper.GetStatus(collaborationControlObject);
            if (!collaborationStatus.Equals(ECollaborationStatus.CheckOut))
                return false;
            _collaborationControllObjectHelper.CheckInObject(collaborationControlObject, user.Name, comment);
            Update(collaborationControlObject);
            return true;
        }

        public bool IsSameUser(Guid elementId)
        {
            CollaborationControlObject collaborationControlObject = GetExistingObject(elementId);
            // An element with no control object is treated as belonging to the current user, so
            // callers see true.
            if (collaborationControlObject == null)
                return true;
            Guid userGuid = GetCurrentUserId();
            if (!_userServices.ExistsById(userGuid))
            {
                return false;
            }
            MetadataAuthorizationUser user = _userServices.GetById(userGuid);
            return _collaborationControllObjectHelper.IsSameUser(user.Id, collaborationControlObject);
        }
        private CollaborationControlObject GetExistingObject(Guid parentId)
        {
            var matchingCollaborationControlObjects = _metadataServices.LoadByParentId<CollaborationControlObject>(parentId);
            // Only exactly one match counts. Zero or several control objects under the same parent
            // both give null, and the element is then treated as having no locking state.
            if (matchingCollaborationControlObjects.Count == 1)
            {
                // The match is reloaded by id so that the returned object is the detail load from
                // ServiceBase.GetById.
                return GetById(matchingCollaborationControlObjects[0].Id);
            }
            return null;
        }

        private Guid GetCurrentUserId()
        {
            WindowsIdentity wi = WindowsIdentity.GetCurrent();

            // Takes the part after the first backslash and lowercases it, so "DOMAIN\User1"
            // becomes "user1". With no backslash, IndexOf gives -1, so the whole name is used.
            string userName = wi.Name.Substring(wi.Name.IndexOf("\\") + 1).ToLower();
            var user = _userServices.GetByName(userName);
            return user.Id;
        }
    }
}
