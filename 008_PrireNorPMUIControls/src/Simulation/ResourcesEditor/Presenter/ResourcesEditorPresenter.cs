/*
 * Presenter for the resources editor. Initialize creates the internal presentation model that
 * wraps the public one. Refresh then maps the public model's diagram resources, the current
 * scenario's calendars and the preferred simulation level into parameter definitions and values,
 * and pushes them to the view. Edits made in the view flow back through UpdateResourceParameters,
 * which writes them into the current scenario. ShowCalendarsEditor and PerformEditModelResources
 * each save edits, raise their event and refresh, in that order.
 */
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;
using System;
using System.Linq;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.View;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter.Mappers;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls.Simulation.CommonServices;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter
{
	internal class ResourcesEditorPresenter : 
        AbstractPresenter<IResourcesEditorViewInternal, ResourcesEditorPresentationModel,
				          ResourcesEditorPresentationModelInternal, IResourcesEditorPresenter, ResourcesEditorPresenter>, 
        IResourcesEditorPresenter
	{
		public const string DefaultCalendarId = "__DEFAULT__CALENDAR__";
        private IBPSimResourcesToViewModelMapper _resourcesToDefinitionsMapper;
        private IViewModelToBPSimResourcesMapper _viewModelToResourcesMapper;
        private ISimulationPreferences _simulationPreferences;
        private IDistributionsTemplateTextsService _distributionsTemplateTextsService;

        /// <summary>
        /// The view comes first and is passed to the base presenter; the mappers and services are
        /// kept for Refresh and UpdateResourceParameters.
        /// </summary>
        public ResourcesEditorPresenter([Prirenor.Injection.Attributes.Assisted]IResourcesEditorViewInternal view
            , IBPSimResourcesToViewModelMapper resourcesToDefinitionsMapper
            , IViewModelToBPSimResourcesMapper viewModelToResourcesMapper
            , ISimulationPreferences simulationPreferences
            , IDistributionsTemplateTextsService distributionsTemplateTextsService)
			: base(view)
		{
            _resourcesToDefinitionsMapper = resourcesToDefinitionsMapper;
            _viewModelToResourcesMapper = viewModelToResourcesMapper;
            _simulationPreferences = simulationPreferences;
            _distributionsTemplateTextsService = distributionsTemplateTextsService;
		}
		       
        public override void Initialize()
        {
            // Must run before Refresh or UpdateResourceParameters, since both dereference
            // _presentationModel.
            _presentationModel = new ResourcesEditorPresentationModelInternal();

            // Use the public PM as part of Internal PM (allow Processes to preserve during Refresh)
            _presentationModel.PublicModel = new ResourcesEditorPresentationModel();
        }

		public override void Refresh()
		{
            // Needs PublicModel.DiagramModelResources and CurrentScenario to be set first; the
            // definitions depend on the current simulation level.
            _presentationModel.ParametersDefinition = _resourcesToDefinitionsMapper.GetDefinitions(_presentationModel.PublicModel.DiagramModelResources,
                                                                                                        _presentationModel.PublicModel.CurrentScenario.Calendars,
                                                                                                        _simulationPreferences.SimulationLevel);

            // Values are read from the scenario against the definitions, so the definitions must
            // be built first.
            _presentationModel.ParametersValues = _resourcesToDefinitionsMapper.GetValues(_presentationModel.PublicModel.CurrentScenario,
                                                                                            _presentationModel.ParametersDefinition);
                      
            // The calendar section is shown only when the simulation level is Scenario.
            _presentationModel.ParametersDefinition.ShowCalendars = _simulationPreferences.SimulationLevel == SimulationLevel.Scenario;
            
            // The view receives the model before RefreshView so that it redraws from current data.
            _view.PresentationModelInternal = _presentationModel;
			_view.RefreshView();
		}

        // This method is called from View when editing resource Editors
        public void UpdateResourceParameters()
        {
            // Stores the view's current values first, and the mapper then writes those same values
            // into the scenario.
            _presentationModel.ParametersValues = _view.GetCurrentParameterValues();

            // Map and update resource level
            _viewModelToResourcesMapper.UpdateResources(_presentationModel.PublicModel.CurrentScenario,
                                                        _presentationModel.ParametersValues);
        }

        public event EventHandler EditModelResources;

        public void ShowCalendarsEditor()
        {
            // Saving first lets event handlers see the edits in the scenario; the final Refresh
            // reloads anything the handlers changed.
            UpdateResourceParameters();
            OnShowCalendarsEditorEvent();
            Refresh();
        }

        private void OnShowCalendarsEditorEvent()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list, even if a subscriber detaches in between.
            EventHandler handler = this.ShowCalendarsEditorEvent;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }

        }

        public void PerformEditModelResources()
        {
            // Follows the same save, raise and refresh order as ShowCalendarsEditor.
            UpdateResourceParameters();
            OnEditModelResources();
            Refresh();
        }

        private void OnEditModelResources()
        {
            EventHandler handler = this.EditModelResources;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public event EventHandler ShowCalendarsEditorEvent;
    }
}
