/*
 * Holds the search parameters gathered while SQL is built; AddNewParameter adds one and returns a
 * string.
 */
using Prirenor.DA.Defs;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
	internal interface IParameterManager
	{
        List<SearchQueryParam> Parameters { get; }
        string AddNewParameter(SearchQueryParam newParam);
	}
}
