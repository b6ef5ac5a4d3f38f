/*
 * Describes one task row of a workflow for LINQ to SQL. Each property wraps a private field, and
 * its Column or Association attribute binds it to a column of the TASK table or to a related
 * entity. In an Association attribute, ThisKey names a property of this class and OtherKey names a
 * property of the other entity, so renaming a property means updating those strings too. Nullable
 * property types mark columns that may hold no value. The last region derives behaviour from the
 * task type alone: whether a task can be assigned, which events it allows, whether it takes
 * transition conditions and whether it needs a form.
 */
namespace PrireNor.BusinessEntities.Processes
{
	using System;
	using System.Data.Linq.Mapping;
	using System.Collections.Generic;
	using PrireNor.BusinessEntities.Scopes;
	using Vision.Settings;

	[Table(Name = "TASK")]
	public class Task
	{
		/// <summary>
		/// Leaves every field at its default except Guid, which gets a fresh value when the object
		/// is constructed.
		/// </summary>
		public Task() { }

		private int _id;
		/// <summary>
		/// IsDbGenerated means the database supplies the id on insert and LINQ to SQL reads it back
		/// afterwards, so a value set before the insert is not written.
		/// </summary>
		[Column(Name = "idTask", IsDbGenerated = true, IsPrimaryKey = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		private string _name;
		/// <summary>
		/// CanBeNull = false tells the mapper that the tskName column does not accept null.
		/// </summary>
		[Column(Name = "tskName", CanBeNull = false)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		private string _displayName;
		[Column(Name = "tskDisplayName")]
		public string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		private string _description;
		[Column(Name = "tskDescription")]
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		private string _helpText;
		[Column(Name = "tskHelpText")]
		public string HelpText
		{
			get { return _helpText; }
			set { _helpText = value; }
		}

		private int? _duration;
		[Column(Name = "tskDuration")]
		public int? Duration
		{
			get { return _duration; }
			set { _duration = value; }
		}

		private bool _allowReassign;
		[Column(Name = "allowReassign")]
		public bool AllowReassign
		{
			get { return _allowReassign; }
			set { _allowReassign = value; }
		}

		private bool _allowReleaseActivity;
		[Column(Name = "tskAllowReleaseActivity")]
		public bool AllowReleaseActivity
		{
			get { return _allowReleaseActivity; }
			set { _allowReleaseActivity = value; }
		}

		/// <summary>
		/// This is a non-nullable int, so a new Task holds 0 until it is set. The Workflow
		/// association joins on this value.
		/// </summary>
		private int _idWorkflow;
		[Column(Name = "idWorkflow")]
		public int IdWorkflow
		{
			get { return _idWorkflow; }
			set { _idWorkflow = value; }
		}

		private Guid? _idForm;
		[Column(Name = "idForm")]
	  public Guid? IdForm
		{
			get { return _idForm; }
			set { _idForm = value; }
		}

		/// <summary>
		/// The property is named IdMilestone but maps to the idPhase column. The Milestone
		/// association refers to the property name, not the column name.
		/// </summary>
		private int _idMilestone;
		[Column(Name = "idPhase")]
		public int IdMilestone
		{
			get { return _idMilestone; }
			set { _idMilestone = value; }
		}


		/// <summary>
		/// The initializer runs per instance, so each Task built in code has its own Guid.
		/// Assigning through the setter replaces it.
		/// </summary>
		private Guid _guid = Guid.NewGuid();
		[Column(Name = "guidTask")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		/// <summary>
		/// Null when the row has no task type. Every property in the auxiliary region then returns
		/// its neutral value without inspecting the type.
		/// </summary>
		private TaskType? _taskType;
		[Column(Name = "idTaskType")]
		public TaskType? TaskType
		{
			get { return _taskType; }
			set { _taskType = value; }
		}

		#region Association properties

		private Workflow _workflow;
		[Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
		public Workflow Workflow
		{
			get { return _workflow; }
			set { _workflow = value; }
		}

		private Milestone _milestone;
		[Association(ThisKey = "IdMilestone", OtherKey = "Id")]
		public Milestone Milestone
		{
			get { return _milestone; }
			set { _milestone = value; }
		}

		/// <summary>
		/// ThisKey names IdLane, which is declared just below and maps to the idFunctionalArea
		/// column. The order of declaration does not matter to the mapper.
		/// </summary>
		private Lane _lane;
		[Association(ThisKey = "IdLane", OtherKey = "Id")]
		public Lane Lane
		{
			get { return _lane; }
			set { _lane = value; }
		}

		private int? _idLane;
		[Column(Name = "idFunctionalArea")]
		public int? IdLane
		{
			get { return _idLane; }
			set { _idLane = value; }
		}

		/// <summary>
		/// This obsolete pair maps idSubWfClass to a WorkflowClass, while IdSubWorkflow and
		/// SubWorkflow map idSubWorkflow to a Workflow. They are separate columns, and nothing here
		/// copies one into the other.
		/// </summary>
		private int? _idSubWorkflowClass;
		[Obsolete("Backward compatibility. Use the IdSubWorkflow property")]
		[Column(Name = "idSubWfClass")]
		public int? IdSubWorkfowClass
		{
			get { return _idSubWorkflowClass; }
			set { _idSubWorkflowClass = value; }
		}

		/// <summary>
		/// ThisKey must match the property name exactly as it is spelled, IdSubWorkfowClass, or the
		/// association cannot resolve its key.
		/// </summary>
		private WorkflowClass _subWorkflowClass;
		[Obsolete("Backward compatibility. Use the SubWorkflow property")]
		[Association(ThisKey = "IdSubWorkfowClass", OtherKey = "Id")]
		public WorkflowClass SubWorkflowClass
		{
			get { return _subWorkflowClass; }
			set { _subWorkflowClass = value; }
		}

		private SubProcessType? _subProcessType;
		[Column(Name = "idSubProcType")]
		public SubProcessType? SubProcessType
		{
			get { return _subProcessType; }
			set { _subProcessType = value; }
		}

		private bool _sendNotification;
		[Column(Name = "sendNotification")]
		public bool SendNotification
		{
			get { return _sendNotification; }
			set { _sendNotification = value; }
		}

		private double? _cost;
		[Column(Name = "tskCost")]
		public double? Cost
		{
			get { return _cost; }
			set { _cost = value; }
		}

		private int _priority;
		[Column(Name = "tskPriority")]
		public int Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}

		private int? _waitDelay;
		[Column(Name = "tskWaitDelay")]
		public int? WaitDelay
		{
			get { return _waitDelay; }
			set { _waitDelay = value; }
		}

		/// <summary>
		/// The input and output mapping types are independent non-nullable columns, so a new Task
		/// holds the enum's default value in both.
		/// </summary>
		private SubProcessMappingType _idInputSubProcessMappingType;
		[Column(Name = "idSubProcMappingTypeI")]
		public SubProcessMappingType InputSubProcessMappingType
		{
			get { return _idInputSubProcessMappingType; }
			set { _idInputSubProcessMappingType = value; }
		}

		private SubProcessMappingType _idOutputSubProcessMappingType;
		[Column(Name = "idSubProcMappingTypeO")]
		public SubProcessMappingType OutputSubProcessMappingType
		{
			get { return _idOutputSubProcessMappingType; }
			set { _idOutputSubProcessMappingType = value; }
		}

		/// <summary>
		/// X, Y, Width and Height are nullable diagram columns. A null means no position or size is
		/// stored, and nothing here supplies a fallback.
		/// </summary>
		private int? _x;
		[Column(Name = "DiagramXPos")]
		public int? X
		{
			get { return _x; }
			set { _x = value; }
		}

		private int? _y;
		[Column(Name = "DiagramYPos")]
		public int? Y
		{
			get { return _y; }
			set { _y = value; }
		}

		private int? _width;
		[Column(Name = "DiagramWidth")]
		public int? Width
		{
			get { return _width; }
			set { _width = value; }
		}

		private int? _height;
		[Column(Name = "DiagramHeight")]
		public int? Height
		{
			get { return _height; }
			set { _height = value; }
		}

		private int? _lowTolerance;
		[Column(Name = "tskLowTolerance")]
		public int? LowTolerance
		{
			get { return _lowTolerance; }
			set { _lowTolerance = value; }
		}

		private int? _highTolerance;
		[Column(Name = "tskHighTolerance")]
		public int? HighTolerance
		{
			get { return _highTolerance; }
			set { _highTolerance = value; }
		}

		/// <summary>
		/// The multi-instance settings are plain ids and an enum. Only IdMultiInstanceProperty is
		/// backed by an association, declared in the last association region.
		/// </summary>
		private int? _idMultiInstanceFact;
		[Column(Name = "idMultiInstanceFact")]
		public int? IdMultiInstanceFact
		{
			get { return _idMultiInstanceFact; }
			set { _idMultiInstanceFact = value; }
		}

		private int? _idMultiInstanceGroupByAttrib;
		[Column(Name = "idMultiInstanceGroupByAttrib")]
		public int? IdMultiInstanceGroupByAttrib
		{
			get { return _idMultiInstanceGroupByAttrib; }
			set { _idMultiInstanceGroupByAttrib = value; }
		}

		private MultiInstanceExitMode? _multiInstanceExitMode;
		[Column(Name = "idMultiInstanceExitMode")]
		public MultiInstanceExitMode? MultiInstanceExitMode
		{
			get { return _multiInstanceExitMode; }
			set { _multiInstanceExitMode = value; }
		}

		private int? _idMultiInstanceExitRule;
		[Column(Name = "idMultiInstanceExitRule")]
		public int? IdMultiInstanceExitRule
		{
			get { return _idMultiInstanceExitRule; }
			set { _idMultiInstanceExitRule = value; }
		}

		/// <summary>
		/// Holds the id of another task row; the TaskToSynchronize association further down
		/// resolves it against Task.Id.
		/// </summary>
		private int? _idTaskToSynchronize;
		[Column(Name = "idTaskToSync")]
		public int? IdTaskToSynchronize
		{
			get { return _idTaskToSynchronize; }
			set { _idTaskToSynchronize = value; }
		}

		private bool _isRollbackPoint;
		[Column(Name = "isRollbackPoint")]
		public bool IsRollbackPoint
		{
			get { return _isRollbackPoint; }
			set { _isRollbackPoint = value; }
		}

		private int? _idSubWorkflow;
		[Column(Name = "idSubWorkflow")]
		public int? IdSubWorkflow
		{
			get { return _idSubWorkflow; }
			set { _idSubWorkflow = value; }
		}

		private int _extDuration;
		[Column(Name = "tskExtDuration")]
		public int ExtDuration
		{
			get { return _extDuration; }
			set { _extDuration = value; }
		}

		private bool _sendAlarms;
		[Column(Name = "sendAlarms")]
		public bool SendAlarms
		{
			get { return _sendAlarms; }
			set { _sendAlarms = value; }
		}

		/// <summary>
		/// Nullable flags such as IsAsynchronousTask and ShowFeedBack have three states, so code
		/// that reads them must treat null separately from false.
		/// </summary>
		private bool? _isAsynchronousTask;
		[Column(Name = "tskIsAsynchTask")]
		public bool? IsAsynchronousTask
		{
			get { return _isAsynchronousTask; }
			set { _isAsynchronousTask = value; }
		}

		/// <summary>
		/// The retry count, retry interval and asynchronous timeout are nullable ints. Null means
		/// the column is empty, and no range or unit is enforced in this class.
		/// </summary>
		private int? _numberOfRetries;
		[Column(Name = "tskNumberOfRetries")]
		public int? NumberOfRetries
		{
			get { return _numberOfRetries; }
			set { _numberOfRetries = value; }
		}

		private int? _retryInterval;
		[Column(Name = "tskRetryInterval")]
		public int? RetryInterval
		{
			get { return _retryInterval; }
			set { _retryInterval = value; }
		}

		private bool? _showFeedBack;
		[Column(Name = "tskShowFeedBack")]
		public bool? ShowFeedBack
		{
			get { return _showFeedBack; }
			set { _showFeedBack = value; }
		}

		private int? _asynchronousTimeOut;
		[Column(Name = "tskAsynchTimeout")]
		public int? AsynchronousTimeOut
		{
			get { return _asynchronousTimeOut; }
			set { _asynchronousTimeOut = value; }
		}

		private bool _isCompensation;
		[Column(Name = "tskCompensation")]
		public bool IsCompensation
		{
			get { return _isCompensation; }
			set { _isCompensation = value; }
		}

		private bool _isTransactional;
		[Column(Name = "tskTransactional")]
		public bool IsTransactional
		{
			get { return _isTransactional; }
			set { _isTransactional = value; }
		}

		private bool _isEmbedded;
		[Column(Name = "tskEmbedded")]
		public bool IsEmbedded
		{
			get { return _isEmbedded; }
			set { _isEmbedded = value; }
		}

		private bool _isScopeEnabled;
		[Column(Name = "tskScopeEnabled")]
		public bool IsScopeEnabled
		{
			get { return _isScopeEnabled; }
			set { _isScopeEnabled = value; }
		}

		private int? _idScopeDefinition;
		[Column(Name = "idScopeDef")]
		public int? IdScopeDefinition
		{
			get { return _idScopeDefinition; }
			set { _idScopeDefinition = value; }
		}

		private bool _isSingleton;
		[Column(Name = "tskSingleton")]
		public bool IsSingleton
		{
			get { return _isSingleton; }
			set { _isSingleton = value; }
		}

		private bool _isMultiple;
		[Column(Name = "tskMultiple")]
		public bool IsMultiple
		{
			get { return _isMultiple; }
			set { _isMultiple = value; }
		}

        private bool _mobileAccess;
        [Column(Name = "tskMobileAccess")]
        public bool MobileAccess
		{
            get { return _mobileAccess; }
            set { _mobileAccess = value; }
        }

        private string _messageAfterProcess;
        [Column(Name = "tskMessageAfterProcess")]
        public string MessageAfterProcess
		{
            get { return _messageAfterProcess; }
            set { _messageAfterProcess = value; }
        }

        private MetadataDeploymentState _deploymentState;
		[Column(Name = "dplyTask")]
		public MetadataDeploymentState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		}

		private int? _timerEventDuration;
		[Column(Name = "tskTimerEventDuration")]
		public int? TimerEventDuration
		{
			get { return _timerEventDuration; }
			set { _timerEventDuration = value; }
		}

		/// <summary>
		/// The expanded flag and the expanded sizes are nullable and stored apart from Width and
		/// Height; neither pair is derived from the other here.
		/// </summary>
		private bool? _isExpanded;
		[Column(Name = "tskExpanded")]
		public bool? IsExpanded
		{
			get { return _isExpanded; }
			set { _isExpanded = value; }
		}
		private int? _expandedWidth;
		[Column(Name = "tskExpandedWidth")]
		public int? ExpandedWidth
		{
			get { return _expandedWidth; }
			set { _expandedWidth = value; }
		}
		private int? _expandedHeight;
		[Column(Name = "tskExpandedHeight")]
		public int? ExpandedHeight
		{
			get { return _expandedHeight; }
			set { _expandedHeight = value; }
		}

		/// <summary>
		/// TaskToSynchronize, CompensationTargetTask, TaskLinkTo, TaskLinkFrom and TaskMessage all
		/// point back at Task, each matching its own nullable id against Id.
		/// </summary>
		private Task _taskToSynchronize;
		[Association(ThisKey = "IdTaskToSynchronize", OtherKey = "Id")]
		public Task TaskToSynchronize
		{
			get { return _taskToSynchronize; }
			set { _taskToSynchronize = value; }
		}

		private Workflow _subWorkflow;
		[Association(ThisKey = "IdSubWorkflow", OtherKey = "Id")]
		public Workflow SubWorkflow
		{
			get { return _subWorkflow; }
			set { _subWorkflow = value; }
		}

		private int? _idCompensationTargetTask;
		[Column(Name = "idCompensationTargetTask")]
		public int? IdCompensationTargetTask
		{
			get { return _idCompensationTargetTask; }
			set { _idCompensationTargetTask = value; }
		}

		private Task _compensationTargetTask;
		[Association(ThisKey = "IdCompensationTargetTask", OtherKey = "Id")]
		public Task CompensationTargetTask
		{
			get { return _compensationTargetTask; }
			set { _compensationTargetTask = value; }
		}

		private int? _idErrorCode;
		[Column(Name = "idErrorCode")]
		public int? IdErrorCode
		{
			get { return _idErrorCode; }
			set { _idErrorCode = value; }
		}

		private ErrorCode _errorCode;
		[Association(ThisKey = "IdErrorCode", OtherKey = "Id")]
		public ErrorCode ErrorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		private String _urlHelp;
		[Column(Name = "tskURLHelp")]
		public String UrlHelp
		{
			get { return _urlHelp; }
			set { _urlHelp = value; }
		}



		/// <summary>
		/// TaskSubType is stored apart from TaskType and plays no part in the auxiliary properties
		/// below.
		/// </summary>
		private TaskSubType? _taskSubType;
		[Column(Name = "idTaskSubType")]
		public TaskSubType? TaskSubType
		{
			get { return _taskSubType; }
			set { _taskSubType = value; }
		}

		private int? _idTaskLinkTo;
		[Column(Name = "idTaskLinkTo")]
		public int? IdTaskLinkTo
		{
			get { return _idTaskLinkTo; }
			set { _idTaskLinkTo = value; }
		}

		private int? _idTaskLinkFrom;
		[Column(Name = "idTaskLinkFrom")]
		public int? IdTaskLinkFrom
		{
			get { return _idTaskLinkFrom; }
			set { _idTaskLinkFrom = value; }
		}

		private Task _taskLinkTo;
		[Association(ThisKey = "IdTaskLinkTo", OtherKey = "Id")]
		public Task TaskLinkTo
		{
			get { return _taskLinkTo; }
			set { _taskLinkTo = value; }
		}

		private Task _taskLinkFrom;
		[Association(ThisKey = "IdTaskLinkFrom", OtherKey = "Id")]
		public Task TaskLinkFrom
		{
			get { return _taskLinkFrom; }
			set { _taskLinkFrom = value; }
		}

		private string _multiInstanceXPath;
		[Column(Name = "MultiInstanceXPath")]
		public string MultiInstanceXPath
		{
			get { return _multiInstanceXPath; }
			set { _multiInstanceXPath = value; }
		}

		private bool? _isThrow;
		[Column(Name = "isThrow")]
		public bool? IsThrow
		{
			get { return _isThrow; }
			set { _isThrow = value; }
		}

		private int? _idTaskMessage;
		[Column(Name = "idTaskMessage")]
		public int? IdTaskMessage
		{
			get { return _idTaskMessage; }
			set { _idTaskMessage = value; }
		}

		private int? _idTransitionMessage;
		[Column(Name = "idTransitionMessage")]
		public int? IdTransitionMessage
		{
			get { return _idTransitionMessage; }
			set { _idTransitionMessage = value; }
		}

		/// <summary>
		/// IdCaseXPath and MultiInstanceXPath are stored as plain strings; no XPath is parsed or
		/// checked in this class.
		/// </summary>
		private string _idCaseXPath;
		[Column(Name = "idCaseXPath")]
		public string IdCaseXPath
		{
			get { return _idCaseXPath; }
			set { _idCaseXPath = value; }
		}

		private int? _idMultiInstanceProperty;
		[Column(Name = "IdMultiInstanceProperty")]
		public int? IdMultiInstanceProperty
		{
			get { return _idMultiInstanceProperty; }
			set { _idMultiInstanceProperty = value; }
		}

		private Task _taskMessage;
		[Association(ThisKey = "IdTaskMessage", OtherKey = "Id")]
		public Task TaskMessage
		{
			get { return _taskMessage; }
			set { _taskMessage = value; }
		}

		/// <summary>
		/// TransitionMessage resolves IdTransitionMessage to a Transition, while TaskMessage
		/// resolves IdTaskMessage to a Task. Both ids can be set independently.
		/// </summary>
		private Transition _transitionMessage;
		[Association(ThisKey = "IdTransitionMessage", OtherKey = "Id")]
		public Transition TransitionMessage
		{
			get { return _transitionMessage; }
			set { _transitionMessage = value; }
		}

		#endregion
		#region Association member (typed objects)s

		/// <summary>
		/// Only OtherKey is given, so LINQ to SQL joins this task's primary key, Id, against IdTask
		/// on TaskEvent. TransitionConditions below works the same way.
		/// </summary>
		private List<TaskEvent> _taskEvents;
		[Association(OtherKey = "IdTask")]
		public List<TaskEvent> TaskEvents
		{
			get { return _taskEvents; }
			set { _taskEvents = value; }
		}

		private List<TransitionCondition> _transitionConditions;
		[Association(OtherKey = "IdTask")]
		public List<TransitionCondition> TransitionConditions
		{
			get { return _transitionConditions; }
			set { _transitionConditions = value; }
		}

		/// <summary>
		/// ScopeDefinition is resolved from IdScopeDefinition. The IsScopeEnabled flag is a
		/// separate column and is not checked against it here.
		/// </summary>
		private ScopeDefinition _scopeDefinition;
		[Association(ThisKey = "IdScopeDefinition", OtherKey = "Id")]
		public ScopeDefinition ScopeDefinition
		{
			get { return _scopeDefinition; }
			set { _scopeDefinition = value; }
		}

		private MultiInstanceProperty _multiInstanceProperty;
		[Association(ThisKey = "IdMultiInstanceProperty", OtherKey = "Id")]
		public MultiInstanceProperty MultiInstanceProperty
		{
			get { return _multiInstanceProperty; }
			set { _multiInstanceProperty = value; }
		}

		#endregion

		#region Auxiliar properties

		/// <summary>
		/// True only for the five listed types, which are the same types for which NeedForm always
		/// returns true. A null type gives false, and the fully qualified ComplexGateway label
		/// names the same enum as the short prefix.
		/// </summary>
		public bool AllowAsignation
		{
			get
			{
				if (!_taskType.HasValue)
					return false;
				switch (this._taskType.Value)
				{
					case Processes.TaskType.UserInteraction:
					case Processes.TaskType.Event:
					case Processes.TaskType.Singleton:
					case Processes.TaskType.ManualTask:
					case PrireNor.BusinessEntities.Processes.TaskType.ComplexGateway:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Maps each handled task type to one AllowedTaskEvents value. For example, a Terminate
		/// task gives OnEnter, an Automatic task gives AutomaticTaskEvents and a UserInteraction
		/// task gives ManualEvents.
		/// </summary>
		public AllowedTaskEvents AllowedEvents
		{
			get
			{
				if (!_taskType.HasValue)
					return AllowedTaskEvents.None;

				// Switching on the nullable itself works because null was already handled above. A
				// type value with no case label reaches the NotImplementedException, so a new
				// TaskType member needs a label here before tasks of that type are read.
				switch (_taskType)
				{
					case Processes.TaskType.Start:
					case Processes.TaskType.Annotation:
					case Processes.TaskType.Group:
					case Processes.TaskType.StartTimer:
					case Processes.TaskType.MessageStartEvent:
					case Processes.TaskType.SignalStartEvent:
					case Processes.TaskType.DataObject:
						return AllowedTaskEvents.None;
					case Processes.TaskType.ConditionalJoin:
					case Processes.TaskType.AndJoin:
					case Processes.TaskType.XOrJoin:
					case Processes.TaskType.Decision:
					case Processes.TaskType.AndSplit:
					case Processes.TaskType.XOrSplit:
					case Processes.TaskType.Split:
					case Processes.TaskType.Synchronizator:
					case Processes.TaskType.SubProcess:
					case Processes.TaskType.Wait:
					case Processes.TaskType.Module:
					case Processes.TaskType.ComplexGateway:
					case Processes.TaskType.CancellationException:
					case Processes.TaskType.LinkEvent:
					case Processes.TaskType.Option:
					case Processes.TaskType.Event:
					case Processes.TaskType.SendTask:
					case Processes.TaskType.ReceiveTask:
					case Processes.TaskType.MessageIntEvent:
					case Processes.TaskType.SignalIntEvent:
					case Processes.TaskType.ManualTask:
					case Processes.TaskType.ScriptTask:
					case Processes.TaskType.SubProcessMultiInstance:
					case Processes.TaskType.ActivityMultiInstance:
						return AllowedTaskEvents.AutomaticEvents;
					case Processes.TaskType.Terminate:
					case Processes.TaskType.TokenCollector:
					case Processes.TaskType.CompensationEndEvent:
					case Processes.TaskType.ErrorEndEvent:
					case Processes.TaskType.MessageEndEvent:
					case Processes.TaskType.SignalEndEvent:
						return AllowedTaskEvents.OnEnter;
					case Processes.TaskType.Singleton:
					case Processes.TaskType.UserInteraction:
					case Processes.TaskType.CompensationIntEvent:
						return AllowedTaskEvents.ManualEvents;
					case Processes.TaskType.Automatic:
						return AllowedTaskEvents.AutomaticTaskEvents;
				}
				throw new NotImplementedException("Property AllowedEvents not implemented for type : " + _taskType.ToString());
			}
		}

		/// <summary>
		/// Uses its own list of types, which differs from AllowAsignation. Automatic and XOrSplit
		/// give true here but false there, and Event gives false here but true there.
		/// </summary>
		public bool HasTransitionConditions
		{
			get
			{
				if (!_taskType.HasValue)
					return false;
				switch (_taskType)
				{
					case Processes.TaskType.XOrSplit:
					case Processes.TaskType.Split:
					case Processes.TaskType.UserInteraction:
					case Processes.TaskType.Singleton:
					case Processes.TaskType.Automatic:
					case Processes.TaskType.Decision:
					case Processes.TaskType.SubProcess:
					case Processes.TaskType.Module:
					case Processes.TaskType.ConditionalJoin:
					case Processes.TaskType.SubProcessMultiInstance:
					case Processes.TaskType.SendTask:
					case Processes.TaskType.ReceiveTask:
					case Processes.TaskType.ScriptTask:
					case Processes.TaskType.ManualTask:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// A null type or any type that is not listed gives false, and the five listed types always
		/// give true.
		/// </summary>
		public bool NeedForm
		{
			get
			{
				if (!_taskType.HasValue)
					return false;

				switch (_taskType)
				{
					case Processes.TaskType.UserInteraction:
					case Processes.TaskType.Singleton:
					case Processes.TaskType.Event:
					case Processes.TaskType.ManualTask:
					case Processes.TaskType.ComplexGateway:
						return true;
					// For a Start task the answer comes from the UseOfflineForms setting. When
					// that setting is null or empty, the getter first writes "False" into
					// CSettingsFactory.Settings, so reading this property can change the settings.
					// Any stored value that is not a boolean string makes Convert.ToBoolean throw
					// a FormatException.
					case Processes.TaskType.Start:
						if (string.IsNullOrEmpty(CSettingsFactory.Settings["UseOfflineForms"]))
						{
							CSettingsFactory.Settings["UseOfflineForms"] = false.ToString();
						}
						return Convert.ToBoolean(CSettingsFactory.Settings["UseOfflineForms"]);
				}
				return false;
			}
		}
		#endregion
	}
}
