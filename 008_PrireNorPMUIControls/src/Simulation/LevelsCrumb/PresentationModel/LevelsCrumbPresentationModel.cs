/*
 * Empty public presentation model for the levels crumb control.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel
{
    public class LevelsCrumbPresentationModel : IPresentationModel
    {
    }
}
