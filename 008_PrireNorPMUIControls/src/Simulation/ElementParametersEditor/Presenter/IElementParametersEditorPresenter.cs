/*
 * Public presenter contract for the element parameters editor. SetModel takes the element, active
 * scenario, diagram context, resources and parameter type in one call, while the other methods
 * take at most a parameter type or a size, so they work from state set earlier. OnResizingView and
 * the ResizingView event pass the same Size type.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Simulation.Results;

using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.WebBrowserEventHandling;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter
{
    public interface IElementParametersEditorPresenter : IPresenter<
                                ElementParametersEditorPresentationModel, 
                                IElementParametersEditorPresenter>
    {
        #region Events

        /// <summary>
        /// Carries the new size as an ItemEventArgs&lt;Size&gt; payload.
        /// </summary>
        event EventHandler<ItemEventArgs<Size>> ResizingView;

        #endregion

        #region Methods

        ElementParameters GetElementParameters();

        void OnResizingView(Size size);

        /// <summary>
        /// Resources and the active scenario arrive only here; this interface has no separate
        /// setter for them.
        /// </summary>
        void SetModel(GraphicalElementBase element,Scenario activeScenario,
            DiagramContext context, ElementCollection<Resource> resources, UIElementParameterType parameterType);

        /// <summary>
        /// Takes the same UIElementParameterType as SetModel, which includes All besides the single
        /// groups.
        /// </summary>
        void UpdateElementParameters(UIElementParameterType parameterType);

        #endregion
    }
}
