/*
 * Maps a BAUserGroupFilter row, an abstract entity that belongs to a UserGroup through
 * idBAUserGroup and in turn owns a list of UserGroupCondition rows. The group reference, the
 * include flag, the Guid and the dply column are all declared with CanBeNull = false, so a filter
 * row always carries them.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects;
//AddedUsingFlag=
// defining the namespace.
namespace PrireNor.PL.Entities.PrireNorObjects.Security
{
	[Table( "BAUserGroupFilter", TableContentType.Undefined)]
	public abstract class UserGroupFilter
	{
        //AddedConstructorCodeFlag=
        
		[TypeColumn("Id")]
		[Column( "idBAUserGroupFilter",CanBeNull = false)]
		public abstract int idBAUserGroupFilter {get; set;}
		[Column("idBAUserGroup",CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Security.UserGroup idBAUserGroup {get; set;}
		[Column("userGroupFilterInclude",CanBeNull = false)]
		public abstract bool userGroupFilterInclude {get; set;}
		[Column("guidBAUserGroupFilter",CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidBAUserGroupFilter {get; set;}
		[Column("dplyBAUserGroupFilter",CanBeNull = false)]
		public abstract int dplyBAUserGroupFilter {get; set;}
        /// <summary>
        /// The string argument matches the idBAUserGroupFilter column on UserGroupCondition, which
        /// pairs this list with that condition's reference back to its filter.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idBAUserGroupFilter")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Security.UserGroupCondition> UserGroupConditionList { get; set;}
        //AddedCodeFlag=
	}
}
