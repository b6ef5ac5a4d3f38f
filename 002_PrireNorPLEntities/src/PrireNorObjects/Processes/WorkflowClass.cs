using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Analysis;
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// Represents the WorkflowClass entity
	/// <para>Only to be used as a base class for inheritance purpose.</para>  
	/// </summary>
	[Table("WfClass", TableContentType.Metadata)]
	public abstract class WorkflowClass  
	{		
		#region Table atributes
		
		/// <summary>
		/// Gets or sets the Id for this instance.
		/// </summary>
		[TypeColumn("Id")]
		[Column("idWfClass", CanBeNull=false)]
		public abstract int Id {get; set;}

		/// <summary>
		/// Gets or sets the Name for this instance.
		/// </summary>
		[TypeColumn("Name")]
		[Column("wfClsName", CanBeNull=false)]
		public abstract string Name {get; set;}

		/// <summary>
		/// Gets or sets the DisplayName for this instance.
		/// </summary>
		[Column("wfClsDisplayName")]
		public abstract string DisplayName {get; set;}

		/// <summary>
		/// Gets or sets the Description for this instance.
		/// </summary>
		[Column("wfClsDescription")]
		public abstract string Description {get; set;}

		/// <summary>
		/// Gets or sets the HelpText for this instance.
		/// </summary>
		[Column("wfClsHelpText")]
		public abstract string HelpText {get; set;}

		/// <summary>
		/// Gets or sets the DisplayOrder for this instance.
		/// </summary>
		[Column("wfClsDisplayOrder")]
		public abstract Nullable<int> DisplayOrder {get; set;}

		/// <summary>
		/// Gets or sets the CreationDate for this instance.
		/// </summary>
		[Column("wfClsCreationDate", CanBeNull=false)]
		public abstract DateTime CreationDate {get; set;}

		/// <summary>
		/// Gets or sets the Guid for this instance.
		/// </summary>
		[TypeColumn("Guid")]
		[Column("guidWFClass", CanBeNull=false)]
		public abstract Guid Guid {get; set;}

		/// <summary>
		/// Gets or sets the Category for this instance.
		/// </summary>
		[Column("idCategory", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract Category Category {get; set;}

		/// <summary>
		/// Gets or sets the AllocationPrinciple for this instance.
		/// </summary>
		[Column("idAllocPrinciple", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract AllocPrinciple AllocationPrinciple {get; set;}

		/// <summary>
		/// Gets or sets the WorkflowAccessType for this instance.
		/// </summary>
		[Column("idwfAccessType", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract WokflowAccessType WorkflowAccessType {get; set;}

		/// <summary>
		/// Gets or sets the Display for this instance.
		/// </summary>
		[Column("display", CanBeNull=false)]
		public abstract bool Display {get; set;}

		/// <summary>
		/// Gets or sets the CustomizedResult for this instance.
		/// </summary>
		[Column("idCustomizedResult")]
		[CompositionSingleRelationPart(true)]
		public abstract CustomizedResult CustomizedResult {get; set;}

		/// <summary>
		/// Gets or sets the SubProcessCustomizedResult for this instance.
		/// </summary>
		[Column("idSubProcessCustomizedResult")]
		[CompositionSingleRelationPart(true)]
		public abstract CustomizedResult SubProcessCustomizedResult {get; set;}

		/// <summary>
		/// Gets or sets the UseParentRadNumber for this instance.
		/// </summary>
		[Column("wfClsUseParentRadNumber")]
		public abstract Nullable<bool> UseParentRadNumber {get; set;}

		/// <summary>
		/// Gets or sets the DeploymentState for this instance.
		/// </summary>
		[Column("dplyWFClass", CanBeNull=false)]
		public abstract int DeploymentState {get; set;}

		/// <summary>
		/// Gets or sets the HelpUrl for this instance.
		/// </summary>
		[Column("wfClsHelpURL")]
		public abstract string HelpUrl { get; set; }

		#endregion

		#region Related objects
		
		/// <summary>
		/// Gets or sets the CaseNoteList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWfClass")]
		public abstract List<CaseNote> CaseNoteList {get; set;}

		/// <summary>
		/// Gets or sets the WorkflowClassEntityList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWfClass")]
		public abstract List<WorkflowClassEntity> WorkflowClassEntityList {get; set;}

		/// <summary>
		/// Gets or sets the WfClassQueryFormList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWfClass")]
		public abstract List<WfClassQueryForm> WfClassQueryFormList {get; set;}

		/// <summary>
		/// Gets or sets the DimensionList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWfClass")]
		public abstract List<Dimension> DimensionList {get; set;}

		/// <summary>
		/// Gets or sets the WorkflowClassAccessList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idwfClass")]
		public abstract List<WorkflowClassAccess> WorkflowClassAccessList {get; set;}

		/// <summary>
		/// Gets or sets the WorkflowConfigurationList for this instance.
		/// </summary>
		[CompositionMultipleRelationParts(true, "idWfClass")]
		public abstract List<WorkflowConfiguration> WorkflowConfigurationList {get; set;}

		#endregion
	}
}
