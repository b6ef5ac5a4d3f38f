/*
 * Declares diagram import and export for a settable ApplicationType. Import takes a file path and
 * a model and returns a Collaboration. The two Export overloads write to exportPath, one from the
 * model alone and one from the model with a chosen diagram.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IInteropManager
    {
        ApplicationType ApplicationType { get; set; }
        Collaboration Import(string filePath, DiagramModel model);
        void Export(DiagramModel model, string exportPath);
        void Export(DiagramModel model, string exportPath, Collaboration diagram);
        void SetCustomArtifactTypes(CustomArtifactTypeCollection customArtifactTypes);
    }
}
