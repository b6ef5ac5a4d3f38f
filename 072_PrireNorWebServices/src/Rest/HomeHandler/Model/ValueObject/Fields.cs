/*
 * One result row: the case and process-class ids plus a one-row grid holding a cell for each
 * header column.
 */
using System.Web;

namespace PrireNor.Web.Services.Rest.HomeHandler.Model.ValueObject
{
    public class Fields
    {
        /* Data property */
        public int IdCase { get; set; }

        /* Data property */
        public int IdWfClass { get; set; }
        
        /* Data property */
        public CellVo[,] Rows { get; set; }
    }
}
