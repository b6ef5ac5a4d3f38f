namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using PrireNor.Web.Services.Rest.Base.ValueObject;

    /// <summary>
    /// Value object that contains the data information to return a paginated result
    /// </summary>
    public class DataPagedInfo
    {
        /// <summary>
        /// Holds the pagination information
        /// </summary>
        private PaginationInfo _pagInfo;

        /// <summary>
        /// Holds the requested data
        /// </summary>
        private object _data;

        /// <summary>
        /// Gets or sets the pag info.
        /// </summary>
        /// <value>The pag info.</value>
        public PaginationInfo PagInfo
        {
            // Stored as given; a null pagination object is kept.
            get { return this._pagInfo; }
            set { this._pagInfo = value; }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public object Data
        {
            // Any object can be stored, so the consumer must know or check the runtime type of the
            // page contents.
            get { return this._data; }
            set { this._data = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPagedInfo"/> class.
        /// </summary>
        public DataPagedInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPagedInfo"/> class.
        /// </summary>
        /// <param name="pagInfo">The pag info.</param>
        /// <param name="data">The data.</param>
        public DataPagedInfo(PaginationInfo pagInfo, object data)
        {
            // Neither argument is checked or copied.
            this.PagInfo = pagInfo;
            this.Data = data;
        }
    }
}
