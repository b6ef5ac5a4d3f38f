/*
 * Factory contract that creates the element parameters editor view, typed by its public presenter
 * interface.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View
{
    /// <summary>
    /// The attribute pairs the IView&lt;IElementParametersEditorPresenter&gt; service type with
    /// ElementParametersEditorView as the implementation type, and Create takes no arguments.
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(IView<IElementParametersEditorPresenter>), typeof(ElementParametersEditorView))]
    public interface IElementParametersEditorViewFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// Creates the view with the specified presenter.
        /// </summary>        
        /// <returns>New instance of IView<IElementParametersEditorPresenter></returns>
        IView<IElementParametersEditorPresenter> Create();
    }
}
