/*
 * Maps one row of the VWBA_TASK table to an object through LINQ to SQL attributes, and derives a
 * few yes-or-no and event-set answers from the task type. Each mapped property only reads and
 * writes its private field. The Column attributes tie those properties to table columns, and the
 * Association attributes tie the related-entity properties to the key properties named in their
 * ThisKey strings. The only state the computed properties at the end share is _taskType: all four
 * read it, give a neutral answer when it is null, and otherwise choose their result with a switch
 * over its value.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
	[Table (Name="VWBA_TASK")]
	public class Task
	{
		#region Private variables

		/// <summary>
		/// Backing fields for the mapped columns. A null in a nullable field means no value, and
		/// for the bool? fields null is a third state, distinct from false.
		/// </summary>
		private int _id;
		private string _name;
		private string _displayName;
		private string _description;
		private string _helpText;
		private int? _duration;
		private bool _allowReassign;
		private bool _allowReleaseActivity;
		private int _idWorkflow;
		private Guid? _idForm;
		private int _idMilestone;
		/// <summary>
		/// Set once per instance, so a task built in code carries its own identifier before it is
		/// ever saved. When LINQ to SQL loads a row, it sets Guid from the guidTask column and
		/// replaces this value.
		/// </summary>
		private Guid _guid = Guid.NewGuid();
		/// <summary>
		/// Every auxiliary property reads this field, so changing it changes AllowAsignation,
		/// AllowedEvents, HasTransitionConditions and NeedForm together.
		/// </summary>
		private TaskType? _taskType;
		private int? _idLane;
		private int? _idSubWorkflowClass;
		private SubProcessType? _subProcessType;
		private bool _sendNotification;
		private double? _cost;
		private int _priority;
		private int? _waitDelay;
		private SubProcessMappingType _idInputSubProcessMappingType;
		private SubProcessMappingType _idOutputSubProcessMappingType;
		private int? _x;
		private int? _y;
		private int? _width;
		private int? _height;
		private int? _lowTolerance;
		private int? _highTolerance;
		private int? _idMultiInstanceFact;
		private int? _idMultiInstanceGroupByAttrib;
		private MultiInstanceExitMode? _multiInstanceExitMode;
		private Guid? _guidMultiInstanceExitRule;
		private int? _idTaskToSynchronize;
		private bool _isRollbackPoint;
		private int? _idSubWorkflow;
		private int _extDuration;
		private bool _sendAlarms;
		private bool? _isAsynchronousTask;
		private int? _numberOfRetries;
		private int? _retryInterval;
		private bool? _showFeedBack;
		private int? _asynchronousTimeOut;
		private bool _isCompensation;
		private bool _isTransactional;
		private bool _isEmbedded;
		private bool _isScopeEnabled;
        private int? _idScopeDefinition;
		private bool _isSingleton;
		private bool _isMultiple;
		private MetadataState _deploymentState;
		private int? _timerEventDuration;
		private bool? _isExpanded;
		private int? _expandedWidth;
		private int? _expandedHeight;
		private int? _idCompensationTargetTask;
		private int? _idErrorCode;		
		private string _urlHelp;
		private TaskSubType? _taskSubType;
		private int? _idTaskLinkTo;
		private int? _idTaskLinkFrom;
		private string _multiInstanceXPath;
		private bool? _isThrow;
		private int? _idTaskMessage;
		private int? _idTransitionMessage;
		private string _idCaseXPath;
		private int? _idMultiInstanceProperty;
		private bool _mobileAccess;
		private string _messageAfterProcess;
		private Guid? _idStartForm;
		private bool _offlineAsOnline;

		/// <summary>
		/// Related-entity fields, each set apart from its Id field. In this class, assigning
		/// Workflow does not change IdWorkflow, and assigning IdWorkflow does not change Workflow.
		/// </summary>
		private Workflow _workflow;
		private Milestone _milestone;
		private Lane _lane;
		private WorkflowClass _subWorkflowClass;
		private Task _taskToSynchronize;
		private Workflow _subWorkflow;
		private Task _compensationTargetTask;
		private ErrorCode _errorCode;
		private Task _taskLinkTo;
		private Task _taskLinkFrom;
		private Task _taskMessage;
		private Transition _transitionMessage;
		/// <summary>
		/// Starts as null. Code that reads TransitionConditions on an instance where nothing has
		/// assigned it gets null, not an empty list.
		/// </summary>
		private List<TransitionCondition> _transitionConditions;
        private Prirenor.BusinessEntities.Scopes.ScopeDefinition _scopeDefinition;
        private MultiInstanceProperty _multiInstanceProperty;
		#endregion

		#region Properties

		/// <summary>
		/// The database generates this key on insert. A new task therefore reports zero here until
		/// LINQ to SQL writes the generated value back after submitting.
		/// </summary>
		[Column (Name="idTask", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id 
		{ 
			get {return _id;} 
			set{_id = value;} 
		}
		
		/// <summary>
		/// The mapping declares the column non-null, but the setter accepts null and performs no
		/// check of its own.
		/// </summary>
		[Column (Name="tskName", CanBeNull=false)]
		public string Name 
		{ 
			get {return _name;} 
			set{_name = value;}
		}
		
		[Column (Name="tskDisplayName")]
		public string DisplayName 
		{ 
			get {return _displayName;} 
			set{_displayName = value;}
		}	
		[Column (Name="tskDescription")]
		public string Description 
		{ 
			get {return _description;} 
			set{_description = value;}
		}
		[Column (Name="tskHelpText")]
		public string HelpText 
		{ 
			get {return _helpText;} 
			set{_helpText = value;}
		}
		[Column (Name="tskDuration")]
		public int? Duration 
		{ 
			get {return _duration;} 
			set{_duration = value;}
		}	
		[Column (Name="allowReassign")]
		public bool AllowReassign 
		{ 
			get {return _allowReassign;} 
			set{_allowReassign = value;}
		}	
		[Column (Name="tskAllowReleaseActivity")]
		public bool AllowReleaseActivity 
		{ 
			get {return _allowReleaseActivity;} 
			set{_allowReleaseActivity = value;}
		}	
		/// <summary>
		/// The Workflow association finds this foreign key through its ThisKey string, so renaming
		/// this property without updating that string breaks the mapping.
		/// </summary>
		[Column (Name="idWorkflow")]
		public int IdWorkflow 
		{
			get {return _idWorkflow;} 
			set{_idWorkflow = value;}
		}	
		[Column (Name="idForm")]
		public Guid? IdForm 
		{
			get {return _idForm;} 
			set{_idForm = value;}
		}
		[Column (Name="idStartForm")]
		public Guid? IdStartForm 
		{
			get {return _idStartForm;} 
			set{_idStartForm = value;}
		}
		/// <summary>
		/// The property name differs from the column name. The Milestone association refers to the
		/// property name IdMilestone, not to idPhase.
		/// </summary>
		[Column (Name="idPhase")]
		public int IdMilestone 
		{
			get {return _idMilestone;} 
			set{_idMilestone = value;}
		}	
		[Column (Name="guidTask")]
		public Guid Guid 
		{
			get {return _guid;} 
			set{_guid = value;}
		}	
        /// <summary>
        /// Stored as a nullable enum. When the column is null, every auxiliary property below
        /// treats the task as having no type and returns false or None.
        /// </summary>
        [Column (Name="idTaskType")]
        public TaskType? TaskType 
        {
            get { return _taskType; } 
            set { _taskType = value; }
        }	
        /// <summary>
        /// As with IdMilestone, the Lane association keys on the property name IdLane, not on the
        /// idFunctionalArea column.
        /// </summary>
        [Column (Name="idFunctionalArea")]
        public int? IdLane 
        {
            get { return _idLane; } 
            set { _idLane = value; }
        }
		/// <remarks>Backward compatibility. Use the IdSubWorkflow property</remarks>
		[Column (Name="idSubWfClass")]
		[Obsolete ("Backward compatibility. Use the IdSubWorkflow property")]
		public int? IdSubWorkfowClass 
		{
			// Marked obsolete but still mapped, so its column keeps loading and saving. It has its
			// own field, separate from IdSubWorkflow, and neither setter updates the other.
			get {return _idSubWorkflowClass;} 
			set{_idSubWorkflowClass = value;}
		}	
		[Column (Name="idSubProcType")]
		public SubProcessType? SubProcessType 
		{ 
			get {return _subProcessType;} 
			set{_subProcessType = value;}
		}	
		[Column (Name="sendNotification")]
		public bool SendNotification 
		{ 
			get {return _sendNotification;} 
			set{_sendNotification = value;}
		}	
		[Column (Name="tskCost")]
		public double? Cost 
		{ 
			get {return _cost;} 
			set{_cost = value;}
		}	
		[Column (Name="tskPriority")]
		public int Priority 
		{ 
			get {return _priority;} 
			set{_priority = value;}
		}	
		//para efectos de compatibilidad, se renombró waitDelay (en la 11.2) por timerEventDuration
		[Column (Name="tskWaitDelay")]
		public int? WaitDelay 
		{ 
			// This column and tskTimerEventDuration are mapped to separate fields, and nothing in
			// this class copies a value from one to the other. Callers must decide which one they
			// read.
			get {return _waitDelay;} 
			set{_waitDelay = value;}
		}	
		[Column (Name="idSubProcMappingTypeI")]
		public SubProcessMappingType InputSubProcessMappingType 
		{ 
			get {return _idInputSubProcessMappingType;} 
			set{_idInputSubProcessMappingType = value;}
		}	
		[Column (Name="idSubProcMappingTypeO")]
		public SubProcessMappingType OutputSubProcessMappingType 
		{ 
			get {return _idOutputSubProcessMappingType;} 
			set{_idOutputSubProcessMappingType = value;}
		}	
		[Column (Name="DiagramXPos")]
		public int? X 
		{ 
			// The position and size values are all nullable, so a task may have no stored diagram
			// placement.
			get {return _x;} 
			set{_x = value;}
		}	
		[Column (Name="DiagramYPos")]
		public int? Y 
		{ 
			get {return _y;} 
			set{_y = value;}
		}	
		[Column (Name="DiagramWidth")]
		public int? Width 
		{ 
			get {return _width;} 
			set{_width = value;}
		}	
		[Column (Name="DiagramHeight")]
		public int? Height 
		{ 
			get {return _height;} 
			set{_height = value;}
		}		
		[Column (Name="tskLowTolerance")]
		public int? LowTolerance 
		{ 
			get {return _lowTolerance;} 
			set{_lowTolerance = value;}
		}	
		[Column (Name="tskHighTolerance")]
		public int? HighTolerance 
		{ 
			get {return _highTolerance;} 
			set{_highTolerance = value;}
		}	
		[Column (Name="idMultiInstanceFact")]
		public int? IdMultiInstanceFact 
		{ 
			get {return _idMultiInstanceFact;} 
			set{_idMultiInstanceFact = value;}
		}	
		[Column (Name="idMultiInstanceGroupByAttrib")]
		public int? IdMultiInstanceGroupByAttrib 
		{ 
			get {return _idMultiInstanceGroupByAttrib;} 
			set{_idMultiInstanceGroupByAttrib = value;}
		}	
		[Column (Name="idMultiInstanceExitMode")]
		public MultiInstanceExitMode? MultiInstanceExitMode 
		{ 
			get {return _multiInstanceExitMode;} 
			set{_multiInstanceExitMode = value;}
		}	
		[Column (Name="guidMultiInstanceExitRule")]
		public Guid? GuidMultiInstanceExitRule 
		{ 
			get {return _guidMultiInstanceExitRule;} 
			set{_guidMultiInstanceExitRule = value;}
		}	
		[Column (Name="idTaskToSync")]
		public int? IdTaskToSynchronize 
		{ 
			get {return _idTaskToSynchronize;} 
			set{_idTaskToSynchronize = value;}
		}	
		[Column (Name="isRollbackPoint")]
		public bool IsRollbackPoint 
		{ 
			get {return _isRollbackPoint;} 
			set{_isRollbackPoint = value;}
		}	
		[Column (Name="idSubWorkflow")]
		public int? IdSubWorkflow 
		{ 
			get {return _idSubWorkflow;} 
			set{_idSubWorkflow = value;}
		}	
		[Column (Name="tskExtDuration")]
		public int ExtDuration 
		{ 
			get {return _extDuration;} 
			set{_extDuration = value;}
		}	
		[Column (Name="sendAlarms")]
		public bool SendAlarms 
		{ 
			get {return _sendAlarms;} 
			set{_sendAlarms = value;}
		}	
		[Column (Name="tskIsAsynchTask")]
		public bool? IsAsynchronousTask 
		{ 
			// Nullable, unlike the plain bool flags around it, so an unset row reads as null
			// rather than false.
			get {return _isAsynchronousTask;} 
			set{_isAsynchronousTask = value;}
		}	
		[Column (Name="tskNumberOfRetries")]
		public int? NumberOfRetries 
		{ 
			get {return _numberOfRetries;} 
			set{_numberOfRetries = value;}
		}	
		[Column (Name="tskRetryInterval")]
		public int? RetryInterval 
		{ 
			get {return _retryInterval;} 
			set{_retryInterval = value;}
		}	
		[Column (Name="tskShowFeedBack")]
		public bool? ShowFeedBack 
		{ 
			get {return _showFeedBack;} 
			set{_showFeedBack = value;}
		}	
		[Column (Name="tskAsynchTimeout")]
		public int? AsynchronousTimeOut 
		{ 
			get {return _asynchronousTimeOut;} 
			set{_asynchronousTimeOut = value;}
		}	
		[Column (Name="tskCompensation")]
		public bool IsCompensation 
		{ 
			get {return _isCompensation;} 
			set{_isCompensation = value;}
		}	
		[Column (Name="tskTransactional")]
		public bool IsTransactional 
		{ 
			get {return _isTransactional;} 
			set{_isTransactional = value;}
		}	
		[Column (Name="tskEmbedded")]
		public bool IsEmbedded 
		{ 
			get {return _isEmbedded;} 
			set{_isEmbedded = value;}
		}	
		[Column (Name="tskScopeEnabled")]
		public bool IsScopeEnabled 
		{ 
			get {return _isScopeEnabled;} 
			set{_isScopeEnabled = value;}
		}	
		[Column (Name="idScopeDef")]
		public int? IdScopeDefinition 
		{ 
			get {return _idScopeDefinition;} 
			set{_idScopeDefinition = value;}
		}	
		[Column (Name="tskSingleton")]
		public bool IsSingleton 
		{ 
			get {return _isSingleton;} 
			set{_isSingleton = value;}
		}	
		[Column (Name="tskMultiple")]
		public bool IsMultiple 
		{ 
			get {return _isMultiple;} 
			set{_isMultiple = value;}
		}	
		[Column (Name="tskMobileAccess")]
		public bool MobileAccess 
		{ 
			get {return _mobileAccess;} 
			set{_mobileAccess = value;}
		}	
		[Column (Name="tskMessageAfterProcess")]
		public string MessageAfterProcess 
		{ 
			get {return _messageAfterProcess;} 
			set{_messageAfterProcess = value;}
		}	
		[Column (Name="dplyTask")]
		public MetadataState DeploymentState 
		{ 
			get {return _deploymentState;} 
			set{_deploymentState = value;}
		}
		//para efectos de compatibilidad, se renombró waitDelay (en la 11.2) por timerEventDuration
		[Column (Name="tskTimerEventDuration")]
		public int? TimerEventDuration 
		{ 
			// Kept apart from WaitDelay: setting one leaves the other unchanged.
			get {return _timerEventDuration;} 
			set{_timerEventDuration = value;}
		}	
		[Column (Name="tskExpanded")]
		public bool? IsExpanded 
		{ 
			get {return _isExpanded;} 
			set{_isExpanded = value;}
		}	
		[Column (Name="tskExpandedWidth")]
		public int? ExpandedWidth 
		{ 
			get {return _expandedWidth;} 
			set{_expandedWidth = value;}
		}	
		[Column (Name="tskExpandedHeight")]
		public int? ExpandedHeight 
		{ 
			get {return _expandedHeight;} 
			set{_expandedHeight = value;}
		}	
		[Column (Name="idCompensationTargetTask")]
		public int? IdCompensationTargetTask 
		{ 
			get {return _idCompensationTargetTask;} 
			set{_idCompensationTargetTask = value;}
		}	
		[Column (Name="idErrorCode")]
		public int? IdErrorCode 
		{ 
			get {return _idErrorCode;} 
			set{_idErrorCode = value;}
		}
		[Column (Name="tskURLHelp")]
		public string UrlHelp 
		{ 
			get { return _urlHelp; } 
			set { _urlHelp = value; }
		}
		[Column (Name="idTaskSubType")]
		public TaskSubType? TaskSubType 
		{ 
			get { return _taskSubType; } 
			set { _taskSubType = value; }
		}
		[Column (Name="idTaskLinkTo")]
		public int? IdTaskLinkTo 
		{ 
			get { return _idTaskLinkTo; } 
			set { _idTaskLinkTo = value; }
		}
		[Column (Name="idTaskLinkFrom")]
		public int? IdTaskLinkFrom 
		{ 
			get { return _idTaskLinkFrom; } 
			set { _idTaskLinkFrom = value; }
		}
		[Column (Name="MultiInstanceXPath")]
		public string MultiInstanceXPath 
		{ 
			get { return _multiInstanceXPath; } 
			set { _multiInstanceXPath = value; }
		}
		[Column (Name="isThrow")]
		public bool? IsThrow
		{ 
			get { return _isThrow; } 
			set { _isThrow = value; }
		}
		[Column (Name="idTaskMessage")]
		public int? IdTaskMessage 
		{ 
			get { return _idTaskMessage; } 
			set { _idTaskMessage = value; }
		}
		[Column (Name="idTransitionMessage")]
		public int? IdTransitionMessage 
		{ 
			get { return _idTransitionMessage; } 
			set { _idTransitionMessage = value; }
		}
		[Column (Name="idCaseXPath")]
		public string IdCaseXPath 
		{ 
			get { return _idCaseXPath; } 
			set { _idCaseXPath = value; }
		}
		[Column (Name="IdMultiInstanceProperty")]
		public int? IdMultiInstanceProperty 
		{ 
			get { return _idMultiInstanceProperty; } 
			set { _idMultiInstanceProperty = value; }
		}
		[Column (Name="offLineAsOnline")]
		public bool OfflineAsOnline
		{
			get { return _offlineAsOnline; }
			set { _offlineAsOnline = value; }
		}
		
		#endregion

		#region Associated entities

		[Association (ThisKey="IdWorkflow", OtherKey="Id")]
		public Workflow Workflow 
		{
			// ThisKey names the IdWorkflow property, and OtherKey names the Id property of
			// Workflow. Both strings must match property names exactly.
			get {return _workflow;} 
			set{_workflow = value;}
		}	
		[Association (ThisKey="IdMilestone", OtherKey="Id")]
		public Milestone Milestone 
		{
			get {return _milestone;} 
			set{_milestone = value;}
		}	
		[Association (ThisKey="IdLane", OtherKey="Id")]
		public Lane Lane 
		{
			get {return _lane;} 
			set{_lane = value;}
		}
		/// <remarks>Backward compatibility. Use the SubWorkflow property</remarks>
		[Obsolete ("Backward compatibility. Use the SubWorkflow property")]
		[Association (ThisKey="IdSubWorkfowClass", OtherKey="Id")]
		public WorkflowClass SubWorkflowClass 
		{
			// The ThisKey string spells IdSubWorkfowClass exactly as the obsolete property does,
			// so the two names must change together.
			get {return _subWorkflowClass;} 
			set {_subWorkflowClass = value;}
		}
		[Association (ThisKey="IdTaskToSynchronize", OtherKey="Id")]
		public Task TaskToSynchronize 
		{ 
			// A self-reference: this association and the other Task-typed ones below point at rows
			// of the same table through their own Id properties.
			get {return _taskToSynchronize;} 
			set {_taskToSynchronize = value;}
		}
		[Association (ThisKey="IdSubWorkflow", OtherKey="Id")]
		public Workflow SubWorkflow 
		{
			get {return _subWorkflow;} 
			set {_subWorkflow = value;}
		}
		[Association (ThisKey="IdCompensationTargetTask", OtherKey="Id")]
		public Task CompensationTargetTask 
		{ 
			get {return _compensationTargetTask;} 
			set {_compensationTargetTask = value;}
		}
		[Association (ThisKey="IdErrorCode", OtherKey="Id")]
		public ErrorCode ErrorCode 
		{
			get {return _errorCode;} 
			set {_errorCode = value;}
		}
		[Association (ThisKey="IdTaskLinkTo", OtherKey="Id")]
		public Task TaskLinkTo 
		{ 
			get { return _taskLinkTo; } 
			set { _taskLinkTo = value; }
		}
		[Association (ThisKey="IdTaskLinkFrom", OtherKey="Id")]
		public Task TaskLinkFrom 
		{ 
			get { return _taskLinkFrom; } 
			set { _taskLinkFrom = value; }
		}
		[Association (ThisKey="IdTaskMessage", OtherKey="Id")]
		public Task TaskMessage 
		{ 
			get { return _taskMessage; } 
			set { _taskMessage = value; }
		}
		[Association (ThisKey="IdTransitionMessage", OtherKey="Id")]
		public Transition TransitionMessage 
		{ 
			get { return _transitionMessage; } 
			set { _transitionMessage = value; }
		}
		[Association (OtherKey="IdTask")]
		public List<TransitionCondition> TransitionConditions 
		{ 
			// Only OtherKey is given, so LINQ to SQL matches TransitionCondition.IdTask against
			// this class's primary key, Id. This makes a one-to-many link, unlike the
			// single-entity associations above.
			get { return _transitionConditions; } 
			set { _transitionConditions = value; }
		}
        [Association (ThisKey = "IdScopeDefinition", OtherKey = "Id")]
        public Prirenor.BusinessEntities.Scopes.ScopeDefinition ScopeDefinition 
        { 
            get { return _scopeDefinition; } 
            set { _scopeDefinition = value; }
        }
        [Association (ThisKey = "IdMultiInstanceProperty", OtherKey = "Id")]
        public MultiInstanceProperty MultiInstanceProperty 
        { 
            get { return _multiInstanceProperty; } 
            set { _multiInstanceProperty = value; }
        }

		#endregion

		#region Auxiliary properties

		/// <summary>
		/// Indica si el elemento responde a los procesos comunes de asignación de usuario.
		/// </summary>
		public bool AllowAsignation
		{
			get
			{
				// A task with no type is never treated as assignable.
				if (!_taskType.HasValue)
					return false;				

				// UserInteraction, Event, Singleton, ComplexGateway and ManualTask fall through to
				// true. Any value not listed returns false.
				switch (_taskType.Value)
				{
					case Processes.TaskType.UserInteraction:
					case Processes.TaskType.Event:
                    case Processes.TaskType.Singleton:
					case Processes.TaskType.ComplexGateway:
					case Processes.TaskType.ManualTask:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Maps each listed task type to one event set. Unlike the other auxiliary properties, an
		/// unlisted type gets no default answer; it throws instead.
		/// </summary>
		public AllowedTaskEvents AllowedEvents
		{
			get
			{
				// No type means no events, and this case returns without throwing.
				if (!_taskType.HasValue)
					return AllowedTaskEvents.None;

				// Example: Automatic returns AutomaticTaskEvents, ErrorEndEvent returns OnEnter,
				// UserInteraction returns ManualEvents, and Start returns None.
				switch (_taskType.Value)
				{
					case Processes.TaskType.Start:
					case Processes.TaskType.Annotation:
					case Processes.TaskType.Group:
					case Processes.TaskType.StartTimer:
					case Processes.TaskType.MessageStartEvent:
					case Processes.TaskType.SignalStartEvent:
					case Processes.TaskType.DataObject:
						// These seven types get no events, the same answer as a task with no type.
						return AllowedTaskEvents.None;
					case Processes.TaskType.ErrorEndEvent:
					case Processes.TaskType.SignalEndEvent:
					case Processes.TaskType.MessageEndEvent:
					case Processes.TaskType.CompensationEndEvent:
					case Processes.TaskType.Terminate:
					case Processes.TaskType.TokenCollector:
						// These six types allow only OnEnter.
						return AllowedTaskEvents.OnEnter;

					case Processes.TaskType.Event:
					case Processes.TaskType.Synchronizator:
					case Processes.TaskType.LinkEvent:
					case Processes.TaskType.MessageIntEvent:
					case Processes.TaskType.SignalIntEvent:
					
					case Processes.TaskType.Wait:
					case Processes.TaskType.CancellationException:

					case Processes.TaskType.SubProcess:
					case Processes.TaskType.ActivityMultiInstance:
					case Processes.TaskType.SubProcessMultiInstance:
					case Processes.TaskType.Module:

					case Processes.TaskType.ManualTask:
					case Processes.TaskType.ScriptTask:
					case Processes.TaskType.SendTask:
					case Processes.TaskType.ReceiveTask:

					case Processes.TaskType.AndSplit:
					case Processes.TaskType.XOrSplit:
					case Processes.TaskType.Split:
					case Processes.TaskType.AndJoin:
					case Processes.TaskType.XOrJoin:
					case Processes.TaskType.ConditionalJoin:
					case Processes.TaskType.Option:
					case Processes.TaskType.Decision:
					case Processes.TaskType.ComplexGateway:
						// The blank lines only group the cases. Every case from Event down to
						// ComplexGateway falls through to this single return.
						return AllowedTaskEvents.AutomaticEvents;
					case Processes.TaskType.Automatic:
						// Automatic is the only type with this event set.
						return AllowedTaskEvents.AutomaticTaskEvents;
				
					case Processes.TaskType.CompensationIntEvent:
					case Processes.TaskType.UserInteraction:
					case Processes.TaskType.Singleton:
						// ManualTask returns AutomaticEvents above, even though it answers true in
						// AllowAsignation and NeedForm. These three types return ManualEvents.
						return AllowedTaskEvents.ManualEvents;
					default:
						// Any TaskType value not listed above reaches here. A type added to the
						// enum must also be added to this switch, or reading AllowedEvents throws
						// for tasks of that type.
						throw new NotImplementedException ("Property AllowedEvents not implemented for type : " + _taskType.ToString ());
				}
			}
		}
		
		/// <summary>
		/// Retorna true, si el elemento puede tener condiciones en sus transiciones
		/// </summary>
		public bool HasTransitionConditions
		{
			// Reads only the task type and never the TransitionConditions list. It reports what
			// the type permits, not whether any conditions are loaded.
			get
			{
				if (!_taskType.HasValue)
					return false;
				
				// Fourteen types return true. Of the split and join types, only XOrSplit, Split
				// and ConditionalJoin are listed, so AndSplit, AndJoin and XOrJoin return false.
				switch(_taskType.Value)
				{
					case Processes.TaskType.UserInteraction:
					case Processes.TaskType.Automatic:
					case Processes.TaskType.SubProcess:
					case Processes.TaskType.Split:
					case Processes.TaskType.Decision:
					case Processes.TaskType.Module:
					case Processes.TaskType.ConditionalJoin:
					case Processes.TaskType.XOrSplit:
                    case Processes.TaskType.SubProcessMultiInstance:
                    case Processes.TaskType.Singleton:
					case Processes.TaskType.SendTask:
					case Processes.TaskType.ReceiveTask:
					case Processes.TaskType.ManualTask:
					case Processes.TaskType.ScriptTask:
                        return true;
					default:
					    return false;
				}
			}
		}
        /// <summary>
        /// Indica si la actividad necesita que se le abra un formulario
        /// </summary>
        public bool NeedForm
        {
            get
            {
                // With no type, no form is needed.
                if (!_taskType.HasValue)
                    return false;

                // The same list as AllowAsignation plus Start, so a Start task needs a form
                // without being assignable.
                switch (_taskType.Value)
                {
                    case Processes.TaskType.Start:
                    case Processes.TaskType.UserInteraction:
                    case Processes.TaskType.Event:
                    case Processes.TaskType.Singleton:
                    case Processes.TaskType.ComplexGateway:
                    case Processes.TaskType.ManualTask:
                        return true;
                    default:
                        return false;
                }
            }
        }
		#endregion
	}
}
