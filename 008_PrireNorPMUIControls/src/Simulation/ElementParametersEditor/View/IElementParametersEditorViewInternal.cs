/*
 * Internal view contract for the element parameters editor, binding IViewInternal to its model
 * pair, public and concrete presenter, and itself.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View
{
    /// <summary>
    /// Define the internal element's parameter editor view (mvp).
    /// </summary>
    public interface IElementParametersEditorViewInternal : IViewInternal<ElementParametersEditorPresentationModel,
        ElementParametersEditorPresentationModelInternal,IElementParametersEditorPresenter, ElementParametersEditorPresenter,
        IElementParametersEditorViewInternal>
    {
        /// <summary>
        /// Same no-argument, void shape as the calendars view's GetUpdatedModel.
        /// </summary>
        void GetUpdatedModel();
    }
}
