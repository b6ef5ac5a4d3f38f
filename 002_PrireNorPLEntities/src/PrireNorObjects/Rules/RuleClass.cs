using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Constant;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
	/// <summary>
	///  !Automatically generated code | Changes will be lost
	/// </summary>
	[Table("RuleClass", TableContentType.Metadata)]
	public abstract class RuleClass
	{
	    /// <summary>
		/// idRuleClass
	    /// </summary>
		[Column("idRuleClass",CanBeNull = false)]		
		[TypeColumn("Id")]
		public abstract int Id{get;set;}
		/// <summary>
		/// ruleClsName
		/// </summary>
		[Column("ruleClsName",CanBeNull = false)]		
		[TypeColumn("Name")]
		public abstract string Name {get;set;}
		/// <summary>
		/// guidRuleClass
		/// </summary>
		[TypeColumn("Guid")]
		[Column("guidRuleClass",CanBeNull = false)]
		public abstract Guid Guid {get;set;}
		/// <summary>
		/// dplyRuleClass
		/// </summary>
		[Column("dplyRuleClass",CanBeNull = false)]
		public abstract int DeploymentState{get;set;}
		}
}
