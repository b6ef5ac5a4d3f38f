using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using PrireNor.Defs.QueryEngine;

namespace PrireNor.WFES.Query.Facade
{
    /// <summary>
    /// Collects search criteria, output columns and sort order in call order; ResolveParameters
    /// hands the whole definition to the assembler.
    /// </summary>
    public abstract class QueryDefinition : IQueryDefinition
    {
        #region Property

        private readonly List<string> _outXpaths = new List<string>();
        private readonly List<QueryParameter> _parameters = new List<QueryParameter>();
        private List<QuerySortInfo> _sortInfo = new List<QuerySortInfo>();
        /// <summary>
        /// Defaults to page 1 with page size and max rows 0, no events as tasks and no favorites
        /// filter.
        /// </summary>
        private readonly QueryConfiguration _configuration = new QueryConfiguration { PageSize = 0, Page = 1, MaxRows = 0, ShowEventsAsTasks = false, OnlyFavorites = false};

        /// <summary>
	    /// Gets or sets Max Rows to return
	    /// </summary>
	    public int? MaxRowsAllowed { get; set; }

	    /// <summary>
		/// Gets or sets the sort information.
		/// </summary>
		public List<QuerySortInfo> SortInfo
		{
			get { return _sortInfo; }
			set { _sortInfo = value; }
		}

		/// <summary>
		/// Gets all Parameters
		/// </summary>
		/// <returns>Parameters</returns>
		public List<QueryParameter> Parameters
		{
			get { return _parameters; }
		}

		/// <summary>
		/// Gets the Outputs Xpath
		/// </summary>
		public List<string> OutputXPaths
		{
			get { return _outXpaths; }
		}

		/// <summary>
		/// Configuration Container
		/// </summary>
		public QueryConfiguration Configuration
		{
			get { return _configuration; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Adds Approx query criteria
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="value">The value to be compared.</param>
		/// <param name="fullLike">if set to <c>true</c> [full like].</param>
		public void AddApproxSearchParameter(string xpath, object value, bool fullLike)
		{
			// Get instance of query engine used
			SimpleQueryParam criteria = fullLike ? new FullLikeQueryParam() : (SimpleQueryParam) new ApproxQueryParam();

			// Assign values to Criteria
			criteria.XPath = xpath;
			criteria.Value = value;

			// Add Criteria object to parameter collection
			_parameters.Add(criteria);
		}

		/// <summary>
		/// Adds exact query criteria
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="value">The value to be compared.</param>
		public void AddExactSearchParameter(string xpath, object value)
		{
			// Get instance of query engine used
			var criteria = new ExactQueryParam();

			// Assign values to Criteria
			criteria.XPath = xpath;
			criteria.Value = value;

			// Add Criteria object to parameter collection
			_parameters.Add(criteria);
		}

		/// <summary>
		/// Adds wildcard query criteria: the value is the pattern itself (017's live-process default
		/// values pass "%text%").
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="value">The pattern to be compared.</param>
		public void AddWildcardSearchParameter(string xpath, object value)
		{
			var criteria = new WildcardQueryParam();

			criteria.XPath = xpath;
			criteria.Value = value;

			_parameters.Add(criteria);
		}

		/// <summary>
		/// Adds not exact query criteria
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="value">The value to be compared.</param>
		public void AddNotExactSearchParameter(string xpath, object value)
		{
			var criteria = new NotExactQueryParam();

			criteria.XPath = xpath;
			criteria.Value = value;

			_parameters.Add(criteria);
		}

		/// <summary>
		/// Adds not exact or null query criteria
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="value">The value to be compared.</param>
		public void AddNotExactOrNullSearchParameter(string xpath, object value)
		{
			var criteria = new NotExactOrNullQueryParam();

			criteria.XPath = xpath;
			criteria.Value = value;

			_parameters.Add(criteria);
		}

		/// <summary>
		/// Adds is null query criteria
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="value">The value to be compared.</param>
		public void AddIsNullSearchParameter(string xpath, object value)
		{
			// Get instance of query engine used
			var criteria = new IsNullQueryParam();

			// Assign values to Criteria
			criteria.XPath = xpath;
			criteria.Value = value;

			// Add Criteria object to parameter collection
			_parameters.Add(criteria);
		}

		/// <summary>
		/// Adds is not null query criteria
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="value">The value to be compared.</param>
		public void AddIsNotNullSearchParameter(string xpath, object value)
		{
			// Get instance of query engine used
			var criteria = new IsNotNullQueryParam();

			// Assign values to Criteria
			criteria.XPath = xpath;
			criteria.Value = value;

			// Add Criteria object to parameter collection
			_parameters.Add(criteria);
		}

		/// <summary>
		/// Adds between search parameter
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="from">Initial value from data range</param>
		/// <param name="to">Ending value from data range</param>
		public void AddBetweenParameter(string xpath, object from, object to)
		{
			InternalAddBetweenParameter(xpath, from, to);
		}

		/// <summary>
		/// Adds between search parameter
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="from">Initial value from data range</param>
		public void AddBetweenParameterFrom(string xpath, object from)
		{
			InternalAddBetweenParameter(xpath, from, null);
		}

		/// <summary>
		/// Adds between search parameter
		/// </summary>
		/// <param name="xpath">The xpath to compare with value</param>
		/// <param name="to">Ending value from data range</param>
		public void AddBetweenParameterTo(string xpath, object to)
		{
			InternalAddBetweenParameter(xpath, null, to);
		}

		/// <summary>
		/// Internals the add between parameter.
		/// </summary>
		/// <param name="xpath">The xpath.</param>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		private void InternalAddBetweenParameter(string xpath, object from, object to)
		{
			// A null bound becomes the null range marker, so a range open on one side is sent with
			// that marker in place of the value.
			if (from == null)
			{
				from = NullRangeSearchParameter.NullValue;
			}

			if (to == null)
			{
				to = NullRangeSearchParameter.NullValue;
			}

			// At least one bound is required; calling with both null throws and adds nothing.
			if (from is NullRangeSearchParameter && to is NullRangeSearchParameter)
			{
				throw new Exception("[QueryEngine] - Between Criteria : Both parameters are null");
			}

			var criteria = new BetweenParameter();

			// Assign values to Criteria
			criteria.XPath = xpath;
			criteria.FromValue = from;
			criteria.ToValue = to;

			// Add Criteria object to parameter collection
			_parameters.Add(criteria);
		}

		/// <summary>
		/// Adds an output column
		/// </summary>
		/// <param name="xpath">The xpath</param>
		public void AddOutputXPaths(string xpath)
		{
			_outXpaths.Add(xpath);
		}

		#region Simple Query Engine parameters support

		/// <summary>
        /// Adds an output column
        /// </summary>
        /// <param name="param">The param.</param>
        public void AddOutputXPaths(EQueryEngineInternalParam param)
        {
            AddOutputXPaths(QueryEngineInternalXPathManager.AsXPath(param));
        }

        /// <summary>
        /// Adds Approx query criteria
        /// </summary>
        /// <param name="param">The xpath param.</param>
        /// <param name="value">The value to be compared.</param>
        /// <param name="fullLike">if set to <c>true</c> [full like].</param>
        public void AddApproxSearchParameter(EQueryEngineInternalParam param, object value, bool fullLike)
        {
            // Get instance of query engine used
            var criteria = fullLike ? new FullLikeQueryParam() : (SimpleQueryParam)new ApproxQueryParam();

            // Assign values to Criteria
            criteria.XPath = QueryEngineInternalXPathManager.AsXPath(param);
            criteria.Value = value;

            // Add Criteria object to parameter collection
            _parameters.Add(criteria);
        }

        /// <summary>
        /// Adds exact query criteria
        /// </summary>
        /// <param name="param">The xpath param.</param>
        /// <param name="value">The value to be compared.</param>
        public void AddExactSearchParameter(EQueryEngineInternalParam param, object value)
        {
            AddExactSearchParameter(QueryEngineInternalXPathManager.AsXPath(param), value);
        }

        /// <summary>
        /// Adds exact query criteria
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="value">The value.</param>
        public void AddExactOrNullSearchParameter(EQueryEngineInternalParam param, object value)
        {
            // The value is prefixed with a null marker, passed through as an exact criterion on
            // that text.
            AddExactSearchParameter(QueryEngineInternalXPathManager.AsXPath(param), string.Format("<NULL>{0}", value));
        }


        /// <summary>
        /// Adds between search parameter
        /// </summary>
        /// <param name="param">The xpath param.</param>
        /// <param name="from">Initial value from data range</param>
        /// <param name="to">Ending value from data range</param>
        public void AddBetweenParameter(EQueryEngineInternalParam param, object from, object to)
        {
            InternalAddBetweenParameter(QueryEngineInternalXPathManager.AsXPath(param), from, to);
        }

        /// <summary>
        /// Adds between search parameter
        /// </summary>
        /// <param name="param">The xpath param.</param>
        /// <param name="from">Initial value from data range</param>
        public void AddBetweenParameterFrom(EQueryEngineInternalParam param, object from)
        {
            InternalAddBetweenParameter(QueryEngineInternalXPathManager.AsXPath(param), from, null);
        }

        /// <summary>
        /// Adds between search parameter
        /// </summary>
        /// <param name="param">The xpath param.</param>
        /// <param name="to">Ending value from data range</param>
        public void AddBetweenParameterTo(EQueryEngineInternalParam param, object to)
        {
            InternalAddBetweenParameter(QueryEngineInternalXPathManager.AsXPath(param), null, to);
        }
		#endregion

        /// <summary>
        /// Adds the sort by column.
        /// </summary>
        /// <param name="xpath">Xpath</param>
        /// <param name="asc">is ascending order?</param>
        public void AddSortByColumn(string xpath, bool asc)
		{
			var sortInfo = new QuerySortInfo
			{
				Xpath = xpath,
				IsSortAscending = asc
			};
			_sortInfo.Add(sortInfo);
		}

        /// <summary>
        /// Adds the sort by column.
        /// </summary>
        /// <param name="param">Query Engine Parameter</param>
        /// <param name="asc">is ascending order?</param>
        public void AddSortByColumn(EQueryEngineInternalParam param, bool asc)
        {
            AddSortByColumn(QueryEngineInternalXPathManager.AsXPath(param), asc);
        }
        #endregion

        /// <summary>
        /// Resolves the parameters through the given assembler.
        /// </summary>
        public NameValueCollection ResolveParameters(IParametersAssembler assembler)
        {
            // Output depends entirely on the assembler; a null assembler throws here.
            return assembler.ProcessQueryDefinition(this);
        }
    }
}
