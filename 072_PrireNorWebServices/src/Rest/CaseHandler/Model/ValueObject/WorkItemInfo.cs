/*
 * Describes one work item of a case for the REST layer: its ids, state and colour, task texts,
 * type and a set of permission flags. EstimatedSolutionDate is stored as given and adjusted each
 * time it is read. The getter runs the value through a CBLGlobalization built from the
 * credential's TimeZoneName. That object exists only when a constructor taking a CCredential
 * received a non-null one, because only those constructors call SetGlobalization. Instances from
 * the parameterless or credential-less constructors, or filled through setters, return the date
 * unchanged.
 */
using System;
using PrireNor.Authentication;
using PrireNor.BL;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class WorkItemInfo
    {
        private long _idWorkItem;
        private string _currentState;
        private string _colorState;
        private string _tskDisplayName;
        private string _tskDescription;
        private DateTime _estimatedSolutionDate;
        private int _idTask;
        private bool _isEvent;
        private string _tskHelpUrl;
        private string _tskHelpText;
        private string _tskName;

        private int _idCase;
        private bool _mobileAccess;
        private bool _allowReleaseActivity;
        private bool _allowCancelCase;
        private bool _canShareActivity;
        private bool _isShared;
        private bool _allowsReassign;
        private bool _assignToCurrentUser;
        /// <summary>
        /// Set only through the constructors that take a credential. No property exposes or
        /// replaces it afterwards.
        /// </summary>
        private CCredential _credential;
        /// <summary>
        /// Null means no date adjustment. SetGlobalization fills it from _credential.
        /// </summary>
        private CBLGlobalization _globalization;

        private ETaskType _taskType;

        public string TskName
        {
            get { return _tskName; }
            set { _tskName = value; }
        }

        public string TskHelpText
        {
            get { return _tskHelpText; }
            set { _tskHelpText = value; }
        }

        /// <summary>
        /// Same plain pass-through as the other accessors, written in expression-bodied form.
        /// </summary>
        public string TskDisplayName { get => _tskDisplayName; set => _tskDisplayName = value; }

        public long IdWorkitem
        {
            get
            {
                return _idWorkItem;
            }
            set
            {
                _idWorkItem = value;
            }
        }
        public string CurrentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                _currentState = value;
            }
        }
        public string ColorState
        {
            get
            {
                return _colorState;
            }
            set
            {
                _colorState = value;
            }
        }
        public string TskDescription
        {
            get
            {
                return _tskDescription;
            }
            set
            {
                _tskDescription = value;
            }
        }
        /// <summary>
        /// The setter keeps the raw value in _estimatedSolutionDate. The getter adjusts it on each
        /// read and never writes the result back, so the stored field is left as it was given.
        /// </summary>
        public DateTime EstimatedSolutionDate
        {
            get
            {
                // The plain DateTime overload is chosen here, because the field is not nullable.
                return GetGlobalizationDate(_estimatedSolutionDate);
            }
            set
            {
                _estimatedSolutionDate = value;
            }
        }
        public int IdTask
        {
            get
            {
                return _idTask;
            }
            set
            {
                _idTask = value;
            }
        }

        public bool IsEvent
        {
            get
            {
                return _isEvent;
            }
            set
            {
                _isEvent = value;
            }
        }
        public string TskHelpUrl
        {
            get
            {
                return _tskHelpUrl;
            }
            set
            {
                _tskHelpUrl = value;
            }
        }

        public bool AllowsReassign
        {
            get { return _allowsReassign; }
            set { _allowsReassign = value; }
        }
        public bool AssignToCurrentUser
        {
            get { return _assignToCurrentUser; }
            set { _assignToCurrentUser = value; }
        }
        public int IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }

        public bool MobileAccess
        {
            get
            {
                return _mobileAccess;
            }
            set
            {
                _mobileAccess = value;
            }
        }

        public ETaskType TaskType
        {
            get
            {
                return this._taskType;
            }
            set
            {
                this._taskType = value;
            }
        }

        public bool AllowReleaseActivity
        {
            get
            {
                return _allowReleaseActivity;
            }
            set
            {
                _allowReleaseActivity = value;
            }
        }

        public bool AllowCancelCase
        {
            get
            {
                return _allowCancelCase;
            }
            set
            {
                _allowCancelCase = value;
            }
        }

        public bool CanShareActivity
        {
            get
            {
                return _canShareActivity;
            }
            set
            {
                _canShareActivity = value;
            }
        }

        public bool IsShared
        {
            get
            {
                return _isShared;
            }
            set
            {
                _isShared = value;
            }
        }
        /// <summary>
        /// The four auto-properties below are not set by any constructor. Callers assign them after
        /// construction.
        /// </summary>
        public Guid GuidWorkItem { get; set; }
        public DateTime EntryDateWorkItem { get; set; }
        public ActivitySummary Activity { get; set; }
        /// <summary>
        /// Nullable, so null marks that no ad hoc task Guid was given.
        /// </summary>
        public Guid? GuidAdhocTask { get; set; }

        /// <summary>
        /// Leaves _globalization null, so EstimatedSolutionDate is returned unchanged.
        /// </summary>
        public WorkItemInfo()
        {
        }

        /// <summary>
        /// Takes no credential, so SetGlobalization is not called and dates are returned
        /// unadjusted; IdCase stays 0.
        /// </summary>
        public WorkItemInfo(long idWorkitem, string currentState,
                             string colorState, string tskDescription,
                             DateTime estimatedSolutionDate, int idTask,
                             bool isEvent, string tskHelpUrl,
                             bool allowsReassign, bool assignToCurrentUser)
        {
            IdWorkitem = idWorkitem;
            CurrentState = currentState;
            ColorState = colorState;
            TskDescription = tskDescription;
            // Only the raw value is stored here. Adjustment happens later on read, so assigning it
            // before SetGlobalization runs is fine.
            EstimatedSolutionDate = estimatedSolutionDate;
            IdTask = idTask;
            IsEvent = isEvent;
            TskHelpUrl = tskHelpUrl;
            AllowsReassign = allowsReassign;
            AssignToCurrentUser = assignToCurrentUser;
        }

        /// <summary>
        /// Adds a credential and the release/cancel permission flags to the short form. IdCase
        /// stays 0.
        /// </summary>
        public WorkItemInfo(long idWorkitem, string currentState,
                             string colorState, string tskDescription,
                             DateTime estimatedSolutionDate, int idTask,
                             bool isEvent, string tskHelpUrl,
                             bool allowsReassign, bool assignToCurrentUser,
                             CCredential credential, bool allowReleaseActivity, bool allowCancelCase)
        {
            IdWorkitem = idWorkitem;
            CurrentState = currentState;
            ColorState = colorState;
            TskDescription = tskDescription;
            EstimatedSolutionDate = estimatedSolutionDate;
            IdTask = idTask;
            IsEvent = isEvent;
            TskHelpUrl = tskHelpUrl;
            AllowsReassign = allowsReassign;
            AssignToCurrentUser = assignToCurrentUser;
            // Assigning the fields directly matches going through the properties, since those
            // setters only store the value.
            _credential = credential;
            _allowReleaseActivity = allowReleaseActivity;
            _allowCancelCase = allowCancelCase;

            // Must come after _credential is assigned. Called earlier, it would see null and skip
            // creating the globalization.
            SetGlobalization();
        }

        /// <summary>
        /// Same as the first constructor plus the case id. With no credential, dates stay
        /// unadjusted.
        /// </summary>
        public WorkItemInfo(int idCase, long idWorkitem, string currentState,
                             string colorState, string tskDescription,
                             DateTime estimatedSolutionDate, int idTask,
                             bool isEvent, string tskHelpUrl,
                             bool allowsReassign, bool assignToCurrentUser)
        {
            IdCase = idCase;
            IdWorkitem = idWorkitem;
            CurrentState = currentState;
            ColorState = colorState;
            TskDescription = tskDescription;
            EstimatedSolutionDate = estimatedSolutionDate;
            IdTask = idTask;
            IsEvent = isEvent;
            TskHelpUrl = tskHelpUrl;
            AllowsReassign = allowsReassign;
            AssignToCurrentUser = assignToCurrentUser;
        }

        /// <summary>
        /// Fills the case id, the credential and the sharing flags as well as the release and
        /// cancel permissions, then sets up the globalization.
        /// </summary>
        public WorkItemInfo(int idCase, long idWorkItem, string currentState,
                            string colorState, string tskDescription,
                            DateTime estimatedSolutionDate, int idTask,
                            bool isEvent, string tskHelpUrl,
                            bool allowsReassign, bool assignToCurrentUser,
                            CCredential credential, bool allowReleaseActivity, bool isShared, bool canShareActivity, string guid, bool allowCancelCase)
        {
            IdCase = idCase;
            IdWorkitem = idWorkItem;
            CurrentState = currentState;
            ColorState = colorState;
            TskDescription = tskDescription;
            EstimatedSolutionDate = estimatedSolutionDate;
            IdTask = idTask;
            IsEvent = isEvent;
            TskHelpUrl = tskHelpUrl;
            AllowsReassign = allowsReassign;
            AssignToCurrentUser = assignToCurrentUser;
            _credential = credential;
            _allowReleaseActivity = allowReleaseActivity;
            _isShared = isShared;
            _canShareActivity = canShareActivity;
            _allowCancelCase = allowCancelCase;

            SetGlobalization();
        }

        /// <summary>
        /// Same assignments as the constructor above, without the extra string argument.
        /// </summary>
        public WorkItemInfo(int idCase, long idWorkItem, string currentState,
                            string colorState, string tskDescription,
                            DateTime estimatedSolutionDate, int idTask,
                            bool isEvent, string tskHelpUrl,
                            bool allowsReassign, bool assignToCurrentUser,
                            CCredential credential, bool allowReleaseActivity, bool isShared, bool canShareActivity, bool allowCancelCase)
        {
            IdCase = idCase;
            IdWorkitem = idWorkItem;
            CurrentState = currentState;
            ColorState = colorState;
            TskDescription = tskDescription;
            EstimatedSolutionDate = estimatedSolutionDate;
            IdTask = idTask;
            IsEvent = isEvent;
            TskHelpUrl = tskHelpUrl;
            AllowsReassign = allowsReassign;
            AssignToCurrentUser = assignToCurrentUser;
            _credential = credential;
            _allowReleaseActivity = allowReleaseActivity;
            _isShared = isShared;
            _canShareActivity = canShareActivity;
            _allowCancelCase = allowCancelCase;

            SetGlobalization();
        }

        /// <summary>
        /// With a null credential this leaves _globalization null, and every later read of
        /// EstimatedSolutionDate returns the raw value.
        /// </summary>
        private void SetGlobalization()
        {
            if (_credential != null)
            {
                _globalization = new CBLGlobalization(_credential.TimeZoneName, "");
            }
        }

        /// <summary>
        /// A null input comes back as null. A non-null value is unwrapped and passed to the
        /// DateTime overload.
        /// </summary>
        private DateTime? GetGlobalizationDate(DateTime? date)
        {
            if (date != null)
                date = GetGlobalizationDate((DateTime)date);

            return date;
        }

        /// <summary>
        /// Without a globalization object the date is returned as given. Otherwise the result of
        /// ServerDateToClientDate is returned.
        /// </summary>
        private DateTime GetGlobalizationDate(DateTime date)
        {
            if (_globalization != null)
                date = _globalization.ServerDateToClientDate(date);

            return date;
        }
    }
}
