/*
 * Declares building a Definitions object from a model, a diagram and either one scenario or a list
 * of scenarios. ExportPAF takes a file name for its output.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Interfaces.Simulation
{
    public interface IDefinitionsAdapter
    {
        void ExportPAF(DiagramModel diagramModel, Collaboration diagram, Scenario scenario, string fileName);
        Definitions GeneratePAF(DiagramModel diagramModel, Collaboration diagram, Scenario scenario);
        Definitions GeneratePAF(DiagramModel diagramModel, Collaboration diagram, System.Collections.Generic.List<Scenario> scenarios);
    }
}
