/*
 * Carries the parsed options of an XPath list request: the XPath of the collection, the columns to
 * show, paging and sorting. ProcessorUtil.GetXPathListInfo fills it. A request that is not paged
 * keeps the defaults of page 1, 10 rows per page and no sort columns. The lists start empty so
 * items can be added without assigning them first.
 */
using System.Collections.Generic;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Metadata.Entities;

namespace PrireNor.Render.JQuery.Model.Processor
{
    /// <summary>
    /// Class to parse request of Xpath list request
    /// </summary>
    public class XPathListInfo
    {

        /// <summary>
        /// Gets or sets the xpath.
        /// </summary>
        /// <value>The xpath.</value>
        private string _xpath;
        public string Xpath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }

        /// <summary>
        /// Columns to show in the list
        /// </summary>
        /// <value>The columns.</value>
        private List<string> _columns = new List<string>();
        public List<string> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        /// <summary>
        /// Get if request is paged or not
        /// </summary>
        private bool _isPaged;
        public bool IsPaged
        {
            get { return _isPaged; }
            set { _isPaged = value; }
        }

        /// <summary>
        /// Requested page
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// Starts at 1, the same value the parser uses when no page is given.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// Sort Column
        /// </summary>
        private List<SortColumn> _sortColumns = new List<SortColumn>();
        public List<SortColumn> SortColumns
        {
            get { return _sortColumns; }
            set { _sortColumns = value; }
        }

        /// <summary>
        /// Rows per page
        /// </summary>
        private int _rowsPerPage = 10;
        /// <summary>
        /// Default used when a paged request gives no rowsPerPage.
        /// </summary>
        public int RowsPerPage
        {
            get { return _rowsPerPage; }
            set { _rowsPerPage = value; }
        }
    }
}
