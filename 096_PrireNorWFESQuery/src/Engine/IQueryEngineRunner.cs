/*
 * Runs an entity query for a credential and returns its QueryResult.
 */
using PrireNor.Defs;
using PrireNor.WFES.Query.Facade.Services;

namespace PrireNor.WFES.Query.Engine
{
	internal interface IQueryEngineRunner
	{
        QueryResult Query(EntityQueryParameters queryParameters, ICredential credential);
	}
}
