using System.Collections.Generic;
using System.Collections.Specialized;
using PrireNor.Defs.QueryEngine;

namespace PrireNor.WFES.Query.Facade
{
    /// <summary>
    /// Query definition built from ready-made parameters: the given collection is handed back as is
    /// and the assembler is not used.
    /// </summary>
    public class BasicQueryDefinition : IQueryDefinition
    {
        private readonly NameValueCollection _keyValue;
        private readonly QueryConfiguration _configuration = new QueryConfiguration();
        private List<QuerySortInfo> _sortInfo = new List<QuerySortInfo>();

        /// <summary>
        /// Gets or sets the sort information.
        /// </summary>
        public List<QuerySortInfo> SortInfo
        {
            get { return _sortInfo; }
            set { _sortInfo = value; }
        }

        public BasicQueryDefinition(NameValueCollection keyValue)
	    {
		    this._keyValue = keyValue;
	    }

        public NameValueCollection ResolveParameters(IParametersAssembler assembler)
        {
            // Returns the collection given to the constructor itself, so later changes by the
            // caller show up here.
            return _keyValue;
        }

        /// <summary>
        /// Configuration Container
        /// </summary>
        public QueryConfiguration Configuration
        {
            get { return _configuration; }
        }

        /// <summary>
        /// Adds the sort by column.
        /// </summary>
        /// <param name="xpath">Xpath</param>
        /// <param name="asc">is ascending order?</param>
        public void AddSortByColumn(string xpath, bool asc)
        {
            // Sort entries apply in the order added; the same xpath can be added more than once.
            var sortInfo = new QuerySortInfo { Xpath = xpath, IsSortAscending = asc };
            _sortInfo.Add(sortInfo);
        }

        /// <summary>
        /// Adds the sort by column.
        /// </summary>
        /// <param name="param">Query Engine Parameter</param>
        /// <param name="asc">if set to <c>true</c> [asc].</param>
        public void AddSortByColumn(EQueryEngineInternalParam param, bool asc)
        {
            AddSortByColumn(QueryEngineInternalXPathManager.AsXPath(param), asc);
        }
    }
}
