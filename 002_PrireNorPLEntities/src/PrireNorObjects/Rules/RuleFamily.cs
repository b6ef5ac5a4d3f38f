using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Constant;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
	/// <summary>
	///  !Automatically generated code | Changes will be lost
	/// </summary>
	[Table("RuleFamily", TableContentType.Metadata)]
	public abstract class RuleFamily
	{
	    /// <summary>
        /// idRuleFamily
	    /// </summary>
		[Column("idRuleFamily",CanBeNull = false)]		
		[TypeColumn("Id")]
		public abstract int Id{get;set;}
		/// <summary>
		/// ruleFamName
		/// </summary>
		[TypeColumn("Name")]
		[Column("ruleFamName",CanBeNull = false)]
		public abstract string Name {get;set;}
		/// <summary>
		/// guidRuleFamily
		/// </summary>
		[TypeColumn("Guid")]
		[Column("guidRuleFamily",CanBeNull = false)]
		public abstract Guid Guid {get;set;}
		/// <summary>
		/// dplyRuleFamily
		/// </summary>
		[Column("dplyRuleFamily",CanBeNull = false)]
		public abstract int DeploymentState{get;set;}
		}
}
