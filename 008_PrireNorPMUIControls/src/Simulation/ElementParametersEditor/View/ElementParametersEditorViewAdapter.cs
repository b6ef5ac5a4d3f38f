/*
 * Declares the user-control view of the element parameters editor by closing
 * AbstractUserControlView over the editor's presentation models, presenter and internal view
 * interface. It adds no members, so all of its behaviour comes from that base class.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View
{
    public class ElementParametersEditorViewAdapter : AbstractUserControlView<ElementParametersEditorPresentationModel, ElementParametersEditorPresentationModelInternal, IElementParametersEditorPresenter, ElementParametersEditorPresenter, IElementParametersEditorViewInternal>
    {
    }
}
