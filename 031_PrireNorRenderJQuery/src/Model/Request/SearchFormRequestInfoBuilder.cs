using System;
using System.Linq;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// The builder has three outcomes: a filled SearchFormRequestInfo, or one of two exceptions,
    /// for a missing parameter or a search form that cannot be found.
    /// </summary>
    class SearchFormRequestInfoBuilder : RequestInfoBuilder
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchFormRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="action">The action.</param>
        public SearchFormRequestInfoBuilder(ContextType type, Actions action) :
            base(type, action)
        {}

        /// <summary>
        /// Creates the request info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        protected override void CreateRequestInfo(Authentication.CCredential credential)
        {
            this.RequestInfo = new SearchFormRequestInfo(credential);
        }

        /// <summary>
        /// Builds the request information.
        /// </summary>
        protected override void BuildRequestInfo()
        {
            SearchFormRequestInfo sCtx = (SearchFormRequestInfo)this.RequestInfo;
          
            // callerControl reference
            sCtx.Control = (Controls.BasicControl)_contextValues["h_renderControl"];

            // Gets the guidSearchForm parameter
            string searchFormParam = (string)_contextValues["searchForm"];
            // A missing "searchForm" key throws KeyNotFoundException one line earlier; this check
            // catches only a key that is present with a null value.
            if (searchFormParam == null)
            {
                throw new Exception("The p_searchForm parameter was not specified.");
            }

            // The lookup is scoped to the calling control, so the same parameter can resolve
            // differently for different controls.
            Controls.SearchForm searchForm = SearchFormFinder.FindSearchForm(sCtx.Control, searchFormParam);
            if (searchForm == null)
            {
                throw new Exception(string.Format("The searchForm: {0} was not found", searchFormParam));
            }
            
            // Sets the right searchform desired from this control info
            sCtx.SearchForm = searchForm;

            // SearchFormGuid
            sCtx.IdSearchForm = searchForm.GuidSearchForm;
        }
    }
}
