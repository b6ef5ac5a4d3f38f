namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class that represents a SubProcMultiInstCount.
	/// </summary>
	[Table("SubProcMultiInstCount", TableContentType.Data)]
	public abstract class SubProcMultiInstCount
	{
		/// <summary>
		/// Case that is parent of the Subprocess
		/// </summary>		 
		[Column("idCase", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idCase { get; set; }

		/// <summary>
		/// Parent's task of the subprocess
		/// </summary>		 
		[Column("idTask", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idTask { get; set; }

		/// <summary>
		/// Unique key generated. It's computed by pieces and calculated using processs id + branch path + parentCaseid
		/// </summary>		 
		[Column("idKey", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idKey { get; set; }

		/// <summary>
		/// Determines if the multiinstance is being executing or not created.
		/// </summary>		 
		[Column("spCreated")]
		public abstract bool? spCreated { get; set; }

		/// <summary>
		/// Order that defines wich subprocess is completing
		/// </summary>		 
		[Column("spOrder")]
		public abstract int? spOrder { get; set; }
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a VisualAccess.
	/// </summary>
	[Table("VisualAccess", TableContentType.Data)]
	public abstract class VisualAccess
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idVisualAccess", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idVisualAccess { get; set; }

		/// <summary>
		/// Class to animate
		/// </summary>
		[Column("idwfClass", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract WorkflowClass WfClass { get; set; }

		/// <summary>
		/// Role associated.
		/// </summary>
		[Column("idRole")]
		public abstract int? idRole { get; set; }

		/// <summary>
		/// Skill associated.-
		/// </summary>
		[Column("idSkill")]
		public abstract int? idSkill { get; set; }

		/// <summary>
		/// Position associated.
		/// </summary>
		[Column("idPosition")]
		public abstract int? idPosition { get; set; }

		/// <summary>
		/// Area associated.
		/// </summary>
		[Column("idArea")]
		public abstract int? idArea { get; set; }

		/// <summary>
		/// Location associated
		/// </summary>
		[Column("idLocation")]
		public abstract int? idLocation { get; set; }

		/// <summary>
		/// Rule. Store the rule sentence if the access uses a rule.
		/// </summary>
		[Column("idRule")]
		[ReferenceRelationUsed(true)]
		public abstract Rules.Rule idRule { get; set; }

		/// <summary>
		/// Include / exclude.
		/// </summary>
		[Column("include", CanBeNull = false)]
		public abstract bool include { get; set; }
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.PrireNorObjects.Organizations;
	using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
	using PrireNor.PL.Entities.PrireNorObjects.Processes.Constant;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a WorkflowCase.
	/// </summary>
	[Table("WfCase", TableContentType.Data)]
	public abstract class WorkflowCase
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idCase", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Case creation date
		/// </summary>
		[Column("casCreationDate", CanBeNull = false)]
		public abstract DateTime CaseCreationDate { get; set; }

		/// <summary>
		/// Case solution date. It is calculated in each workitem In/Out arc.
		/// </summary>
		[Column("casSolutionDate")]
		public abstract DateTime? CaseSolutionDate { get; set; }

		/// <summary>
		/// Case estimated solution date. It's calculated on every workitem in.
		/// </summary>
		[Column("casEstimatedSolutionDate")]
		public abstract DateTime? CaseEstimatedSolutionDate { get; set; }

		/// <summary>
		/// Case priority.
		/// </summary>
		[Column("priority")]
		public abstract int? Priority { get; set; }

		/// <summary>
		/// Case severity.
		/// </summary>
		[Column("severity")]
		public abstract int? Severity { get; set; }

		/// <summary>
		/// Case. It's a relation, it does not occur in database.
		/// </summary>
		[Column("idWorkflow", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract Workflow Workflow { get; set; }

		/// <summary>
		/// Case creator user.
		/// </summary>
		[Column("idCreatorUser")]
		[ReferenceRelationUsed(true)]
		public abstract User CreatorUser { get; set; }

		/// <summary>
		/// Case manager user.
		/// </summary>
		[Column("idCaseManager")]
		[ReferenceRelationUsed(true)]
		public abstract User CaseManager { get; set; }

		/// <summary>
		/// Case state.
		/// </summary>
		[Column("idCaseState", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract CaseState CaseState { get; set; }

		/// <summary>
		/// Case that is parent of this case (in case this case is a subprocess case).
		/// </summary>
		[Column("idParentCase")]
		public abstract int? ParentCase { get; set; }

		/// <summary>
		/// Task that is parent of this case. Is a task in the case that is parent of this case(in case this case is a subprocess case).
		/// </summary>
		[Column("idParentTask")]
		[ReferenceRelationUsed(true)]
		public abstract Task ParentTask { get; set; }

		/// <summary>
		/// Indicate if is null or is a subprocess type.
		/// </summary>
		[Column("idSubProcType")]
		[ReferenceRelationUsed(true)]
		public abstract SubProcType SubProcessType { get; set; }

		/// <summary>
		/// Number of case's radication, it will be used when we execute a case into a subprocess
		/// </summary>
		[Column("radNumber")]
		public abstract string RadicationNumber { get; set; }

		/// <summary>
		/// Id of the workitem when the case parent is in execution
		/// </summary>
		[Column("idParentWorkItem")]
		public abstract int? ParentWorkItem { get; set; }

		/// <summary>
		/// Case extended estimated solution date. It's calculated on every workitem in for those extended estimated solution date > estimated solution date.
		/// </summary>
		[Column("casExtEstimatedSolutionDate")]
		public abstract DateTime? CaseExtEstimatedSolutionDate { get; set; }

		/// <summary>
		/// Case path (client's code for business division), it will be stored in processes with subprocess or in main process.
		/// </summary>
		[Column("idCasePath")]
		[ReferenceRelationUsed(true)]
		public abstract CasePath CasePath { get; set; }

		/// <summary>
		/// Ancestor path
		/// </summary>
		[Column("ancestorPath")]
		public abstract string AncestorPath { get; set; }

		/// <summary>
		/// CaseClosed
		/// </summary>
		[Column("CaseClosed")]
		public abstract int? CaseClosed { get; set; }

		/// <summary>
		/// Amount
		/// </summary>
		[Column("amount", CanBeNull = false)]
		public abstract decimal Amount { get; set; }

		/// <summary>
		/// Last Organization used
		/// </summary>
		[Column("idOrg")]
		[ReferenceRelationUsed(true)]
		public abstract Organization Organization { get; set; }

		/// <summary>
		/// Duration
		/// </summary>
		[Column("duration")]
		public abstract int? Duration { get; set; }
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.PrireNorObjects.Processes.Constant;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a WorkItem.
	/// </summary>
	[Table("WorkItem", TableContentType.Data)]
	public abstract class WorkItem
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idWorkItem", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Case which the work item belongs to.
		/// </summary>
		[Column("idCase", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract WorkflowCase Case { get; set; }

		/// <summary>
		/// Task of the workitem
		/// </summary>
		[Column("idTask", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract Task Task { get; set; }

		/// <summary>
		/// State of the workitem
		/// </summary>
		[Column("idWorkItemState", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract WorkItemState WorkItemState { get; set; }

		/// <summary>
		/// Initial time when the task was created.
		/// </summary>
		[Column("wiEntryDate", CanBeNull = false)]
		public abstract DateTime EntryDate { get; set; }

		/// <summary>
		/// This is the task duration (calculated from calendar, customized for the case).
		/// </summary>
		[Column("wiDuration", CanBeNull = false)]
		public abstract int Duration { get; set; }

		/// <summary>
		/// Work item estimated solution date (also called target date: is the entry date plus the specified duration of the task).
		/// </summary>
		[Column("wiEstimatedSolutionDate")]
		public abstract DateTime? EstimatedSolutionDate { get; set; }

		/// <summary>
		/// Id of the workitem when the task work item parent is in execution (that means a multiinstance task, a call activity or subprocess task).
		/// </summary>
		[Column("idParentWorkItem")]
		public abstract int? ParentWorkItem { get; set; }

		/// <summary>
		/// Multiinstance control for subprocess. It has the number of completed (approval options required).
		/// </summary>
		[Column("wiSubProcMICurrCount")]
		public abstract int? SubProcessMICurrentCount { get; set; }

		/// <summary>
		/// Use to use subproc multinstance - number of completed cases to resume the main process.
		/// </summary>
		[Column("wiSubProcMICountToWaitFor")]
		public abstract int? SubProcMICountToWaitFor { get; set; }

		/// <summary>
		/// Indicate if a wi has been deferred by another task workitem.
		/// </summary>
		[Column("idDeferredByWorkItem")]
		public abstract int? DeferredByWorkItem { get; set; }

		/// <summary>
		/// Update time.
		/// </summary>
		[Column("wiExtDuration", CanBeNull = false)]
		public abstract int ExtDuration { get; set; }

		/// <summary>
		/// Estimated solution date updated.
		/// </summary>
		[Column("wiExtEstimatedSolutionDate")]
		public abstract DateTime? ExtEstimatedSolutionDate { get; set; }

		/// <summary>
		/// Closed
		/// </summary>
		[Column("wiClosed")]
		public abstract int? Closed { get; set; }

		/// <summary>
		/// Real solution date.
		/// </summary>
		[Column("wiSolutionDate")]
		public abstract DateTime? SolutionDate { get; set; }

		/// <summary>
		/// Work item scope
		/// </summary>
		[Column("idWorkItemScope")]
		public abstract int? WorkItemScope { get; set; }

		/// <summary>
		/// this indicates a multiinstanced wi is finished, no matter how many iterations are left.
		/// </summary>
		[Column("wiMultiInstanceEnded")]
		public abstract bool? wiMultiInstanceEnded { get; set; }

		/// <summary>
		/// this indicates the workitem id for a multiinstance activiy under which this multiinstanced wi was created.
		/// </summary>
		[Column("wiParentMIId")]
		public abstract int? wiParentMIId { get; set; }

		/// <summary>
		/// Relation between Correlation -> RelationSubscription
		/// </summary>
		/// <value>The list of the CorrelationSubscriptions from the work item.</value>
		[CompositionMultipleRelationParts(true, "idWorkItem")]
		public abstract List<CorrelationRelationSubscription> CorrelationRelationSubscriptionList { get; set; }
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.PrireNorObjects.Rules;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.Interfaces;

	/// <summary>
	/// Class representing a WorkItemStack.
	/// </summary>
	[Table("WorkItemStack", TableContentType.Data)]
	public abstract class WorkItemStack
	{
		/// <summary>
		/// Gets or sets a the Id of the entity.
		/// </summary>
		[Column("idWIStack", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idWIStack { get; set; }

		/// <summary>
		/// Case Id.
		/// </summary>
		[Column("idCase", CanBeNull = false)]
		public abstract int idCase { get; set; }

		/// <summary>
		/// WorkItemId.
		/// </summary>
		[Column("idWorkItem", CanBeNull = false)]
		public abstract int idWorkItem { get; set; }

		/// <summary>
		/// Stack log entry date
		/// </summary>
		[Column("wisEntryDate", CanBeNull = false)]
		public abstract DateTime wisEntryDate { get; set; }

		/// <summary>
		/// Stack log counter.
		/// </summary>
		[Column("counter", CanBeNull = false)]
		public abstract int counter { get; set; }
	}
}
