/*
 * Declares the simulation ribbon presenter. Each of the eight command methods matches by name one
 * of the eight On events, covering normal and what-if runs, scenario management and properties,
 * calendars, resources and closing simulation mode. SetCurrentScenario is the only one taking an
 * argument, the scenario id as a string.
 */
using System;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.Ribbon.PresentationModel;

namespace PrireNor.PM.UI.Simulation.Ribbon.Presenter
{
    public interface ISimulationRibbonPresenter : IPresenter<SimulationRibbonPresentationModel, ISimulationRibbonPresenter>
    {
        event EventHandler OnChangeScenarioProperties;
        event EventHandler OnRunSimulation;
        event EventHandler OnRunWhatIfSimulation;
        event EventHandler OnManageScenarios;
        event EventHandler OnSetCurrentScenario;
        event EventHandler OnCloseSimulationMode;
        event EventHandler OnManageCalendars;
        event EventHandler OnManageResources;

        void ChangeScenarioProperties();
        void RunSimulation();
        void RunWhatIfSimulation();
        void ManageScenarios();
        void SetCurrentScenario(string scenarioId);
        void CloseSimulationMode();
        void ManageCalendars();
        void ManageResources();
    }
}
