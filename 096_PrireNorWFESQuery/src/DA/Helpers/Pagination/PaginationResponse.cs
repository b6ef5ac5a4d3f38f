/*
 * Paged SQL, plus whether the total count arrives late and in which column.
 */
namespace PrireNor.WFES.Query.DA.Helpers.Pagination
{
  internal class PaginationResponse
    {
        public bool IsLateCounting { get; set; }
        public string LateCountColumn { get; set; }
        public string Query { get; set; }
    }
}
