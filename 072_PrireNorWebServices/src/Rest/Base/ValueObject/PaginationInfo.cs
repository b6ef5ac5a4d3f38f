namespace PrireNor.Web.Services.Rest.Base.ValueObject
{
    /// <summary>
    /// Represents the pagination information to be used on telerik components
    /// </summary>
    public class PaginationInfo
    {
        private int _actualPage;
        private int _totalRecords;
        private int _pageSize;
        private int _maxId;

        /// <summary>
        /// Actual page, if specified actual page is less than 1 or greater than the total pages, actual page is set to 1
        /// </summary>
        public int ActualPage
        {
            get
            {
                // Out-of-range pages fall back to 1 when read, not when set. For example, page 5
                // with 20 records of size 10 reads as 1.
                return (this._actualPage >= 1 && this.TotalPages >= this._actualPage ? this._actualPage : 1);
            }
            set
            {
                this._actualPage = value;
            }
        }

        /// <summary>
        /// Total pages
        /// </summary>
        public int TotalPages
        {
            get
            {
                // This is ceiling division: 21 records at size 10 gives 3 pages. Zero records
                // still gives 1 page, and a PageSize of 0 throws DivideByZeroException.
                return ((this.TotalRecords - 1) / this.PageSize) + 1;
            }
        }

        /// <summary>
        /// Total records
        /// </summary>
        public int TotalRecords
        {
            get
            {
                return this._totalRecords;
            }
            set
            {
                this._totalRecords = value;
            }
        }

        /// <summary>
        /// Number of records per page
        /// </summary>
        public int PageSize
        {
            get
            {
                return this._pageSize;
            }
            set
            {
                this._pageSize = value;
            }
        }

        /// <summary>
        /// The maximum id
        /// </summary>
        public int MaxId
        {
            get
            {
                return this._maxId;
            }
            set
            {
                this._maxId = value;
            }
        }

        public PaginationInfo(int actualPage, int pageSize, int totalRecords)
        {
            // ActualPage is assigned first, but it is validated only when read, so the order of
            // these assignments does not matter.
            this.ActualPage = actualPage;
            this.PageSize = pageSize;
            this.TotalRecords = totalRecords;
        }

        /// <summary>
        /// Checks if the object has records, this is, current index is within pagination number of records
        /// </summary>
        public bool hasRecords(int index)
        {
            // The index is relative to the page. On page 2 with size 10 and 15 records, index 4
            // gives 14 < 15, so true; index 5 is false.
            return index + this.PageSize * (this.ActualPage - 1) < this.TotalRecords && !(index > this.PageSize - 1);
        }

        /// <summary>
        /// Checks if the index is less than total records
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool isIndexLessThanTotalRecords(int index)
        {
            return index < this.TotalRecords;
        }

        /// <summary>
        /// Computes the index based on actual page and index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int currentIndex(int index)
        {
            // Maps a page-relative index to an absolute one: page 3, size 10, index 2 gives 22.
            return index + this.PageSize * (this.ActualPage - 1);
        }
    }
}
