namespace PrireNor.Web.Interfaces.Forms.Model
{
    /// <summary>
    /// Response to a Query, which includes all data properties
    /// </summary>
    public class QueryFormResponse
    {
        /// <summary>
        /// Total of records returned by the Query, considering all pages
        /// </summary>
        public int TotalRecords { get; set; }

        /// <summary>
        /// Total number of pages the result is in, considering the maximum 
        /// number of records per page
        /// </summary>
        public int TotalPages { get; set; }

        /// <summary>
        /// Current page the result is located at
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Table with values to be used when displaying the resulting query
        /// </summary>
        public CellVo[,] Rows { get; set; }

        /// <summary>
        /// Labels for the headers to be display, in order to the values included
        /// in the rows structure
        /// </summary>
        public CellVo[] Header { get; set; }

        /// <summary>
        /// Row's permission.
        /// </summary>
        public PrireNor.Defs.QueryFormPermissions Permissions { get; set; }
    }
}
