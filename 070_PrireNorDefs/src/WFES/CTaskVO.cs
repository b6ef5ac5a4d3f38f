using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// CTaskVO 
	/// </summary>
	[XmlRoot("task")]
	public class CTaskVO
	{
        /// <summary>
        /// Fallback for TimeoutSeconds. It is used both as the initial value and whenever a
        /// non-positive value is assigned.
        /// </summary>
        protected const int DEFAULT_TIMEOUT_SECONDS = 600;		/// <summary> The default timeout is 600 seconds </summary>

		/// <summary> Task internal identifier. </summary>
		protected int iId;
		/// <summary> Task's name. </summary>
		protected string sName;
		/// <summary> Task's display name. </summary>
		protected string sDisplayName;
		/// <summary> Task's description. </summary>
		protected string sDescription;
		/// <summary> Help associated with a task. </summary>
		protected string sHelpText;
		/// <summary> Url help </summary>
		protected string sHelpURL;
		/// <summary> Estimated Time required for this task. </summary>
		protected int iEstimatedDuration;
		/// <summary> Task type. </summary>									
		protected ETaskType taskType;	
		/// <summary> Task cost. </summary>					
		protected double dCost;
		/// <summary> Indicates the process priority  </summary>
		protected EPriority priority;
		/// <summary> Indicates if the task is transactional </summary>
		protected bool transactional;
		/// <summary> Indicates wheter a activity has a compensation </summary>
		protected bool compensation;
		/// <summary>
		/// TimerEvent process duration
		/// <summary>
		protected int iTimerEventDuration;
		/// <summary> Flag that indicates if this activity allows reassign. </summary>
		protected bool bAllowsReassign;
		/// <summary> Flag that indicates if this activity sends notifications </summary>
		protected bool bSendNotification;
		/// <summary> Flag that indecates if this activity sends alarms </summary>
		protected bool bSendAlarms;
		/// <summary> Extended estimated duration</summary>
		protected int iExtendedEstimatedDuration;
		/// <summary> Activity's rule identifier </summary>
		protected System.Guid iIdForm;
		/// <summary> Flag that indicates if this activity is asynchronous. </summary>
		protected bool bIsAsynchTask;
		/// <summary> Numbers of retries that can be performed to this activity if fails </summary>
		protected int iNumberOfRetries;
		/// <summary> Lapse of time (in minutes) that will be considered to retry the submission of this activity  </summary>
		protected int iRetryInterval;
		/// <summary> Flag that indicates if execution errors of this activity will be displayed to user as feedback.</summary>
		protected bool bShowFeedback;
		/// <summary> It indicates the time (in seconds) to wait every request on the layermanager for a asynchronous activity. </summary>
		protected int iTimeoutSeconds = DEFAULT_TIMEOUT_SECONDS;

		/// <summary> Holds the task's guid </summary>
		protected Guid guid;

        /// <summary> Flag that indicates if this activity can be accessed from a mobile device. </summary>
        protected bool _mobileAccess;

        /// <summary> Message after user's mobile device is sent to work in offline mode and once it is connected to network to complete the process. </summary>
        protected string _messageAfterProcess;

        #region Application security model

        /// <summary> Flag that indicates whether the user can release the activity once the process is claimed </summary>
        protected bool _allowReleaseActivity;

        /// <summary>
        /// Like idAdhocTask, deleted and _allowCancelCase, this field has no summary. Its property
        /// is serialized under its own name.
        /// </summary>
        protected System.Guid _idActivity;

        #endregion

        /// <summary> Flag that indicates whether the user can edit the activity's fields or not</summary>
        protected bool _allowEditionActivity;

        #region Adhoc Processes

        /// <summary>
        /// Null means the task is not grouped under an adhoc task.
        /// </summary>
        protected System.Guid? idAdhocTask = null;
        #endregion

        protected bool deleted;

        #region CloseCase
        protected bool _allowCancelCase;
        #endregion

		/// <summary> Task internal identifier. </summary>
		[XmlElement("taskId")]
		public virtual int Id
		{
			get { return iId; }
			set { iId = value; }
		}

		/// <summary> Task name </summary>
		[XmlElement("taskName")]
		public virtual string Name
		{
			get { return sName; }
			set { sName = value; }
		}

		/// <summary> Task's display name. </summary>
		[XmlElement("taskDisplayName")]
		public virtual string DisplayName
		{
			get { return sDisplayName; }
			set { sDisplayName = value; }
		}

		/// <summary> Task's description. </summary>
		[XmlElement("taskDescription")]
		public virtual string Description
		{
			get { return sDescription; }
			set { sDescription = value; }
		}

		/// <summary> Help associated with a task. </summary>
		[XmlElement("taskHelpText")]
		public virtual string HelpText
		{
			get {return sHelpText;}
			set{sHelpText = value;}
		}

		/// <summary> Help associated with a task. </summary>
		public virtual string HelpURL
		{
			// With no XmlElement attribute, XmlSerializer writes this under the property name,
			// unlike the task-prefixed elements above.
			get {return sHelpURL;}
			set{sHelpURL = value;}
		}

		/// <summary> The estimated duration. </summary>
		[XmlElement("taskEstimatedDuration")]
		public virtual int EstimatedDuration
		{
			get { return iEstimatedDuration; }
			set { iEstimatedDuration = value; }
		}

		/// <summary> The task type. </summary>
		[XmlElement("taskType")]
		public virtual ETaskType TaskType
		{
			get { return taskType; }
			set { taskType = value; }
		}

		/// <summary> Task cost. </summary>
		[XmlElement("taskCost")]
		public virtual double Cost
		{
			get { return dCost; }
			set { dCost = value; }
		}

		/// <summary> The activity priority </summary>
		[XmlElement("taskPriority")]
		public virtual EPriority Priority
		{
			get { return priority; }
			set { priority = value; }
		}

		/// <summary> Indicates if the task is transactional </summary>
		[XmlElement("taskTransactional")]
		public virtual bool Transactional
		{
			get{return transactional;}
			set{transactional = value;}
		}

		/// <summary> Indicates wheter a activity has a compensation </summary>
		[XmlElement("taskCompensation")]
		public virtual bool Compensation
		{
			get{return compensation;}
			set{compensation = value;}
		}
		/// <summary>
		/// TimerEvent process duration
		/// <summary>
		[XmlElement("taskTimerEventDuration")]
		public virtual int TimerEventDuration
		{
			get{return iTimerEventDuration;}
			set{iTimerEventDuration =  value;}
		}

		/// <summary> Flag that indicates if this activity allows reassign. </summary>
		public virtual bool AllowsReassign
		{
			get { return bAllowsReassign; }
			set { bAllowsReassign = value; }
		}
        
		/// <summary> Flag that indicates if this activity sends notifications </summary>
		public bool SendNotification
		{
			get { return bSendNotification; }
			set { bSendNotification = value; }
		}

		/// <summary> Flag that indecates if this activity sends alarms </summary>
		public bool SendAlarms
		{
			get { return bSendAlarms; }
			set { bSendAlarms = value; }
		}

		/// <summary> Extended estimated duration</summary>
		public int ExtendedEstimatedDuration
		{
			get { return iExtendedEstimatedDuration; }
			set { iExtendedEstimatedDuration = value; }
		}

		/// <summary> Activity's rule identifier </summary>
		public System.Guid Form
		{
			// The property is named Form but holds the field iIdForm, which is documented as the
			// rule identifier. It is serialized as Form.
			get { return iIdForm; }
			set { iIdForm = value; }
		}

		/// <summary> Flag that indicates if this activity is asynchronous. </summary>
		public virtual bool IsAsynchTask
		{
			get { return bIsAsynchTask; }
			set { bIsAsynchTask = value; }
		}

		/// <summary> Numbers of retries that can be performed to this activity if fails </summary>
		public virtual int NumberOfRetries
		{
			get { return iNumberOfRetries; }
			set { iNumberOfRetries = value; }
		}

		/// <summary> Lapse of time (in minutes) that will be considered to retry the submission of this activity  </summary>
		public virtual int RetryInterval
		{
			// Minutes, while TimeoutSeconds is in seconds. Convert before comparing the two.
			get { return iRetryInterval; }
			set { iRetryInterval = value; }
		}

		/// <summary> Flag that indicates if execution errors of this activity will be displayed to user as feedback.</summary>
		public virtual bool ShowFeedback
		{
			get { return bShowFeedback; }
			set { bShowFeedback = value; }
		}
	
		/// <summary> It indicates the time (in seconds) to wait every request on the layermanager for a asynchronous activity. </summary>
		public virtual int TimeoutSeconds
		{
			get { return iTimeoutSeconds; }
			// Keeps the timeout positive. 0 or -5 becomes 600, while 30 is stored as 30.
			set
			{
				//validate for a acceptable value.
				if( value > 0 ) 
					iTimeoutSeconds = value;
				else
					iTimeoutSeconds = DEFAULT_TIMEOUT_SECONDS;
			}
		}
		
		/// <summary> Holds the task's guid </summary>
		public System.Guid Guid
		{
			get {return guid;}
			set {guid = value;}
		}

        /// <summary> Indicates if the activity can be accessed from a mobile device. </summary>
		[XmlElement("tskMobileAccess")]
        public bool MobileAccess
        {
            get { return _mobileAccess; }
            set { _mobileAccess = value; }
        }

        /// <summary> Message after user's mobile device is sent to work in offline mode and once it is connected to network to complete the process </summary>
		[XmlElement("tskMessageAfterProcess")]
        public string MessageAfterProcess
        {
            get { return _messageAfterProcess; }
            set { _messageAfterProcess = value; }
        }

        #region Application security model

        /// <summary>
        /// Flag that indicates whether the user can release the activity once the process is claimed
        /// </summary>
		[XmlElement("allowReleaseActivity")]
        public virtual bool AllowReleaseActivity
        {
            get { return _allowReleaseActivity; }
            set { _allowReleaseActivity = value; }
        }
        #endregion

        #region CloseCase 

		/// <summary>
        /// Flag that indicates whether the user can cancel the case
        /// </summary>
		[XmlElement("allowCancelCase")]
        public virtual bool AllowCancelCase
        {
            get { return _allowCancelCase; }
            set { _allowCancelCase = value; }
        }

        #endregion

        public System.Guid IdActivity
        {
            get { return _idActivity; }
            set { _idActivity = value; }
        }
        
        /// <summary>
		/// Flag that indicates whether the user can edit the activity's fields or not
        /// </summary>
        public bool AllowEditionActivity
        {
            get { return _allowEditionActivity; }
            set { _allowEditionActivity = value; }
        }

        #region Adhoc Processes
        /// <summary> Holds the ID for the adhocTask that will be grouped </summary>
        public Guid? IdAdhocTask
        {
            // Nullable: null stays null and is not turned into Guid.Empty.
            get { return idAdhocTask; }
            set { idAdhocTask = value; }
        }
        #endregion

        //True if the Task has been deleted in the WF
        public bool Deleted
        {
            get { return deleted; }
			set { deleted = value; }
        }
	}
}
