/*
 * Presenter for the simulation parameter editor of one diagram element: SetModel finds that
 * element's stored parameters in the active scenario, builds definitions and values through the
 * mapper, and hands them to the view. GetElementParameters pulls the user's edits back from the
 * view and maps them into a new ElementParameters object. UpdateElementParameters then merges that
 * object into the scenario that is active in the diagram context, one parameter group at a time.
 * For each group, reflection copies only the properties allowed by the element's BPMN filter. A
 * group left with every property null is dropped. SetModel must run first, because it stores the
 * element, context and filter that the later calls read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View;
using PrireNor.PM.UI.Controls.Common.MVP;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter
{
    /// <summary>
    /// Implement the presenter
    /// </summary>
    public class ElementParametersEditorPresenter : AbstractPresenter<
                            IElementParametersEditorViewInternal,
                            ElementParametersEditorPresentationModel,
                            ElementParametersEditorPresentationModelInternal,
                            IElementParametersEditorPresenter,
                            ElementParametersEditorPresenter>, IElementParametersEditorPresenter
    {
        #region Properties
        private IElementParametersLogicFacade _elementParametersLogicFacade;
        private IPresentationModelMapper _presentationModelMapper;
        private ISimulationUtilFacade _simulationUtilFacade;
        /// <summary>
        /// Element being edited; its BpmnId is the key that links it to entries in a scenario's
        /// ElementParameters list.
        /// </summary>
        private GraphicalElementBase _element;
        /// <summary>
        /// SetModel sets this to the stored entry or a fresh one, and GetElementParameters replaces
        /// it with the object mapped from the view.
        /// </summary>
        private ElementParameters _elementParameters;
        private DiagramContext _context;
        private Scenario _activeScenario;
        private ElementCollection<Resource> _resources;
        /// <summary>
        /// Set by SetModel for the requested parameter type, then overwritten by every
        /// UpdateParameters call with the filter for the group being merged.
        /// </summary>
        private BpmnElementPropertyGroupsFilter _propertiesFilteredByBpmnType;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="view"></param>
        public ElementParametersEditorPresenter([Assisted] IElementParametersEditorViewInternal view,
            IElementParametersLogicFacade elementParametersLogicFacade,
            IPresentationModelMapper presentationModelMapper,
            ISimulationUtilFacade simulationUtilFacade)
            : base(view)
        {
            // The facade supplies BPMN property filters, the mapper converts between business and
            // presentation models, and the simulation utility facade is stored here.
            _elementParametersLogicFacade = elementParametersLogicFacade;
            _presentationModelMapper = presentationModelMapper;
            _simulationUtilFacade = simulationUtilFacade;
        }

        /// <summary>
        /// Handles the moving event of the view
        /// </summary>
        public event EventHandler<ItemEventArgs<Size>> ResizingView;
        public override void Initialize()
        {
        }

        public void OnResizingView(Size size)
        {
            // The event is raised only when there are subscribers, and the new size is passed in
            // the event arguments.
            if (ResizingView != null)
            {
                ResizingView(this, new ItemEventArgs<Size>(size));
            }
        }

        public override void Refresh()
        {
            // The model is assigned before RefreshView so the view redraws from the current
            // presentation model and not the previous one.
            _view.PresentationModelInternal = _presentationModel;
            _view.RefreshView();
        }

        /// <summary>
        /// Change the model in the presenter
        /// </summary>
        /// <param name="element">Selected element</param>
        /// <param name="activeScenario">Active scenario</param>
        /// <param name="context">Diagram context</param>
        /// <param name="resources">Model resources</param>
        /// <param name="parameterType">Parameter type to edit</param>
        public void SetModel(
            GraphicalElementBase element, 
            Scenario activeScenario,
            DiagramContext context,
            ElementCollection<Resource> resources,
            UIElementParameterType parameterType)
        {
            _activeScenario = activeScenario;
            _element = element;

            // Looks for this element's entry by comparing ElementRef with the element's BpmnId. If
            // the scenario has none, an empty entry is created with only ElementRef set and is not
            // added to the scenario here.
            ElementParameters elementParmsTask = activeScenario.ElementParameters.Find(ep => string.Compare(ep.ElementRef, _element.BpmnId) == 0);
            if (elementParmsTask == null)
            {
                elementParmsTask = new ElementParameters() { ElementRef = _element.BpmnId };
            }

            ElementParametersDefinition paramDef = new ElementParametersDefinition();
            
            _elementParameters = elementParmsTask;
            _context = context;
            _resources = resources;
            // The filter decides which property groups and properties the editor shows for this
            // element type and the requested parameter type, and the mapper's definitions are
            // built from it.
            _propertiesFilteredByBpmnType = _elementParametersLogicFacade.GetBpmnElementPafPropertiesFilter(_element, context, parameterType);

            paramDef = _presentationModelMapper.GetDefinitionsPresentationModel(_propertiesFilteredByBpmnType, _resources, _activeScenario);
            
            //Presentation model representation
            TimeUnit activeModelTimeUnit = 
                _activeScenario.ScenarioParameters == null
                ? TimeUnit.day
                : activeScenario.ScenarioParameters.BaseTimeUnit;

            // The internal model wraps the public model (scenario and resources) together with the
            // definitions and the values mapped from the stored parameters.
            _presentationModel = new ElementParametersEditorPresentationModelInternal
            {
                PublicModel = new ElementParametersEditorPresentationModel
                {
                    CurrentScenario = activeScenario,
                    ModelResources = _resources
                },
                ParametersDefinition = paramDef,
                ParametersValues = _presentationModelMapper.GetValuesPresentationModel(_elementParameters, paramDef, activeModelTimeUnit)
            };

            _presentationModel.ParametersDefinition.ShowButtons = true;

            // Pushes the new model to the view right away.
            Refresh();
        }

        public void UpdateModel()
        {
            // Asks the view to write its control contents back into the presentation model.
            _view.GetUpdatedModel();
        }

        public ElementParameters GetElementParameters()
        {
            // The view must flush its edits before mapping, or the values mapped below would be
            // the ones loaded by SetModel.
            _view.PresenterInternal.UpdateModel();
            // A new business object is built from the edited values, so ElementRef must be stamped
            // on it again to tie it to the element.
            _elementParameters = _presentationModelMapper.ToBusinessModel(_presentationModel.ParametersDefinition, _presentationModel.ParametersValues);
            _elementParameters.ElementRef = _element.BpmnId;

            return _elementParameters;
        }

        public void UpdateElementParameters(UIElementParameterType parameterType)
        {
            ElementParameters elementParms = GetElementParameters();

            if (elementParms == null)
            {
                return;
            }
            
            // Merges into the scenario that is active in the diagram's BPSim data right now, which
            // is looked up fresh rather than taken from _activeScenario.
            Scenario currentSc = _context.Diagram.BPSimData.GetActiveScenario();

            ElementParameters existingParameters = currentSc.ElementParameters.Find(ep => string.Compare(ep.ElementRef, _element.BpmnId) == 0);

            // When the active scenario has no entry for this element, the mapped parameters
            // themselves are added to the scenario's list.
            if (existingParameters == null)
            {
                existingParameters = new ElementParameters() { ElementRef = _element.BpmnId };
                currentSc.ElementParameters.Add(elementParms);
            }

            // All merges every group listed in UpdateAllElementParameters. A single type merges
            // only that group. Any other type replaces VendorExtensions wholesale, without
            // filtering.
            if (parameterType == UIElementParameterType.All)
            {
                UpdateAllElementParameters(existingParameters, elementParms);
            }
            else if (parameterType == UIElementParameterType.Time)
            {
                existingParameters.TimeParameters = UpdateParameters(UIElementParameterType.Time, existingParameters.TimeParameters, elementParms.TimeParameters);
            }
            else if (parameterType == UIElementParameterType.Control)
            {
                existingParameters.ControlParameters = UpdateParameters(UIElementParameterType.Control, existingParameters.ControlParameters, elementParms.ControlParameters);
            }
            else if (parameterType == UIElementParameterType.Resource)
            {
                existingParameters.ResourceParameters = UpdateParameters(UIElementParameterType.Resource, existingParameters.ResourceParameters, elementParms.ResourceParameters);
            }
            else if (parameterType == UIElementParameterType.Cost)
            {
                existingParameters.CostParameters = UpdateParameters(UIElementParameterType.Cost, existingParameters.CostParameters, elementParms.CostParameters);
            }
            else if (parameterType == UIElementParameterType.Property)
            {
                // Instance parameters are a list, so they go through the list merge, which pairs
                // items by position.
                existingParameters.InstanceParameters = UpdateListParameters(UIElementParameterType.Property, existingParameters.InstanceParameters, elementParms.InstanceParameters);
            }
            else if (parameterType == UIElementParameterType.Priority)
            {
                existingParameters.PriorityParameters = UpdateParameters(UIElementParameterType.Priority, existingParameters.PriorityParameters, elementParms.PriorityParameters);
            }
            else
            {
                existingParameters.VendorExtensions = elementParms.VendorExtensions;
            }
        }

        /// <summary>
        /// Runs the per-group merge for the time, control, resource, cost, instance and priority
        /// groups. VendorExtensions is not touched here.
        /// </summary>
        private void UpdateAllElementParameters(ElementParameters existingParameters, ElementParameters elementParameters)
        {
            existingParameters.TimeParameters = UpdateParameters(UIElementParameterType.Time, existingParameters.TimeParameters, elementParameters.TimeParameters);
            existingParameters.ControlParameters = UpdateParameters(UIElementParameterType.Control, existingParameters.ControlParameters, elementParameters.ControlParameters);
            existingParameters.ResourceParameters = UpdateParameters(UIElementParameterType.Resource, existingParameters.ResourceParameters, elementParameters.ResourceParameters);
            existingParameters.CostParameters = UpdateParameters(UIElementParameterType.Cost, existingParameters.CostParameters, elementParameters.CostParameters);
            existingParameters.InstanceParameters = UpdateListParameters(UIElementParameterType.Property, existingParameters.InstanceParameters, elementParameters.InstanceParameters);
            existingParameters.PriorityParameters = UpdateParameters(UIElementParameterType.Priority, existingParameters.PriorityParameters, elementParameters.PriorityParameters);
        }

        private List<T> UpdateListParameters<T>(UIElementParameterType parameterType, List<T> currentPropertyParameters, List<T> newPropertyParameters)
        {
            // With no stored list the edited list is taken as is. If the edited list is missing,
            // the whole group becomes null in the scenario.
            if (currentPropertyParameters == null)
            {
                return newPropertyParameters;
            }

            if (newPropertyParameters == null)
            {
                return null;
            }

            // Each stored item is merged with the edited item at the same index. The edited list
            // must have at least as many items as the stored one, or indexing throws, and edited
            // items past the stored count are not included in the result.
            var updatedPropertyParameters = new List<T>();
            var i = 0;

            foreach (var currentParameter in currentPropertyParameters)
            {
                updatedPropertyParameters.Add(UpdateParameters(parameterType, currentParameter, newPropertyParameters[i]));
                i++;
            }

            return updatedPropertyParameters;
        }

        /// <summary>
        /// Returns the edited group as is when nothing is stored. Otherwise only the filtered
        /// properties of this group type are copied into the stored object, and other properties
        /// keep their stored values.
        /// </summary>
        private T UpdateParameters<T>(UIElementParameterType parameterType, T currentParameters, T newParameters)
        {
            if (currentParameters == null)
            {
                return newParameters;
            }
            
            // The filter is fetched again for this group type, because the cached one from
            // SetModel may be for a different type.
            _propertiesFilteredByBpmnType = _elementParametersLogicFacade.GetBpmnElementPafPropertiesFilter(_element, _context, parameterType);
            
            foreach (var filteredGroup in _propertiesFilteredByBpmnType.FilteredGroups)
            {
                // Only groups whose type matches the group being merged are applied. For example,
                // merging Cost ignores filtered Time properties.
                if (filteredGroup.GroupType == parameterType)
                {
                    foreach (var filteredProperty in filteredGroup.FilteredProperties)
                    {
                        UpdateFilteredProperty(currentParameters, newParameters, filteredProperty);
                    }
                }
            }

            return GetValidElementParameters(currentParameters);
        }

        private void UpdateFilteredProperty<T>(T currentParameters, T newParameters, BpmnElementPropertyFilter filteredProperty)
        {
            // The stored object's property is looked up by name using the filter's PropertyType
            // enum name. A filter entry with no property of that name on the type is skipped.
            PropertyInfo currPropInfo = currentParameters.GetType().GetProperty(filteredProperty.PropertyType.ToString());
            
            if (currPropInfo == null)
            {
                return;
            }

            // When the edited group is null, every filtered property on the stored object is
            // cleared to null.
            if (newParameters == null)
            {
                currPropInfo.SetValue(currentParameters, null, null);
                return;
            }

            PropertyInfo newPropInfo = newParameters.GetType().GetProperty(filteredProperty.PropertyType.ToString());
            
            if (newPropInfo == null)
            {
                return;
            }

            // The value is copied by reference, so after this the stored and edited objects share
            // that property value.
            object newPropValue = newPropInfo.GetValue(newParameters, null);
            currPropInfo.SetValue(currentParameters, newPropValue, null);
        }

        private T GetValidElementParameters<T>(T currentParameters)
        {
            bool emptyParms = true;

            // Checks every public property. One non-null value is enough to keep the group.
            foreach (PropertyInfo propInfo in currentParameters.GetType().GetProperties())
            {
                if (propInfo.GetValue(currentParameters, null) != null)
                {
                    emptyParms = false;
                    break;
                }
            }

            if (emptyParms)
            {
                // A group whose properties are all null becomes null in the scenario. For example,
                // clearing every field of a cost group removes that group from the element.
                return default(T);
            }
            
            return currentParameters;
        }
    }
}
