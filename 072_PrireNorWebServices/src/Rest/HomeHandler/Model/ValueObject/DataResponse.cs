using System.Collections.Generic;
using System.Web;

namespace PrireNor.Web.Services.Rest.HomeHandler.Model.ValueObject
{
    /// <summary>
    /// Paged home-page result: totals come from the query, rows and header from the assembler.
    /// </summary>
    public class DataResponse
    {
        /* Data property */
        public int TotalRecords { get; set; }

        /* Data property */
        public int TotalPages { get; set; }

        /* Data property */
        public int CurrentPage { get; set; }
        
        /* Data property */
        public List<Fields> Rows { get; set; }

        /* Data property */
        public CellVo[] Header { get; set; }
    }

}
