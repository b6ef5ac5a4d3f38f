using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Rows is never null once read, because the first access creates an empty list.
    /// </summary>
    internal class CasesGoingOverdueModel : IModel
    {
        private List<CasesGoingOverdue> _rows;

        /// <summary>
        /// Gets the rows.
        /// </summary>
        [JsonProperty(PropertyName = "rows")]
        public List<CasesGoingOverdue> Rows
        {
            get { return _rows ?? (_rows = new List<CasesGoingOverdue>()); }
            private set { _rows = value; }
        }

        /// <summary>
        /// Gets the embedded.
        /// </summary>
        [JsonProperty(PropertyName = "embedded")]
        public EmbeddedInfo Embedded { get; set; }
    }

    internal class CasesGoingOverdue
    {
        /// <summary>
        /// Gets the Days left. Days left are so close to the deadline
        /// </summary>
        [JsonProperty(PropertyName = "daysLeft")]
        public int DaysLeft { get; set; }

        /// <summary>
        /// Gets the Id the Cases
        /// </summary>
        [JsonProperty(PropertyName = "cases")]
        public int Cases { get; set; }

        /// <summary>
        /// Gets the DueDate
        /// </summary>
        [JsonProperty(PropertyName = "dueDate")]
        public DateModel DueDate { get; set; }
    }
}
