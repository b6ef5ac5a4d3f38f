/*
 * Turns an expression tree into filter text, registering values in the parameter manager;
 * excludeDiacritics defaults to false.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.Engine
{
	internal interface ISearchCriteriaQueryBuilder
	{
        SearchCriteriaResult BuildExpression(IDatabaseConstants dbProperties, IParameterManager paramManager, IExpression rootExpression, bool excludeDiacritics = false);
    }
}
