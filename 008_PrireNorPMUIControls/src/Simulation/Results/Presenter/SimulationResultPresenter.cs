/*
 * Presenter that holds the simulation results model and pushes it to the results view. SetResults
 * relies on the internal model that Initialize creates. It stores the container, stamps the
 * localized export label on it, then calls Refresh, which hands the model to the view and asks it
 * to redraw.
 */
using PrireNor.PM.UI.Controls.Common.MVP;

using PrireNor.PM.UI.Controls.Simulation.Results.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Results.View;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.Resources.Simulation;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.Results.Presenter
{
    internal class SimulationResultPresenter : AbstractPresenter<ISimulationResultsViewInternal,
        ResultsPresentationModel,
        ResultsPresentationModelInternal,
        ISimulationResultPresenter,
        SimulationResultPresenter>, ISimulationResultPresenter
    {
        //*********************
        //** Constructor
        //*********************

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="view">View instance</param>
        public SimulationResultPresenter([Assisted] ISimulationResultsViewInternal view)
            : base(view)
        {
        }

        #region Methods

        /// <summary>
        /// Initializes the instance
        /// </summary>
        public override void Initialize()
        {
            this._presentationModel = new ResultsPresentationModelInternal();
            // The internal model wraps a fresh public model, so each Initialize call discards any
            // earlier results.
            this._presentationModel.PublicModel = new ResultsPresentationModel();
        }

        /// <summary>
        /// Refresh the View through the presentation model
        /// </summary>
        public override void Refresh()
        {
            // The model is handed over before RefreshView so the view redraws from the current
            // instance.
            this._view.PresentationModelInternal = this._presentationModel;
            this._view.RefreshView();
        }

        /// <summary>
        /// Sets the results to show on the results container
        /// </summary>
        /// <param name="results">Simulation results</param>
        public void SetResults(ResultsContainer results)
        {
            this._presentationModel.Results = results;

            // This writes into the caller's container object; a null results argument throws here.
            this._presentationModel.Results.ExportToExcelText = ResultTexts.ExportExcel;

            this.Refresh();
        }

        #endregion
    }
}
