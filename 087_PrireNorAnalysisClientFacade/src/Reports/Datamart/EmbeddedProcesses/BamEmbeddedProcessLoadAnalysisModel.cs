using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    /// <inheritdoc cref="IModel"/>
    /// <inheritdoc />
    /// <summary>
    /// Model for Processes
    /// </summary>
    internal class BamEmbeddedProcessLoadAnalysisModel : IModel
    {
        #region Properties

        /// <summary>
        /// Gets the embedded process info.
        /// </summary>
        /// <value>
        /// The embedded process.
        /// </value>
        public EmbeddedProcessesItem EmbeddedProcess { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public ProcessModel Model { get; set; }

        #endregion Properties
    }
}
