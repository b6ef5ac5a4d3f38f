/*
 * Gathers the data sent as JSON to the resources editor: resource definitions, the calendar
 * definitions for those resources, the template label texts and a flag saying whether calendars
 * are shown.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Definitions
{
	class ResourcesSimulationParametersDefinition
	{
		[JsonProperty(PropertyName = "resourcesDefinitions")]
		public List<ResourceDefinition> ResourcesDefinitions
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "resourcesCalendarsDefinitions")]
		public List<CalendarDefinition> ResourcesCalendarsDefinitions
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "templateTexts")]
		public ResourcesTemplateTexts TemplateTexts
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "showCalendars")]
		public bool ShowCalendars
		{
			get;
			set;
		}
	}
}
