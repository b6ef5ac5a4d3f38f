/*
 * Result of building a search criteria expression: its filter text.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.Engine
{
	internal struct SearchCriteriaResult
	{
        public string Filter;
	}
}
