using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel
{
    /// <summary>
    /// Class that represent a collection of result rows
    /// </summary>
    public class ResultsTable
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public ResultsTable()
        {
            // The constructor starts with an empty title and empty lists, so the JSON holds an
            // empty string and empty arrays. NullValueHandling.Ignore only drops these fields if a
            // caller later sets them to null.
            TableTitle = string.Empty;
            // Callers can add rows straight away without a null check.
            ResultRows = new List<ResultsRows>();
            // The headers start empty. Nothing here keeps their count in line with the row
            // contents.
            Headers = new List<string>();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the resulting table title.
        /// </summary>
        /// <value>
        /// The resulting table title.
        /// </value>
        [JsonProperty(PropertyName = "tableTitle", NullValueHandling = NullValueHandling.Ignore)]
        public string TableTitle { get; set; }
        /// <summary>
        /// Gets or sets the resulting rows.
        /// </summary>
        /// <value>
        /// The resulting rows.
        /// </value>
        [JsonProperty(PropertyName = "resultRows", NullValueHandling = NullValueHandling.Ignore)]
        public List<ResultsRows> ResultRows { get; set; }
        /// <summary>
        /// Gets or sets the headers.
        /// </summary>
        /// <value>
        /// The headers.
        /// </value>
        [JsonProperty(PropertyName = "headers", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Headers { get; set; }
        #endregion
    }
}
