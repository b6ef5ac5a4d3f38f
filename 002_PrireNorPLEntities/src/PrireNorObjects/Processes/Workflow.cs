using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Environments.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Metadata.Dependencies;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.Entities.PrireNorObjects.Templates;
using PrireNor.PL.Entities.PrireNorObjects.Testing;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// Represents the Workflow entity
	/// <para>Only to be used as a base class for inheritance purpose.</para> 
	/// </summary>
	[Table("Workflow", TableContentType.Metadata)]
	public abstract class Workflow  
	{		
		#region Own attributes

		/// <summary>
		/// Gets or sets the Id for this instance.
		/// </summary>       
		[TypeColumn("Id")]
		[Column("idWorkflow", CanBeNull=false)]
		public abstract int Id {get; set;}
		
		/// <summary>
		/// Gets or sets the Active for this instance.
		/// </summary>
		[Column("wfActive", CanBeNull=false)]
		public abstract bool Active {get; set;}

		/// <summary>
		/// Gets or sets the Version for this instance.
		/// </summary>
		[Column("wfVersion", CanBeNull=false)]
		public abstract string Version {get; set;}

		/// <summary>
		/// Gets or sets the Document for this instance.
		/// </summary>
		[Column("wfDocument")]
		public abstract Byte[] Document {get; set;}

		/// <summary>
		/// Gets or sets the CreationDate for this instance.
		/// </summary>
		[Column("wfCreationDate", CanBeNull=false)]
		public abstract DateTime CreationDate {get; set;}

		/// <summary>
		/// Gets or sets the EstimatedDuration for this instance.
		/// </summary>
		[Column("wfEstimatedDuration")]
		public abstract Nullable<int> EstimatedDuration {get; set;}

		/// <summary>
		/// Gets or sets the WorkflowClass for this instance.
		/// </summary>
		[ReferenceRelationUsed(true)]
		[Column("idWFClass", CanBeNull=false)]
		public abstract WorkflowClass WorkflowClass {get; set;}

		/// <summary>
		/// Gets or sets the Guid for this instance.
		/// </summary>
		[Column("guidWorkflow", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid {get; set;}

		/// <summary>
		/// Gets or sets the LowTolerance for this instance.
		/// </summary>
		[Column("wfLowTolerance")]
		public abstract Nullable<int> LowTolerance {get; set;}

		/// <summary>
		/// Gets or sets the HighTolerance for this instance.
		/// </summary>
		[Column("wfHighTolerance")]
		public abstract Nullable<int> HighTolerance {get; set;}

		/// <summary>
		/// Gets or sets the ExtendedEstimatedDuration for this instance.
		/// </summary>
		[Column("wfExtEstimatedDuration", CanBeNull=false)]
		public abstract int ExtendedEstimatedDuration {get; set;}

		/// <summary>
		/// Gets or sets the Environment for this instance.
		/// </summary>
		[Column("wfEnvironment")]
		[ReferenceRelationUsed(true)]
		public abstract EnvironmentType Environment {get; set;}

		/// <summary>
		/// Gets or sets the ScopeDefinition for this instance.
		/// </summary>
		[CompositionSingleRelationPart(true)]
		[Column("idScopeDef")]
		public abstract ScopeDefinition ScopeDefinition {get; set;}

		/// <summary>
		/// Gets or sets the SupportsScopes for this instance.
		/// </summary>
		[Column("wfSupportsScopes", CanBeNull=false)]
		public abstract bool SupportsScopes {get; set;}

		/// <summary>
		/// Gets or sets the DeploymentState for this instance.
		/// </summary>
		[Column("dplyWorkflow", CanBeNull=false)]
		public abstract int DeploymentState {get; set;}

		/// <summary>
		/// Gets or sets the Image for this instance.
		/// </summary>
		[Column("wfImage")]
		public abstract Byte[] Image {get; set;}

		/// <summary>
		/// Gets or sets the Pool for this instance.
		/// </summary>
		[Column("idPool")]
		[ReferenceRelationUsed(true)]
		public abstract Pool Pool {get; set;}

		/// <summary>
		/// Gets or sets the Xpdl for this instance.
		/// </summary>
		[Column("wfXPDL")]
		public abstract byte[] Xpdl {get; set;}

		/// <summary>
		/// Gets or sets the ModelerCreationVersion for this instance.
		/// </summary>
		[Column("wfModelerCreationVersion")]
		public abstract string ModelerCreationVersion { get; set; }

		/// <summary>
		/// Gets or sets the ModelerVersion for this instance.
		/// </summary>
		[Column("wfModelerVersion")]
		public abstract string ModelerVersion { get; set; }

		/// <summary>
		/// Gets or sets the DocumentationSettings for this instance.
		/// </summary>
		[Column("wfDocumentationSettings")]
		public abstract byte[] DocumentationSettings { get; set; }

		/// <summary>
		/// Gets or sets the FormsVersion for this instance.
		/// </summary>
		[Column("formsVersion")]
		public abstract int FormsVersion { get; set; }

		/// <summary>
		/// Gets or sets the IdGlobalForm for this instance.
		/// </summary>
		[Column("idGlobalForm")]
		public abstract Guid IdGlobalForm { get; set; }

		/// <summary>
		/// Gets or sets the IdSummaryForm for this instance.
		/// </summary>
		[Column("idSummaryForm")]
		public abstract Guid IdSummaryForm { get; set; }

		#endregion

		#region Related objects

		/// <summary>
		/// Gets or sets the ExtendedAttributeValueList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<ExtendedAttributeValue> ExtendedAttributeValueList {get; set;}

		/// <summary>
		/// Gets or sets the PresentationActionList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<PresentationAction> PresentationActionList {get; set;}

		/// <summary>
		/// Gets or sets the TestCaseList for this instance.
		/// </summary>
        [CompositionMultipleRelationParts(true, "tstIdWorkFlow")]
		public abstract List<TestCase> TestCaseList {get; set;}

		/// <summary>
		/// Gets or sets the LetterBindingList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<LetterBinding> LetterBindingList {get; set;}

		/// <summary>
		/// Gets or sets the RuleList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<Rule> RuleList {get; set;}

		/// <summary>
		/// Gets or sets the CasePathList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<CasePath> CasePathList {get; set;}

		/// <summary>
		/// Gets or sets the ExceptionTransitionList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<ExceptionTransition> ExceptionTransitionList {get; set;}

		/// <summary>
		/// Gets or sets the LanePositionList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<LanePosition> LanePositionList {get; set;}

		/// <summary>
		/// Gets or sets the MessageTemplateBindingList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<MessageTemplateBinding> MessageTemplateBindingList {get; set;}

		/// <summary>
		/// Gets or sets the MilestoneList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<Milestone> MilestoneList {get; set;}

		/// <summary>
		/// Gets or sets the TaskList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<Task> TaskList {get; set;}

		/// <summary>
		/// Gets or sets the TransitionList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<Transition> TransitionList {get; set;}

		/// <summary>
		/// Gets or sets the WorkflowManagerRuleList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<WorkflowManagerRule> WorkflowManagerRuleList {get; set;}




		/// <summary>
		/// Gets or sets the WorkFlowDefinitionList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<WorkFlowDefinition> WorkFlowDefinitionList { get; set; }


		/// <summary>
		/// Gets or sets the WorkflowDependencyList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWorkflow")]
		public abstract List<WorkflowDependency> WorkflowDependencyList { get; set; }

		#endregion
	}
}
