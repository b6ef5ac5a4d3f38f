namespace PrireNor.WFES.Query.Engine
{
    using System.Collections.Generic;

    /// <summary>
    /// Contains query building information identified by parser such as filters and required parameters
    /// </summary>
    internal class QueryFilterReturn
    {
        /// <summary>
        /// Where conditions built in this parser
        /// </summary>
        public string Filter;

        /// <summary>
        /// List of search query parameters
        /// </summary>
        public List<SearchQueryParam> Parameters;
    }
}
