/*
 * Paging state: an opaque token object, page size, current page and total page count.
 */
namespace Prirenor.Interfaces.UserDelegate
{
	public class PaginationInfo
	{
		public object PaginationToken { get; set; }
		public int PageSize { get; set; }
		public int CurrentPage { get; set; }
		public int TotalPages { get; set; }
	}
}
