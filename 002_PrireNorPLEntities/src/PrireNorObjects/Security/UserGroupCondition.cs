/*
 * Maps one row of the BAUserGroupCondition table as an abstract class whose members are all
 * abstract properties carrying column attributes, so every value comes from whatever concrete
 * subclass supplies them. Each condition belongs to a UserGroupFilter through idBAUserGroupFilter,
 * the reference matched by the filter's UserGroupConditionList. It also points to a user property,
 * two rules and a user group.
 */
using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects;
//AddedUsingFlag=
// defining the namespace.
namespace PrireNor.PL.Entities.PrireNorObjects.Security
{
	[Table( "BAUserGroupCondition", TableContentType.Undefined)]
	public abstract class UserGroupCondition
	{
        //AddedConstructorCodeFlag=
        
		[Column( "idBAUserGroupCondition",CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idBAUserGroupCondition {get; set;}
		[Column("idUserProperty")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Organizations.UserProperty idUserProperty {get; set;}
		[Column("idRule")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule idRule {get; set;}
		/// <summary>
		/// Declared get-only, unlike the other mapped properties here, so callers cannot assign
		/// this wrapper directly.
		/// </summary>
		[Column("idUserPropKeyValue")]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.CBAUserGroupConditionDepIdUserPropertyVOWrapper idUserPropKeyValue {get;}
		[Column("ugConditionExpression")]
		public abstract string ugConditionExpression {get; set;}
		[Column("ugConditionIdRuleValue")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule ugConditionIdRuleValue {get; set;}
		/// <summary>
		/// This column name is the key string given by the parts attribute on
		/// UserGroupFilter.UserGroupConditionList, and that is what links the two sides.
		/// </summary>
		[Column("idBAUserGroupFilter")]
		[CompositionMultipleRelationOwner(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Security.UserGroupFilter idBAUserGroupFilter {get; set;}
		[Column("idBAUserGroup")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Security.UserGroup idBAUserGroup {get; set;}
		[Column("guidBAUserGroupCondition",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidBAUserGroupCondition {get; set;}
		[Column("dplyBAUserGroupCondition",CanBeNull = false)]
		public abstract int dplyBAUserGroupCondition {get; set;}
		[Column("ugConditionEnabled", CanBeNull = false)]
		public abstract bool Enabled { get; set;}
        //AddedCodeFlag=
	}
}
