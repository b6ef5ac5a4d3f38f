/*
 * Factory contract that builds the concrete element parameters editor presenter from its internal
 * view; the attribute is given ElementParametersEditorPresenter as the implementation type.
 */
using System.Windows.Forms;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter
{
    [DefaultAssistedFactoryImplementation(typeof(ElementParametersEditorPresenter))]
    public interface IElementParametersEditorPresenterFactory : IAssistedInjectionFactory
    {
        ElementParametersEditorPresenter Create(IElementParametersEditorViewInternal view);
    }
}
