/*
 * Declares an internal view type for simulation results by supplying the results presentation
 * models, presenter types and internal view interface as the five type arguments of a generic
 * user-control view base.
 */
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.Results.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Results.Presenter;

namespace PrireNor.PM.UI.Controls.Simulation.Results.View
{
    /// <summary>
    /// Declares no members of its own, so all its behaviour comes from the base type as set by
    /// these type arguments.
    /// </summary>
    internal class SimulationResultsViewAdapter : AbstractUserControlView<ResultsPresentationModel,
                                        ResultsPresentationModelInternal,
                                        ISimulationResultPresenter,
                                        SimulationResultPresenter,
                                        ISimulationResultsViewInternal>
    {

    }


}
