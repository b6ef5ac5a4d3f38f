/*
 * Builds a search expression from one query parameter and its metadata.
 */
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query.Engine
{
	internal interface ISearchCriteriaParser
	{
        IExpression BuildSearchCriteria(QueryMDParameter parameter, CQueryParam oParam);
    }
}
