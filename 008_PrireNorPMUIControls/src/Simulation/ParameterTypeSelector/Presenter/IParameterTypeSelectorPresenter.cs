using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.View;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.Presenter
{
    /// <summary>
    /// Parameter type selector presenter Interface
    /// </summary>
    public interface IParameterTypeSelectorPresenter : IPresenter<ParameterTypeSelectorPresentationModel,
        IParameterTypeSelectorPresenter>
    {
        /// <summary>
        /// Sets the given model.
        /// </summary>
        /// <param name="parameterName">The parameter name.</param>
        /// <param name="parameterTypes">The parameter types.</param>
        /// <param name="selectedParameterType">The selected parameter type.</param>
        /// <param name="templateTexts">The template texts.</param>
        void SetModel(string parameterName, List<ParameterGroupTexts> parameterTypes, string selectedParameterType, TemplateTexts templateTexts);

        /// <summary>
        /// Updates the model properties.
        /// </summary>
        void UpdateModel();
    }

    /// <summary>
    /// Factory for parameter type selector's presenter
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(ParameterTypeSelectorPresenter))]
    public interface IParameterTypeSelectorPresenterFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// Creates the presenter using the given view.
        /// </summary>
        /// <param name="view">The view.</param>
        ParameterTypeSelectorPresenter Create(IParameterTypeSelectorViewInternal view);
    }
}
