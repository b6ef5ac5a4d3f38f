/*
 * Builds a search expression for one query parameter and its filter, using the entity resolver,
 * culture and credential.
 */
using PrireNor.Defs;
using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query.Facade.Services;

namespace PrireNor.WFES.Query.Engine
{
	internal interface IQueryParameterParser
	{
        IExpression BuildSearchCriteria(IEntityResolver entityResolver, QueryMDParameter curParam, QueryParameter filter, CultureInformation culture, ICredential credential);
	}
}
