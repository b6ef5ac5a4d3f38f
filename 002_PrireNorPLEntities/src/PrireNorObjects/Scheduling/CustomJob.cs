using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling
{
	/// <summary>
	///  !Automatically generated code | Changes will be lost
	/// </summary>
	[Table("CustomJob", TableContentType.Metadata)]
	public abstract class CustomJob
	{
	    /// <summary>
        /// idJob
	    /// </summary>
		[Column("idJob",CanBeNull = false)]		
		[TypeColumn("Id")]
		public abstract int idJob{get;set;}
		/// <summary>
		/// jobName
		/// </summary>
		[TypeColumn("Name")]
		[Column("jobName",CanBeNull = false)]
		public abstract string jobName {get;set;}
		/// <summary>
		/// jobDescription
		/// </summary>
		[Column("jobDescription")]		
		public abstract string jobDescription {get;set;}
		/// <summary>
		/// jobType
		/// </summary>
		[Column("jobType",CanBeNull = false)]		
		[ReferenceRelationUsed(true)]
		public abstract JobType jobType {get;set;}
		/// <summary>
		/// jobCreationDate
		/// </summary>
		[Column("jobCreationDate",CanBeNull = false)]
		public abstract DateTime jobCreationDate {get;set;}
		/// <summary>
		/// jobEnabled
		/// </summary>
		[Column("jobEnabled",CanBeNull = false)]
		public abstract bool jobEnabled {get;set;}
		/// <summary>
		/// idSuccessRule
		/// </summary>
		[Column("idSuccessRule")]		
		[ReferenceRelationUsed(true)]
		public abstract Rule idSuccessRule {get;set;}
		/// <summary>
		/// idFailureRule
		/// </summary>
		[Column("idFailureRule")]		
		[ReferenceRelationUsed(true)]
		public abstract Rule idFailureRule {get;set;}
		/// <summary>
		/// guidJob
		/// </summary>
		[Column("guidJob",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidJob {get;set;}
		/// <summary>
		/// dplyJob
		/// </summary>
		[Column("dplyJob",CanBeNull = false)]
		public abstract int dplyJob{get;set;}
		/// <summary>
		/// CustomJobSchedule List
		/// </summary>
		[CompositionMultipleRelationParts(true,"idJob")]		
		public abstract List<CustomJobSchedule> CustomJobScheduleList {get;set;}
			/// <summary>
		/// CustomJobStep List
		/// </summary>
		[CompositionMultipleRelationParts(true,"idJob")]		
		public abstract List<CustomJobStep> CustomJobStepList {get;set;}
		
		
		}
}
