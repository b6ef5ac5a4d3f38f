/*
 * Declares an internal, empty class that closes the generic AbstractUserControlView base over the
 * RTD simulation presentation models, the presenter interface and class, and the internal view
 * interface, adding no members of its own.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.RTD.Presenter;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Simulation.RTD.View
{
    internal class SimulationViewAdapter : AbstractUserControlView<SimulationPresentationModel, SimulationPresentationModelInternal, ISimulationPresenter, SimulationPresenter, ISimulationViewInternal>
    {
    }
}
