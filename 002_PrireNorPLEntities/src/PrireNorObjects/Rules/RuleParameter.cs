using System;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
	/// <summary>
	///  !Automatically generated code | Changes will be lost
	/// </summary>
	[Table("RuleParam", TableContentType.Metadata)]
	public abstract class RuleParameter
	{
	    /// <summary>
        /// idRuleParam
	    /// </summary>
		[TypeColumn("Id")]
		[Column("idRuleParam",CanBeNull = false)]	
		public abstract int Id{get;set;}
			/// <summary>
		/// idRule
		/// </summary>
		[Column("idRule",CanBeNull = false)]		
		[CompositionMultipleRelationOwner(true)]
		public abstract Rule Rule {get;set;}
		/// <summary>
		/// rpName
		/// </summary>
		[Column("rpName",CanBeNull = false)]	
		[TypeColumn("Name")]	
		public abstract string Name {get;set;}
		/// <summary>
		/// rpDescription
		/// </summary>
		[Column("rpDescription")]		
		public abstract string Description {get;set;}
		/// <summary>
		/// idParamType
		/// </summary>
		[Column("idParamType",CanBeNull = false)]		
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Constant.RuleDataType ParameterType {get;set;}
			
		/// <summary>
		/// guidRuleParam
		/// </summary>
		[Column("guidRuleParam",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid {get;set;}
		/// <summary>
		/// dplyRuleParam
		/// </summary>
		[Column("dplyRuleParam",CanBeNull = false)]
		public abstract int DeploymentState{get;set;}
		/// <summary>
		/// rpOrdinal
		/// </summary>
		[Column("rpOrdinal",CanBeNull = false)]
		public abstract int Ordinal{get;set;}
		}
}
