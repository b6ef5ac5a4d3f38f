/*
 * Public presentation model of the resources editor, holding the simulation scenario being edited
 * and the resources of the diagram model.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.UI.Controls.Common.MVP;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Infragistics.Win;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel
{
    public class ResourcesEditorPresentationModel : IPresentationModel       
    {

        public Scenario CurrentScenario { get; set; }
        public ElementCollection<Resource> DiagramModelResources { get; set; }

    }

}
