using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.View
{
	/// <summary>
	/// Class ProbabilityEditorViewAdapter
	/// </summary>
	public class ProbabilityEditorViewAdapter : AbstractUserControlView<ProbabilityEditorPresentationModel, ProbabilityEditorPresentationModelInternal, IProbabilityEditorPresenter, ProbabilityEditorPresenter, IProbabilityViewInternal> 
	{
	}
}
