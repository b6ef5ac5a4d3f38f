/*
 * Internal presentation model of the resources editor that pairs the public model with the
 * resource simulation parameter definitions and their values; every member is a plain settable
 * property, so it holds no logic of its own.
 */
using PrireNor.PM.BusinessEntities.Common;
using Infragistics.Win;
using PrireNor.PM.Resources;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Common.MVP;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel
{
    internal class ResourcesEditorPresentationModelInternal : IPresentationModelInternal<ResourcesEditorPresentationModel>
    {
        public ResourcesEditorPresentationModelInternal()
        {
        }

        /// <summary>
        /// The public model this internal state belongs to; the caller assigns it, not the
        /// constructor.
        /// </summary>
        public ResourcesEditorPresentationModel PublicModel { get; set; }

        public ResourcesSimulationParametersDefinition ParametersDefinition { get; set; }
        public ResourcesSimulationParametersValue ParametersValues { get; set; }

    }
}
