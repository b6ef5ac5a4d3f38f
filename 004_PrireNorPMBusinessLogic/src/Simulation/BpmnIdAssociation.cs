using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Simulation
{
    /// <summary>
    /// Brings the data associations of a collaboration in line with its drawn association connectors
    /// before the BPMN definitions of a simulation run are built: each association between a data
    /// element and a task, event or sequence flow gives the matching data input or output; and each
    /// sequence flow's sourceRef/targetRef names its ends by the BPMN ids just generated (an opened
    /// model's flows hold their ends' Guids there, which are no ids in the file).
    /// (The persistence part names a class of this name for the same step; none is in the tree.)
    /// </summary>
    public static class BpmnIdAssociation
    {
        public static void GenerateCollaborationAssociations(Collaboration collaboration)
        {
            foreach (Association association in BPMN20ModelUtil.GetElements(collaboration).OfType<Association>())
            {
                BPMN20ModelUtil.UpdateAssociationDataInputDataOutputs(association);
            }
            foreach (SequenceFlow sequenceFlow in BPMN20ModelUtil.GetElements(collaboration).OfType<SequenceFlow>())
            {
                sequenceFlow.SourceRef = sequenceFlow.Source?.BpmnId;
                sequenceFlow.TargetRef = sequenceFlow.Target?.BpmnId;
            }
        }
    }
}
