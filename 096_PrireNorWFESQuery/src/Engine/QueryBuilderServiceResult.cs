/*
 * Holds the built SQL text together with the parameters it references.
 */
namespace PrireNor.WFES.Query.Engine
{
    using System.Collections.Generic;

    internal class QueryBuilderServiceResult
    {
        public string Query;

        public List<SearchQueryParam> Parameters;
    }
}
