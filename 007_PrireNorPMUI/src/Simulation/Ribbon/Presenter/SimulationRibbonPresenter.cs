/*
 * Drives the simulation ribbon. Initialize creates a new internal presentation model, and Refresh
 * copies the simulation level from the globally located simulation preferences into it, hands it
 * to the view and redraws. Each command method only raises its matching event, with this presenter
 * as sender and empty arguments. SetCurrentScenario first stores the scenario id on the public
 * model, so its handlers can read it. Disposal runs the base disposal first, then disposes the
 * view.
 */
using System;
using PrireNor.Commons.DependencyInjection;
using PrireNor.Commons.ServiceLocator;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.Ribbon.PresentationModel;
using PrireNor.PM.UI.Simulation.Ribbon.View;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.PM.UI.Simulation.Ribbon.Presenter
{
    internal class SimulationRibbonPresenter :
        AbstractPresenter<ISimulationRibbonViewInternal,
            SimulationRibbonPresentationModel, SimulationRibbonPresentationModelInternal,
            ISimulationRibbonPresenter, SimulationRibbonPresenter>,
        ISimulationRibbonPresenter
    {
        #region Events

        public event EventHandler OnChangeScenarioProperties;

        public event EventHandler OnRunSimulation;

        public event EventHandler OnRunWhatIfSimulation;

        public event EventHandler OnCloseSimulationMode;

        public event EventHandler OnManageCalendars;

        public event EventHandler OnManageResources;

        public event EventHandler OnManageScenarios;

        public event EventHandler OnSetCurrentScenario;

        #endregion Events

        #region Constructors

        public SimulationRibbonPresenter([Assisted] ISimulationRibbonViewInternal view)
            : base(view)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Each call replaces any earlier model with a new one, so a previously stored
        /// CurrentScenarioId is discarded and only the simulation level is reloaded by Refresh.
        /// </summary>
        public override void Initialize()
        {
            //Create model
            this._presentationModel = new SimulationRibbonPresentationModelInternal();

            //Refresh
            this.Refresh();
        }

        /// <summary>
        /// Refresh reads _presentationModel without a null check, so it depends on Initialize
        /// having created it. The preferences service is queried on every call, so a changed
        /// simulation level shows on the next refresh.
        /// </summary>
        public override void Refresh()
        {
            //Load current configuration
            this._presentationModel.PublicModel.SimulationLevel = GlobalLazyComponentForLegacyCode<ISimulationPreferences>.Service.SimulationLevel;

            //Refresh view
            this._view.PresentationModelInternal = this._presentationModel;
            // The model is assigned before RefreshView so the view redraws from the updated
            // values.
            this._view.RefreshView();
        }

        public void RunSimulation()
        {
            // Raised only when a handler is subscribed; with no subscribers this and the other
            // command methods do nothing.
            if (OnRunSimulation != null)
            {
                OnRunSimulation(this, new EventArgs());
            }
        }

        public void RunWhatIfSimulation()
        {
            if (OnRunWhatIfSimulation != null)
            {
                OnRunWhatIfSimulation(this, new EventArgs());
            }
        }

        public void CloseSimulationMode()
        {
            if (OnCloseSimulationMode != null)
            {
                OnCloseSimulationMode(this, new EventArgs());
            }
        }

        public void ManageCalendars()
        {
            if (OnManageCalendars != null)
            {
                OnManageCalendars(this, new EventArgs());
            }
        }

        public void ManageResources()
        {
            if (OnManageResources != null)
            {
                OnManageResources(this, new EventArgs());
            }
        }

        public void ManageScenarios()
        {
            if (OnManageScenarios != null)
            {
                OnManageScenarios(this, new EventArgs());
            }
        }

        public void ChangeScenarioProperties()
        {
            if (OnChangeScenarioProperties != null)
            {
                OnChangeScenarioProperties(this, new EventArgs());
            }
        }

        public void SetCurrentScenario(string scenarioId)
        {
            // Before Initialize the model is null, so the id is not stored, but the event below is
            // still raised.
            if (_presentationModel != null && _presentationModel.PublicModel != null)
            {
                _presentationModel.PublicModel.CurrentScenarioId = scenarioId;
            }

            // Raised after the id is stored so handlers can read the new CurrentScenarioId from
            // the model.
            if (OnSetCurrentScenario != null)
            {
                OnSetCurrentScenario(this, new EventArgs());
            }
        }

        /// <summary>
        /// The view must implement IDisposable, or the cast throws InvalidCastException after base
        /// disposal has already run.
        /// </summary>
        protected override void DisposePresenter()
        {
            //First call base dispose
            base.DisposePresenter();

            ((IDisposable)_view).Dispose();
        }

        #endregion Methods
    }
}
