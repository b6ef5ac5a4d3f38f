using System;
using System.Web;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Model
{
    /// <summary>
    /// Response model for validate excel
    /// </summary>
    public class MessageValidation
    {
        /// <summary>
        /// Spreadsheet cell reference the message refers to.
        /// </summary>
        public string CellName { get; set; }
        public string Message { get; set; }
        public string Type { get; set; }
    }
}
