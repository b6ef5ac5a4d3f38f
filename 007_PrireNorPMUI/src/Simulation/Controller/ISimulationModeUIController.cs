using System;
using PrireNor.PM.UI.Controls;

namespace PrireNor.PM.UI.Simulation.Controller
{
    /// <summary>
    /// Defines the ISimulationModeUIController, with all the required properties and event handlers to
    /// work with the simulation mode ui
    /// </summary>
    public interface ISimulationModeUIController
    {
        /// <summary>
        /// Gets or sets the active diagram control
        /// </summary>
        DiagramFlowChart ActiveDiagram { get; set; }

        /// <summary>
        /// Raised when the Close Simulation event is executed in the UI (ribbon control : BtnCloseSimulationMode)
        /// </summary>
        event System.EventHandler OnCloseSimulationMode;

        /// <summary>
        /// Raised when the model performers are to be edited.
        /// </summary>
        event System.EventHandler OnEditModelPerformers;

        /// <summary>
        /// Enables the simulation mode.
        /// </summary>
        void EnableSimulationMode();
    }
}
