/*
 * Holds one page name with an access flag. Set it through the properties after the parameterless
 * constructor, or all at once through the two-argument constructor.
 */
using System;

namespace PrireNor.Web.Services.Rest.AuthorizationHandler.Model
{
    /// <summary>
    /// Value Object for menu authorization
    /// </summary>
    public class MenuAuthorization
    {
        private string _page;
        private bool _hasAccess;

        public String Page
        {
            get { return _page; }
            set { _page = value; }
        }

        public bool HasAccess
        {
            get { return _hasAccess; }
            set { _hasAccess = value; }
        }

        public MenuAuthorization()
        {

        }

        /// <summary>
        /// Neither argument is checked, so a null page is stored as given.
        /// </summary>
        public MenuAuthorization(string page, bool hasAccess)
        {
            this._page = page;
            this._hasAccess = hasAccess;
        }
    }
}
