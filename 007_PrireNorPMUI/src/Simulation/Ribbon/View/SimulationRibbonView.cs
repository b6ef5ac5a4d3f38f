/*
 * Shows the simulation commands and the diagram's scenarios on the ribbon, and passes every click
 * on to a presenter. The form creates the buttons and the scenarios bar and injects them. The
 * constructor stores them, asks the factory for a presenter bound to this view, and wires each
 * button to one presenter command. RefreshView reads the presentation model the presenter assigns
 * and rebuilds the scenarios bar. Each scenario button sends its id back to the presenter.
 */
using System;
using DevComponents.DotNetBar;
using PrireNor.PM.UI.Simulation.Ribbon.PresentationModel;
using PrireNor.PM.UI.Simulation.Ribbon.Presenter;
using Prirenor.Injection.Attributes;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Simulation.Ribbon.View
{
    /// <summary>
    /// The simulation tab of the modeler's ribbon: the buttons and the scenarios bar are made by
    /// the form and handed in; their clicks go to the presenter, and RefreshView lists the
    /// diagram's scenarios in the scenarios bar (the current one checked).
    /// </summary>
    internal class SimulationRibbonView : ISimulationRibbonViewInternal
    {
        /// <summary>
        /// Created once by the factory with this view as its argument. The Presenter and
        /// PresenterInternal properties both return this same instance.
        /// </summary>
        private readonly SimulationRibbonPresenter _presenter;
        private readonly ButtonItem _btnRunSimulation;
        private readonly ButtonItem _btnWhatIfSimulation;
        private readonly ButtonItem _btnCloseSimulationMode;
        private readonly ButtonItem _btnManageScenarios;
        private readonly ButtonItem _btnScenarioProperties;
        private readonly ButtonItem _btnCalendars;
        private readonly ButtonItem _btnManageResourcesForSimulation;
        private readonly RibbonBar _rbScenarios;

        public SimulationRibbonView(ISimulationRibbonPresenterFactory presenterFactory,
            [Assisted] ButtonItem btnRunSimulation, [Assisted] ButtonItem btnWhatIfSimulation,
            [Assisted] ButtonItem btnCloseSimulationMode, [Assisted] ButtonItem btnManageScenarios,
            [Assisted] ButtonItem btnScenarioProperties, [Assisted] ButtonItem btnCalendars,
            [Assisted] ButtonItem btnManageResourcesForSimulation, [Assisted] RibbonBar rbScenarios)
        {
            _btnRunSimulation = btnRunSimulation;
            _btnWhatIfSimulation = btnWhatIfSimulation;
            _btnCloseSimulationMode = btnCloseSimulationMode;
            _btnManageScenarios = btnManageScenarios;
            _btnScenarioProperties = btnScenarioProperties;
            _btnCalendars = btnCalendars;
            _btnManageResourcesForSimulation = btnManageResourcesForSimulation;
            _rbScenarios = rbScenarios;

            // The presenter is created only after every control field is assigned, so a presenter
            // that touches the view during Create finds the controls set. The click lambdas read
            // this field when a click happens, not when they are wired.
            _presenter = presenterFactory.Create(this);

            _btnRunSimulation.Click += (sender, e) => _presenter.RunSimulation();
            _btnWhatIfSimulation.Click += (sender, e) => _presenter.RunWhatIfSimulation();
            _btnCloseSimulationMode.Click += (sender, e) => _presenter.CloseSimulationMode();
            _btnManageScenarios.Click += (sender, e) => _presenter.ManageScenarios();
            _btnScenarioProperties.Click += (sender, e) => _presenter.ChangeScenarioProperties();
            _btnCalendars.Click += (sender, e) => _presenter.ManageCalendars();
            _btnManageResourcesForSimulation.Click += (sender, e) => _presenter.ManageResources();
        }

        public ISimulationRibbonPresenter Presenter
        {
            get { return _presenter; }
        }

        public SimulationRibbonPresenter PresenterInternal
        {
            get { return _presenter; }
        }

        public SimulationRibbonPresentationModelInternal PresentationModelInternal { get; set; }

        /// <summary>
        /// Always starts from an empty bar, so scenarios removed since the last refresh disappear.
        /// A missing model, missing simulation data or a missing scenario list all end with an
        /// empty bar.
        /// </summary>
        public void RefreshView()
        {
            _rbScenarios.Items.Clear();
            SimulationRibbonPresentationModel model = PresentationModelInternal == null ? null : PresentationModelInternal.PublicModel;
            if (model == null || model.SimulationData == null || model.SimulationData.Scenarios == null)
            {
                // RecalcLayout also runs on the empty path, so the bar shrinks after its items are
                // cleared.
                _rbScenarios.RecalcLayout();
                return;
            }

            foreach (Scenario scenario in model.SimulationData.Scenarios)
            {
                // The button's name is the scenario id and its text is the scenario name.
                ButtonItem item = new ButtonItem(scenario.Id, scenario.Name);
                // Exactly the scenario whose id equals CurrentScenarioId is checked (ordinal
                // string equality). If no id matches, no button is checked.
                item.Checked = scenario.Id == model.CurrentScenarioId;
                // The lambda captures only this id string, not the Scenario, so a click passes the
                // id the scenario had when the bar was built.
                string scenarioId = scenario.Id;
                item.Click += (sender, e) => _presenter.SetCurrentScenario(scenarioId);
                _rbScenarios.Items.Add(item);
            }
            _rbScenarios.RecalcLayout();
        }

        public void Dispose()
        {
        }
    }
}
