/*
 * Groups a page name with a list of MenuAuthorization entries, so one menu entry carries the
 * access flag of each sub-page beneath it.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.AuthorizationHandler.Model
{
    /// <summary>
    /// Value object for menu list
    /// </summary>
    public class MenuList
    {
        private string _page;
        private List<MenuAuthorization> _subPages;

        public string Page
        {
            get { return _page; }
            set { _page = value; }
        }

        public List<MenuAuthorization> SubPages
        {
            get { return _subPages; }
            set { _subPages = value; }
        }

        /// <summary>
        /// This constructor leaves SubPages null, so callers must assign a list before adding to it
        /// or iterating over it.
        /// </summary>
        public MenuList()
        {

        }

        public MenuList(string page, List<MenuAuthorization> subPages)
        {
            this._page = page;
            this._subPages = subPages;
        }
    }
}
