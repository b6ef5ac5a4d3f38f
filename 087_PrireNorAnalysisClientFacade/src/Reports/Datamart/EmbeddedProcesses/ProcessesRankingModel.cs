using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    /// <inheritdoc cref="IModel"/>
    /// <inheritdoc />
    /// <summary>
    /// Model for Processes Ranking
    /// </summary>
    internal class ProcessesRankingModel : IModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the process
        /// </summary>
        /// <value>
        /// The process.
        /// </value>
        [JsonProperty(PropertyName = "process-list")]
        public List<ProcessRankingModel> List
        {
            // The list starts out empty, so a model with no rankings still serialises
            // "process-list" as an empty array.
            get => _list;
            set => _list = value;
        }

        #endregion Properties

        private List<ProcessRankingModel> _list = new List<ProcessRankingModel>();
    }
}
