using PrireNor.PM.UI.Controls.Common.MVP;

namespace PrireNor.PM.UI.Simulation.Ribbon.PresentationModel
{
    /// <summary>
    /// Creates the public model when built, so PublicModel is never null until someone assigns it.
    /// </summary>
    internal class SimulationRibbonPresentationModelInternal
        : IPresentationModelInternal<SimulationRibbonPresentationModel>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationRibbonPresentationModelInternal"/> class.
        /// </summary>
        public SimulationRibbonPresentationModelInternal()
        {
            // Callers share this instance; replacing it via the setter hides the old state from
            // this wrapper.
            PublicModel = new SimulationRibbonPresentationModel();
        }
        #endregion


        #region IPresentationModelInternal<SimulationRibbonPresentationModel> Members

        /// <summary>
        /// Gets or sets the public model.
        /// </summary>
        /// <value>The public model.</value>
        public SimulationRibbonPresentationModel PublicModel { get; set; }

        #endregion
    }


}
