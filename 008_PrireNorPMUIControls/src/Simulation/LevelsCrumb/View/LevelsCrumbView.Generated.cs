using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View
{
	/// <summary>
	/// Class LevelsCrumbViewAdapter
	/// </summary>
	public class LevelsCrumbViewAdapter : AbstractUserControlView<LevelsCrumbPresentationModel, LevelsCrumbPresentationModelInternal, ILevelsCrumbPresenter, LevelsCrumbPresenter, ILevelsCrumbViewInternal> 
	{
	}
}
