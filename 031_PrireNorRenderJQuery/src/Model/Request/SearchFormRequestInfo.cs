using System;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Authentication;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Information for searchForm requests. The SearchForm Type is null related to adminforms.
    /// </summary>
    [Serializable]
    public class SearchFormRequestInfo : RequestInfo
    {
        /// <summary>
        /// Filled from the found search form's GuidSearchForm, not taken directly from the request
        /// values.
        /// </summary>
        private string _idSearchForm;
        /// <summary>
        /// Set only after the lookup succeeds; the builder throws before this could be left null.
        /// </summary>
        private SearchForm _searchForm;
        /// <summary>
        /// The control that opened the search form, taken from "h_renderControl".
        /// </summary>
        private BasicControl _control;

        /// <summary>
        /// Gets or sets the control.
        /// </summary>
        /// <value>The control.</value>
        public BasicControl Control
        {
            get { return _control; }
            set { _control = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchFormRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public SearchFormRequestInfo(CCredential credential) :
            base(credential)
        {
        }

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
