/*
 * Empty public presentation model for simulation results, implementing IPresentationModel.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.Results.Presenter;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Controls.Simulation.Results.PresentationModel
{
	public class ResultsPresentationModel : IPresentationModel
	{

    }
}
