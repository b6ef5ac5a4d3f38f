using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.RTD.Presenter;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using Crainiate.ERM4;
using System;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Simulation.RTD.View
{
    /// <summary>
    /// Operations the simulation presenter calls on its own view, beyond the public view interface.
    /// </summary>
    internal interface ISimulationViewInternal : IViewInternal<SimulationPresentationModel, SimulationPresentationModelInternal, ISimulationPresenter, SimulationPresenter, ISimulationViewInternal>, IView<ISimulationPresenter>, IDisposable
    {
       /// <summary>
        /// Fills the scenarios combo.
        /// </summary>
        void FillScenariosCombo();

        /// <summary>
        /// Refreshes the elapsed time.
        /// </summary>
        void RefreshElapsedTime();

        /// <summary>
        /// Shows the maximum statistics message.
        /// </summary>
        void ShowMaximumStatisticsMessage();
    }
}
