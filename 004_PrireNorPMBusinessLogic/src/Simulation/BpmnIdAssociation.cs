using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Simulation
{
    /// <summary>
    /// Brings the data associations of a collaboration in line with its drawn association connectors
    /// before the BPMN definitions of a simulation run are built: each association between a data
    /// element and a task, event or sequence flow gives the matching data input or output; and each
    /// sequence flow's and data association's sourceRef/targetRef, and each gateway's default, name
    /// their elements by the BPMN ids just generated, at every subprocess level (an opened model holds
    /// the elements' Guids there, which are no ids in the file).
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
            // The elements of every subprocess level (GetElements flattens the first one only).
            var elements = BPMN20ModelUtil.GetElementsWithoutSubprocesElements(collaboration, false);
            elements.AddRange(BPMN20ModelUtil.GetSubProcesses(elements, true).SelectMany(subProcess => subProcess.GraphicalElements));
            foreach (SequenceFlow sequenceFlow in elements.OfType<SequenceFlow>())
            {
                sequenceFlow.SourceRef = sequenceFlow.Source?.BpmnId;
                sequenceFlow.TargetRef = sequenceFlow.Target?.BpmnId;
            }
            foreach (IGatewayWithDefaultSequenceFlow gateway in elements.OfType<IGatewayWithDefaultSequenceFlow>())
            {
                gateway.Default = gateway.DefaultSequenceFlow?.BpmnId;
            }
            foreach (DataAssociation dataAssociation in elements.OfType<IFlowNodeWithDataInputs>().SelectMany(node => node.DataInputAssociations).Cast<DataAssociation>()
                .Concat(elements.OfType<IFlowNodeWithDataOutputs>().SelectMany(node => node.DataOutputAssociations)))
            {
                dataAssociation.SourceRef = new[] { dataAssociation.Source?.BpmnId };
                dataAssociation.TargetRef = dataAssociation.Target?.BpmnId;
            }
        }
    }
}
