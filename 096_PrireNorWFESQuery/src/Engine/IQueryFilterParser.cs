/*
 * Parses a where-filter string against an entity resolver and root metadata into a
 * QueryFilterReturn.
 */
using PrireNor.Defs;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryFilterParser
	{
		QueryFilterReturn ParseFilter(IEntityResolver entityResolver, string sWhereFilter, QueryMetadata rootMetadata, int paramIndex=0); 
	}
}
