/*
 * Keeps check-out/check-in locking state as JSON inside a CollaborationControlObject. Every
 * operation deserializes the Json field into a LockingObjectContainer, reads or changes it, and
 * where it changes something serializes it back. The caller must then persist the object.
 * BuildModel creates the checked-in starting state. CheckOutObject and CheckInObject switch the
 * status, set or clear the holder and append a history entry. The query methods read the status or
 * the holder's id. The user and baref classes only give the JSON its nested shape.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.BusinessEntities.MetadataSecurity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Services.Common
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CollaborationControllObjectHelper : ICollaborationControllObjectHelper
    {
        public CollaborationControlObject BuildModel(Guid parentId)
        {
            var newControlledObject = new CollaborationControlObject();
            // The name joins a fixed prefix with whatever Id the new object already carries.
            newControlledObject.Name = "collaborationControlObject_" + newControlledObject.Id;
            LockingObjectContainer objectToSave = new LockingObjectContainer();
            // The starting state is checked in, with no user, no date and an empty history list.
            objectToSave.status = ECollaborationStatus.CheckIn.ToString();
            newControlledObject.ParentId = parentId;
            newControlledObject.Json = JsonConvert.SerializeObject(objectToSave);
            return newControlledObject;
        }
        
        public ECollaborationStatus GetStatus(CollaborationControlObject collaborationControlObject)
        {
            LockingObjectContainer lockingObject = JsonConvert.DeserializeObject<LockingObjectContainer>(collaborationControlObject.Json);
            // If the stored text is not a member name, TryParse fails and the enum's default value
            // is returned.
            Enum.TryParse<ECollaborationStatus>(lockingObject.status, out ECollaborationStatus status);
            return status;
        }
        public void CheckOutObject(CollaborationControlObject collaborationControlObject,Guid userGuid, string userName)
        {
            LockingObjectContainer lockingObject = JsonConvert.DeserializeObject<LockingObjectContainer>(collaborationControlObject.Json);
            Dictionary<string, string> historyEntry = CreateNewHistoryEntry(userName,ECollaborationStatus.CheckOut);
            lockingObject.user = new user(userGuid);
            // Local time, formatted as four-digit year, month, day, then 24-hour hours and
            // minutes. The "/" is replaced by the current culture's date separator.
            lockingObject.date = String.Format("{0:yyyy/MM/dd HH:mm}", DateTime.Now);
            lockingObject.status = ECollaborationStatus.CheckOut.ToString();
            // History only grows: each check-out or check-in appends a new entry and never removes
            // an earlier one.
            lockingObject.historylog.Add(historyEntry);
            collaborationControlObject.Json = JsonConvert.SerializeObject(lockingObject);
        }
        public void CheckInObject(CollaborationControlObject collaborationControlObject, string userName,string comment)
        {
            LockingObjectContainer lockingObject = JsonConvert.DeserializeObject<LockingObjectContainer>(collaborationControlObject.Json);
            Dictionary<string, string> historyEntry = CreateNewHistoryEntry(userName, ECollaborationStatus.CheckIn, comment);
            // Checking in clears the holder and the date, so GetCheckOutUser afterwards returns
            // the empty-guid string.
            lockingObject.user = null;
            lockingObject.date = null;
            lockingObject.status = ECollaborationStatus.CheckIn.ToString();
            lockingObject.historylog.Add(historyEntry);
            collaborationControlObject.Json = JsonConvert.SerializeObject(lockingObject);
        }

        public string GetCheckOutInfo(CollaborationControlObject collaborationControlObject, MetadataAuthorizationUser metadataUser)
        {
            LockingObjectContainer lockingObject = JsonConvert.DeserializeObject<LockingObjectContainer>(collaborationControlObject.Json);
            // The user fields come from the passed user record. Only the check-out date comes from
            // the stored state.
            return $"{{\"userId\":\"{metadataUser.Id}\",\"userName\":\"{metadataUser.Login}\",\"userFullName\":\"{metadataUser.FullName}\",\"CheckOutDate\":\"{ lockingObject.date}\"}}" ;
        }
        public string GetCheckOutUser(CollaborationControlObject collaborationControlObject)
        {
            LockingObjectContainer lockingObject = JsonConvert.DeserializeObject<LockingObjectContainer>(collaborationControlObject.Json);
            if(lockingObject.user != null)
                return lockingObject.user.baref.@ref.ToString();
            // With no holder, the empty guid is returned as text, and the caller parses it back
            // into a Guid.
            return Guid.Empty.ToString();
        }
        public bool IsSameUser(Guid userId, CollaborationControlObject collaborationControlObject)
        {
            LockingObjectContainer lockingObject = JsonConvert.DeserializeObject<LockingObjectContainer>(collaborationControlObject.Json);
            return lockingObject.user.baref.@ref.Equals(userId);
        }

        private Dictionary<string, string> CreateNewHistoryEntry(string userName,ECollaborationStatus status,string comment = "")
        {
            Dictionary<string, string> historyEntry = new Dictionary<string, string>()
            { {"user",userName},{"date",String.Format("{0:yyyy/MM/dd HH:mm}", DateTime.Now)},{ "status",status.ToString()},{"comment",comment}};
            return historyEntry;
        }
    }

    /// <summary>
    /// Gives the JSON shape stored in CollaborationControlObject.Json: user, date, status and
    /// historylog properties, serialized under those exact names.
    /// </summary>
    class LockingObjectContainer
    {
        private user _user;
        private ECollaborationStatus _status;
        public user user
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }
        public string date { get; set; }
        public string status
        {
            get
            {
                return _status.ToString();
            }
            set
            {
                // An unrecognised status string leaves _status at the enum's default value, which
                // the getter then reports.
                Enum.TryParse<ECollaborationStatus>(value, out _status);
            }
        }
        public List<Dictionary<string, string>> historylog { get; set; }

        public LockingObjectContainer()
        {
            historylog = new List<Dictionary<string, string>>();
        }
    }

    class user 
    {
        private baref _baref;

        public user(Guid userGuid)
        {
            _baref = new baref();
            _baref.@ref = userGuid;
        }

        public baref baref
        {
            get
            {
                return _baref;
            }
            set
            {
                _baref = value;
            }
        }
    }
    class baref
    {
         public Guid @ref { get; set; }
    }
}
