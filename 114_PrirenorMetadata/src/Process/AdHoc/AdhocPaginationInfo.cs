namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Paging and order of a live process search; TotalPages is filled in by the search.
    /// </summary>
    public class AdhocPaginationInfo
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public int TotalPages { get; set; }

        public string OrderBy { get; set; }

        public string OrderType { get; set; }
    }
}
