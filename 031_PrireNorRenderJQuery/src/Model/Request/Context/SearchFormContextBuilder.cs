using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Reads the same keys and fails in the same ways as SearchFormRequestInfoBuilder, but stores
    /// the result on the context.
    /// </summary>
    class SearchFormContextBuilder : AbstractContextBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchFormContextBuilder"/> class.
        /// </summary>
        /// <param name="contextValues">The context values.</param>
        /// <param name="scopeContext">The scope context.</param>
        public SearchFormContextBuilder(Dictionary<string, object> contextValues, ScopeContext.ScopeContext scopeContext) :
            base(contextValues)
        {
            this.RequestContext = new SearchFormRequestContext(contextValues, scopeContext);
        }

        /// <summary>
        /// Builds this instance.
        /// </summary>
        public override void Build()
        {
            // Reads from the context's own ContextValues, which is an empty dictionary when null
            // values were passed.
            SearchFormRequestContext context = (SearchFormRequestContext)RequestContext;

            // callerControl reference
            BasicControl renderControl = (BasicControl)context.ContextValues["h_renderControl"];

            // Gets the guidSearchForm parameter
            string searchFormParam = (string)context.ContextValues["searchForm"];
            // Checks only a null value; an absent key throws before this point.
            if (searchFormParam == null)
            {
                throw new Exception("The p_searchForm parameter was not specified.");
            }

            // The search form must belong to the calling control; otherwise the exception below is
            // thrown.
            SearchForm searchForm = SearchFormFinder.FindSearchForm(renderControl, searchFormParam);
            if (searchForm == null)
            {
                throw new Exception(string.Format("The searchForm: {0} was not found", searchFormParam));
            }

            // Sets the right searchform desired from this control info
            context.SearchForm = searchForm;

            // SearchFormGuid
            context.IdSearchForm = searchForm.GuidSearchForm;
        }
    }
}
