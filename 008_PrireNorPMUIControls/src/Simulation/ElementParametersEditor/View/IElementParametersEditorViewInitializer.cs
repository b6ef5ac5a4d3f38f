/*
 * Initializer contract for element parameters editor views; its attribute names the same view
 * interface and ElementParametersEditorView as the factory does.
 */
using System.Windows.Forms;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.Presenter;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View
{
    /// <summary>
    /// Defines the element's parameter editor initializer
    /// </summary>
    [DefaultAssistedInitializerImplementation(typeof(IView<IElementParametersEditorPresenter>), typeof(ElementParametersEditorView))]
    public interface IElementParametersEditorViewInitializer : IAssistedInjectionInitializer
    {
        /// <summary>
        /// Works on an existing view instead of creating one, unlike the factory's parameterless
        /// Create.
        /// </summary>
        void InitializeDependencies(IView<IElementParametersEditorPresenter> objectToInitialize);
    }
}
