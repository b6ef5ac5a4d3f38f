namespace Prirenor.Interfaces.AuthLog
{
    /// <summary>
    /// Class that defines pagination info for pages
    /// </summary>
    public class PaginationInfo
    {
        /// <summary>
        /// Opaque continuation token passed back to the data source, and its type depends on the
        /// provider.
        /// </summary>
        public object PaginationToken { get; set; }

        /// <summary>
        /// Requested page size
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Current page from where is asking for result set paging
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Indicates the final of the paging stack
        /// </summary>
        public int TotalPages { get; set; }
    }
}
