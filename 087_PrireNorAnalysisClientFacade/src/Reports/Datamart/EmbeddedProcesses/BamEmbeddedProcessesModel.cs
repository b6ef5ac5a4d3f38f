using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    /// <inheritdoc cref="IModel"/>
    /// <inheritdoc />
    /// <summary>
    /// Model for Processes
    /// </summary>
    internal class BamEmbeddedProcessesModel : IModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the process
        /// </summary>
        /// <value>
        /// The process.
        /// </value>
        [JsonProperty(PropertyName = "process-list")]
        public List<BamEmbeddedProcessLoadAnalysisModel> List
        {
            // The list starts out empty, so serialising a fresh model writes an empty
            // "process-list" array, not null.
            get => _list;
            // The setter accepts null, which would then serialise as null.
            set => _list = value;
        }

        #endregion Properties

        private List<BamEmbeddedProcessLoadAnalysisModel> _list = new List<BamEmbeddedProcessLoadAnalysisModel>();
    }
}
