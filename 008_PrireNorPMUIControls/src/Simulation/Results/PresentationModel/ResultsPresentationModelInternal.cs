/*
 * Internal presentation model for simulation results, pairing the public model with the
 * ResultsContainer to show. Both are plain settable properties with no defaults, so either may be
 * null.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Results.Presenter;

namespace PrireNor.PM.UI.Controls.Simulation.Results.PresentationModel
{
	internal class ResultsPresentationModelInternal : IPresentationModelInternal<ResultsPresentationModel>
	{
        #region IPresentationModelInternal Members

        public ResultsPresentationModel PublicModel { get; set; }

		public ResultsContainer Results { get; set; }
        #endregion
    }
}
