using System;

namespace PrireNor.WFES.Query.Engine
{
	internal enum EItemType
	{
		PrimaryKey,
		Attribute,
		Relation,
		Fact1xN,
		FactNxM,
        Guid,
        FinalEnt,
        SHDisabled,
        CreatedTime,
        ModifiedTime,
        None,
		// Names the callers of another version use.
		Entity,
		ManyToOneRelation,
		OneToManyRelation
	}
}
