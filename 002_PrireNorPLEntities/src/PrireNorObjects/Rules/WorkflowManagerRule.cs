using System;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
	/// <summary>
	///  !Automatically generated code | Changes will be lost
	/// </summary>
	[Table("WfManagerRule", TableContentType.Metadata)]
	public abstract class WorkflowManagerRule
	{
	    /// <summary>
        /// idCaseManRule
	    /// </summary>
		[TypeColumn("Id")]
		[Column("idCaseManRule",CanBeNull = false)]	
		public abstract int idCaseManRule{get;set;}
			/// <summary>
		/// idWorkflow
		/// </summary>
		[Column("idWorkflow")]		
		[CompositionMultipleRelationOwner(true)]
		public abstract Workflow idWorkflow {get;set;}
		/// <summary>
		/// idRule
		/// </summary>
		[Column("idRule")]		
		[ReferenceRelationUsed(true)]
		public abstract Rule idRule {get;set;}
		/// <summary>
		/// guidWfManagerRule
		/// </summary>
		[Column("guidWfManagerRule",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidWfManagerRule {get;set;}
		/// <summary>
		/// dplyWfManagerRule
		/// </summary>
		[Column("dplyWfManagerRule",CanBeNull = false)]
		public abstract int dplyWfManagerRule{get;set;}
	}
}
