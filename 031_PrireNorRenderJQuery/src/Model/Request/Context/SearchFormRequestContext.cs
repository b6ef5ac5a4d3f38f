using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;

namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Context for handle searchForm call requests
    /// </summary>
    [Serializable]
    public class SearchFormRequestContext : RequestContext
    {
        /// <summary>
        /// Filled by SearchFormContextBuilder from the found form's GuidSearchForm.
        /// </summary>
        private string _idSearchForm;
        /// <summary>
        /// Set only after the lookup succeeds.
        /// </summary>
        private SearchForm _searchForm;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchFormRequestContext"/> class.
        /// </summary>
        /// <param name="contextValues">The context values.</param>
        /// <param name="scopeContext">The scope context.</param>
        public SearchFormRequestContext(Dictionary<string, object> contextValues, ScopeContext.ScopeContext scopeContext) :
            base(contextValues, scopeContext) { }

        /// <summary>
        /// Gets or sets the search form data object
        /// </summary>
        public string IdSearchForm
        {
            get { return _idSearchForm; }
            set { _idSearchForm = value; }
        }

        /// <summary>
        /// Gets or sets the searchform data object
        /// </summary>
        public SearchForm SearchForm
        {
            get { return _searchForm; }
            set { _searchForm = value; }
        }
    }
}
