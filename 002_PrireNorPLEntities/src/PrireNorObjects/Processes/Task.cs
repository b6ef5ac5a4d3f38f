using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using Processes = PrireNor.PL.Entities.PrireNorObjects.Processes;
using Constant = PrireNor.PL.Entities.PrireNorObjects.Processes.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// This is document generated file. Please, don't modifie this file manually.
    /// This style of code represent a way to organize physical model.
    /// In order to do this you can use another partial class cs's file versus manual code.
    /// Templates and INamingConvetion allow to change names's rule versus file phisical structure.
    /// </summary>
    [TableAttribute("Task", TableContentType.Data)]
    public abstract class Task
    {
        #region Properties
        /// <summary>
        /// Key of [Task] table. 
        /// </summary>
        [TypeColumn("Id")]
		[ColumnAttribute("idTask", CanBeNull = false)]
        public abstract int Id
        {
            // Row key of the Task table; the owned child collections further down point back to it
            // through their idTask column.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskName]. 
        /// </summary>
        [ColumnAttribute("tskName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name
        {
            // Marked as the Name type column and declared non-null, so a task cannot be stored
            // without a name.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskDisplayName]. 
        /// </summary>
        [ColumnAttribute("tskDisplayName")]
        public abstract string DisplayName
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskDescription]. 
        /// </summary>
        [ColumnAttribute("tskDescription")]
        public abstract string Description
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskHelpText]. 
        /// </summary>
        [ColumnAttribute("tskHelpText")]
        public abstract string HelpText
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskDuration]. 
        /// </summary>
        [ColumnAttribute("tskDuration")]
        public abstract int? Duration
        {
            // Nullable, unlike ExtDuration below, so a missing duration stays null rather than
            // becoming zero.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [allowReassign]. 
        /// </summary>
        [ColumnAttribute("allowReassign", CanBeNull = false)]
        public abstract bool AllowReassign
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskAllowReleaseActivity]. 
        /// </summary>
        [ColumnAttribute("tskAllowReleaseActivity", CanBeNull = false)]
        public abstract bool AllowReleaseActivity
        {
            get;
            set;
        }
        /// <summary>
        /// Reference's [idWorkflow]. 
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [ColumnAttribute("idWorkflow", CanBeNull = false)]
        public abstract Processes.Workflow Workflow
        {
			// Owning side of the relation to Workflow; a task cannot be stored without its
			// workflow because idWorkflow is non-null.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [idForm]. 
        /// </summary>
        [ColumnAttribute("idForm")]
        public abstract Guid IdForm
        {
            // The column carries no CanBeNull flag, yet the property type is a non-nullable Guid,
            // so an empty column has no null to map to here.
            get;
            set;
        }
        /// <summary>
        /// Reference's [idPhase]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idPhase", CanBeNull = false)]
        public abstract Processes.Milestone Milestone
        {
			// The property is called Milestone but the column it maps is idPhase; renaming either
			// side alone breaks the mapping.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [guidTask]. 
        /// </summary>
        [TypeColumn("Guid")]
        [ColumnAttribute("guidTask", CanBeNull = false)]
        public abstract Guid Guid
        {
            get;
            set;
        }

        /// <summary>
        /// Reference relation with table [TaskType]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idTaskType")]
        public abstract Constant.TaskType TaskType
        {
			get;
			set;
        }
	
        /// <summary>
        /// Reference's [idFunctionalArea]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idFunctionalArea")]
        public abstract Processes.Lane Lane
        {
			get;
			set;
        }
        /// <summary>
        /// Reference's [idSubWfClass]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idSubWfClass")]
        public abstract WorkflowClass SubWorkfowClass
        {
			// Maps to idSubWfClass; the property name is spelled SubWorkfowClass and must stay so
			// for every caller that uses it.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [idSubProcType]. 
        /// </summary>
        [ColumnAttribute("idSubProcType")]
        public abstract Int32? SubProcessType
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [sendNotification]. 
        /// </summary>
        [ColumnAttribute("sendNotification", CanBeNull = false)]
        public abstract bool SendNotification
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskCost]. 
        /// </summary>
        [ColumnAttribute("tskCost")]
        public abstract double? Cost
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskPriority]. 
        /// </summary>
        [ColumnAttribute("tskPriority", CanBeNull = false)]
        public abstract int Priority
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskWaitDelay]. 
        /// </summary>
        [ColumnAttribute("tskWaitDelay")]
        public abstract Int32? WaitDelay
        {
            get;
            set;
        }
        /// <summary>
        /// Reference's [idSubProcMappingTypeI]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idSubProcMappingTypeI", CanBeNull = false)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Constant.SubProcMappingType InputSubProcessMappingType
        {
			// Both input and output mapping types are non-null references, so a task needs both
			// set even when it has no subprocess mappings.
			get;
			set;
        }
        /// <summary>
        /// Reference's [idSubProcMappingTypeO]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idSubProcMappingTypeO", CanBeNull = false)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Constant.SubProcMappingType OutputSubProcessMappingType
        {
			get;
			set;
        }
        /// <summary>
        /// Attribute's [DiagramXPos]. 
        /// </summary>
        [ColumnAttribute("DiagramXPos")]
        public abstract int? X
        {
            // Diagram geometry for the designer only; all four values are nullable and stored
            // independently.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [DiagramYPos]. 
        /// </summary>
        [ColumnAttribute("DiagramYPos")]
        public abstract int? Y
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [DiagramWidth]. 
        /// </summary>
        [ColumnAttribute("DiagramWidth")]
        public abstract int? Width
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [DiagramHeight]. 
        /// </summary>
        [ColumnAttribute("DiagramHeight")]
        public abstract int? Height
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskLowTolerance]. 
        /// </summary>
        [ColumnAttribute("tskLowTolerance")]
        public abstract int? LowTolerance
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskHighTolerance]. 
        /// </summary>
        [ColumnAttribute("tskHighTolerance")]
        public abstract int? HighTolerance
        {
            get;
            set;
        }
        /// <summary>
        /// Reference's [idMultiInstanceFact]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idMultiInstanceFact")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Fact MultiInstanceFact
        {
			get;
			set;
        }
        /// <summary>
        /// Reference's [idMultiInstanceGroupByAttrib]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idMultiInstanceGroupByAttrib")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute MultiInstanceGroupByAttrib
        {
			get;
			set;
        }

        /// <summary>
        /// Reference relation with table [MultiInstanceExitMode]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idMultiInstanceExitMode")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Constant.MultiInstanceExitMode MultiInstanceExitMode
        {
			get;
			set;
        }
        /// <summary>
        /// Reference's [idMultiInstanceExitRule]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idMultiInstanceExitRule")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule MultiInstanceExitRule
        {
			get;
			set;
        }
        /// <summary>
        /// Reference's [idTaskToSync]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idTaskToSync")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Task TaskToSynchronize
        {
			// Points back at the same Task table, so a task can refer to another task or to
			// itself; the persistence layer has to handle these cycles.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [isRollbackPoint]. 
        /// </summary>
        [ColumnAttribute("isRollbackPoint", CanBeNull = false)]
        public abstract bool IsRollbackPoint
        {
            get;
            set;
        }
        /// <summary>
        /// Reference's [idSubWorkflow]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idSubWorkflow")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Workflow SubWorkflow
        {
			get;
			set;
        }
        /// <summary>
        /// Attribute's [tskExtDuration]. 
        /// </summary>
        [ColumnAttribute("tskExtDuration", CanBeNull = false)]
        public abstract int ExtDuration
        {
            // Non-null, unlike Duration, so this value is always stored, even when it is zero.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [sendAlarms]. 
        /// </summary>
        [ColumnAttribute("sendAlarms", CanBeNull = false)]
        public abstract bool SendAlarms
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskIsAsynchTask]. 
        /// </summary>
        [ColumnAttribute("tskIsAsynchTask")]
        public abstract bool? IsAsynchronousTask
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskNumberOfRetries]. 
        /// </summary>
        [ColumnAttribute("tskNumberOfRetries")]
        public abstract int? NumberOfRetries
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskRetryInterval]. 
        /// </summary>
        [ColumnAttribute("tskRetryInterval")]
        public abstract int? RetryInterval
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskShowFeedBack]. 
        /// </summary>
        [ColumnAttribute("tskShowFeedBack")]
        public abstract bool? ShowFeedBack
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskAsynchTimeout]. 
        /// </summary>
        [ColumnAttribute("tskAsynchTimeout")]
        public abstract int? AsynchronousTimeOut
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskCompensation]. 
        /// </summary>
        [ColumnAttribute("tskCompensation", CanBeNull = false)]
        public abstract bool IsCompensation
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskTransactional]. 
        /// </summary>
        [ColumnAttribute("tskTransactional", CanBeNull = false)]
        public abstract bool IsTransactional
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskEmbedded]. 
        /// </summary>
        [ColumnAttribute("tskEmbedded", CanBeNull = false)]
        public abstract bool IsEmbedded
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskScopeEnabled]. 
        /// </summary>
        [ColumnAttribute("tskScopeEnabled", CanBeNull = false)]
        public abstract bool IsScopeEnabled
        {
            get;
            set;
        }

		/// <summary>
        /// Reference's relation [idScopeDef]. 
		/// It maps the relation Single.
        /// </summary>
        [CompositionSingleRelationPart(true)]
        [ColumnAttribute("idScopeDef")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Scopes.ScopeDefinition ScopeDefinition
        {
			// Composition part rather than a plain reference: the scope definition is owned by
			// this task through the idScopeDef column.
			get;
			set;
        }

        /// <summary>
        /// Attribute's [tskSingleton]. 
        /// </summary>
        [ColumnAttribute("tskSingleton", CanBeNull = false)]
        public abstract bool IsSingleton
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskMultiple]. 
        /// </summary>
        [ColumnAttribute("tskMultiple", CanBeNull = false)]
        public abstract bool IsMultiple
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [dplyTask]. 
        /// </summary>
        [ColumnAttribute("dplyTask", CanBeNull = false)]
        public abstract int DeploymentState
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskTimerEventDuration]. 
        /// </summary>
        [ColumnAttribute("tskTimerEventDuration")]
        public abstract int? TimerEventDuration
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskExpanded]. 
        /// </summary>
        [ColumnAttribute("tskExpanded")]
        public abstract bool? IsExpanded
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskExpandedWidth]. 
        /// </summary>
        [ColumnAttribute("tskExpandedWidth")]
        public abstract int? ExpandedWidth
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [tskExpandedHeight]. 
        /// </summary>
        [ColumnAttribute("tskExpandedHeight")]
        public abstract int? ExpandedHeight
        {
            get;
            set;
        }
        /// <summary>
        /// Reference's [idCompensationTargetTask]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idCompensationTargetTask")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Task CompensationTargetTask
        {
			// Another self-reference into the Task table, just like TaskToSynchronize and the two
			// link references below.
			get;
			set;
        }
        /// <summary>
        /// Reference's [idErrorCode]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idErrorCode")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.ErrorCode ErrorCode
        {
			get;
			set;
        }

        /// <summary>
        /// Attribute's [tskURLHelp]. 
        /// </summary>
        [ColumnAttribute("tskURLHelp")]
        public abstract string UrlHelp
        {
            get;
            set;
        }

        /// <summary>
        /// Reference relation with table [TaskSubType]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idTaskSubType")]
        public abstract Constant.TaskSubType TaskSubType
        {
			get;
			set;
        }
        /// <summary>
        /// Reference's [idTaskLinkTo]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idTaskLinkTo")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Task TaskLinkTo
        {
			get;
			set;
        }
        /// <summary>
        /// Reference's [idTaskLinkFrom]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idTaskLinkFrom")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Task TaskLinkFrom
        {
			get;
			set;
        }
        /// <summary>
        /// Attribute's [MultiInstanceXPath]. 
        /// </summary>
        [ColumnAttribute("MultiInstanceXPath")]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.VOs.TaskMultiInstanceXPathVOWrapper MultiInstanceXPath
		{
			// Getter only; the value comes through a wrapper object, so callers change its
			// contents rather than replace the property.
			get; 
		}

        /// <summary>
        /// Attribute's [isThrow]. 
        /// </summary>
        [ColumnAttribute("isThrow")]
        public abstract bool? IsThrow
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [idTaskMessage]. 
        /// </summary>
        [ColumnAttribute("idTaskMessage")]
        public abstract int? TaskMessage
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [idTransitionMessage]. 
        /// </summary>
        [ColumnAttribute("idTransitionMessage")]
        public abstract int? TransitionMessage
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [idCaseXPath]. 
        /// </summary>
        [ColumnAttribute("idCaseXPath")]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CTaskIdCaseDep.VOs.TaskIdCaseXPathVOWrapper CaseXPath
		{
			// Getter only, for the same reason as MultiInstanceXPath: the idCaseXPath column is
			// reached through a wrapper.
			get; 
		}

        /// <summary>
        /// Reference's relation [idMultiInstanceProperty]. 
		/// It maps the relation Single.
        /// </summary>
        [CompositionSingleRelationPart(true)]
        [ColumnAttribute("idMultiInstanceProperty")]
        public abstract Processes.MultiInstanceProperty MultiInstanceProperty
        {
			// Composition part: the multi-instance property belongs to this task and is mapped
			// through idMultiInstanceProperty.
			get;
			set;
        }


		/// <summary>
        /// Reference's relation [AlarmList]. 
		/// It maps the relation MultipleParts.
        /// </summary>
		[CompositionMultipleRelationParts(true, "idTask")]
		public abstract System.Collections.Generic.List<PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Alarm> AlarmList
		{
			// Owned collection keyed by idTask; its items belong to this task through that column.
			get;
			set;
		}
		
		/// <summary>
        /// Reference's relation [AssignationRuleList]. 
		/// It maps the relation MultipleParts.
        /// </summary>
		[CompositionMultipleRelationParts(true, "idTask")]
		public abstract System.Collections.Generic.List<PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.AssignationRule> AssignationRuleList
		{
			get;
			set;
		}
		
		/// <summary>
        /// Reference's relation [SubProcessMappingList]. 
		/// It maps the relation MultipleParts.
        /// </summary>
		[CompositionMultipleRelationParts(true, "idTask")]
		public abstract System.Collections.Generic.List<PrireNor.PL.Entities.PrireNorObjects.Processes.SubProcessMapping> SubProcessMappingList
		{
			// Parts side of the SubProcessMapping.Task owner reference; both sides use the idTask
			// column and must stay consistent.
			get;
			set;
		}
		
		/// <summary>
        /// Reference's relation [TaskEventList]. 
		/// It maps the relation MultipleParts.
        /// </summary>
		[CompositionMultipleRelationParts(true, "idTask")]
		public abstract System.Collections.Generic.List<PrireNor.PL.Entities.PrireNorObjects.Processes.TaskEvent> TaskEventList
		{
			// Parts side of TaskEvent.Task; the events are ordered by their own Order value, not
			// by their place in this list.
			get;
			set;
		}
		
		/// <summary>
        /// Reference's relation [TaskPreconditionList]. 
		/// It maps the relation MultipleParts.
        /// </summary>
		[CompositionMultipleRelationParts(true, "idTask")]
		public abstract System.Collections.Generic.List<PrireNor.PL.Entities.PrireNorObjects.Processes.TaskPrecondition> TaskPreconditionList
		{
			// Parts side of TaskPrecondition.Task, joined on idTask.
			get;
			set;
		}

		#endregion
    }
}
