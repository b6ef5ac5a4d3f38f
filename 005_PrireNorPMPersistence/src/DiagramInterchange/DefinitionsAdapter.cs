using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces.Simulation;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.Persistence.DiagramInterchange
{
    /// <summary>
    /// A transient lifetime gives every resolve a new adapter instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DefinitionsAdapter : IDefinitionsAdapter 
    {
        private ISignalEventsInitializer _signalEventsInitializer;
        
        public DefinitionsAdapter(ISignalEventsInitializer signalEventsInitializer)
        {
            this._signalEventsInitializer = signalEventsInitializer;
        }

        #region IDefinitionsAdapter members

        /// <summary>
        /// Serializes the processes with its corresponding diagram interchange into the specified file
        /// </summary>
        /// <param name="definitions"></param>
        /// <param name="fileName">The file name to serialize in</param>
        public void ExportPAF(DiagramModel diagramModel, Collaboration diagram, Scenario scenario, string fileName)
        {
            // DISerializationUtil.Serialize throws when schema validation fails, and in that case
            // no file is written.
            Definitions Pafs = GeneratePAF(diagramModel, diagram, scenario);
            DISerializationUtil.Serialize(Pafs, fileName);
        }

        /// <summary>
        /// Generate the PAF files for every BPSim scenario on the diagram.    
        /// </summary>
        /// <param name="diagramModel">The diagram model.</param>
        /// <param name="diagram">The diagram to export.</param>
        /// <param name="scenario">The scenario name.</param>
        /// <returns></returns>
        /// <remarks>Generates only one PAF file for the scenario, only if it exists</remarks>
        public Definitions GeneratePAF(DiagramModel diagramModel, Collaboration diagram, Scenario scenario)
        {
            // InitializeDefinitions changes gateway directions and link event names on the diagram
            // itself, not on a copy.
            Definitions paf = InitializeDefinitions(diagramModel, diagram);

            if (scenario != null)
            {
                //Save definitions scenarios
                List<Scenario> lstScenarios = new List<Scenario>();
                // The scenario list is copied here because its contents are cleared below; the
                // copy is assigned back afterwards.
                lstScenarios.AddRange(diagram.BPSimData.Scenarios);
            
                // An empty id or name is filled in on the caller's scenario object itself, before
                // it is cloned.
                if(string.IsNullOrEmpty(scenario.Id))
                    scenario.Id = "default";

                if (string.IsNullOrEmpty(scenario.Name))
                    scenario.Name = "Scenario";

                // The clone is filtered so removing stale element parameters leaves the caller's
                // scenario unchanged.
                Scenario currentScenario = (Scenario)scenario.Clone();
                RemoveMissingElements(diagramModel, diagram, currentScenario);

                // BPSimData is briefly narrowed to this one scenario so the relationship
                // serializes only it; an exception before the restore line leaves the diagram
                // holding just this scenario.
                diagram.BPSimData.Scenarios.Clear();
                diagram.BPSimData.Scenarios.Add((Scenario)currentScenario);

                Relationship bpSimRelationship = GenerateRelationShip(paf.BpmnId, diagram.BPSimData);

                if (bpSimRelationship != null)
                {
                    paf.Relationships.Add(bpSimRelationship);
                }

                //Restore definitions scenarios
                diagram.BPSimData.Scenarios = lstScenarios;
            }

            return paf;
        }

        /// <summary>
        /// Same as the single-scenario overload, but every given scenario is exported; unlike that
        /// overload, ids and names are not defaulted and null elements are not skipped.
        /// </summary>
        public Definitions GeneratePAF(DiagramModel diagramModel, Collaboration diagram, List<Scenario> scenarios)
        {
            Definitions paf = InitializeDefinitions(diagramModel, diagram);

            //Save definitions scenarios
            List<Scenario> lstScenarios = new List<Scenario>();
            lstScenarios.AddRange(diagram.BPSimData.Scenarios);

            // The diagram's own scenarios are cleared so only the filtered clones below are
            // serialized.
            diagram.BPSimData.Scenarios.Clear();

            foreach (Scenario scenario in scenarios)
            {
                Scenario currentScenario = (Scenario)scenario.Clone();
                RemoveMissingElements(diagramModel, diagram, currentScenario);
                diagram.BPSimData.Scenarios.Add((Scenario)currentScenario);
            }

            Relationship bpSimRelationship = GenerateRelationShip(paf.BpmnId, diagram.BPSimData);

            if (bpSimRelationship != null)
            {
                paf.Relationships.Add(bpSimRelationship);
            }

            //Restore definitions scenarios
            diagram.BPSimData.Scenarios = lstScenarios;

            return paf;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initialize definitions element to be 
        /// centain format to be exported
        /// </summary>
        /// <param name="diagramModel"></param>
        /// <param name="diagram"></param>
        /// <returns></returns>
        private Definitions InitializeDefinitions(DiagramModel diagramModel, Collaboration diagram)
        {
            //Change the values to use in the generation of Pafs
            UpdateCollaborationProperties(diagram);

            // The target namespace ends with the generated id, so each export gets its own
            // namespace.
            Definitions definitions = new Definitions();
            definitions.BpmnId = GenerateDefinitionBpmnId();
            definitions.TargetNamespace = GetDefintionsTargetNamespace() + definitions.BpmnId;
            //Setting up signal definitions
            _signalEventsInitializer.DefineSignals(definitions, diagram);

            //First add the DataStores
            definitions.Elements.AddRange(diagram.DataStore);
            // The order of the Elements collection is kept in the output: data stores and
            // resources first, then processes, then the collaboration last.
            definitions.Elements.AddRange(diagramModel.Resources);

            //Then we add the processs            
            diagram.Participants.ForEach(
                p => definitions.Elements.Add(this.GetProcessValidPAF(p.Process))
                );

            //And finally the diagram
            //Making sure the diagram is the last
            //element in the Elements collection
            definitions.Elements.Add(diagram);

            //Start generating diagram interchange document
            GraphicalDiagramInterchangeAdapter gdiAdapter = new GraphicalDiagramInterchangeAdapter();
            // The interchange diagram is generated after the collaboration properties are updated,
            // so it reflects those changes.
            definitions.Diagrams.Add(gdiAdapter.GenerateInterghangeDiagramDocument(diagram));

            //Return a new definitions object
            //that is readly to be seriealized
            return definitions;
        }

        /// <summary>
        /// Works on a clone so the diagram keeps its PrireNorArtifact items; they are left out of
        /// the export with every association that starts or ends at one.
        /// </summary>
        private Process GetProcessValidPAF(Process sourceProcess)
        {
            ElementCollection<Artifact> filteredArtifacts = new ElementCollection<Artifact>();

            //Filter the elements 
            Process targetProcess = (Process)sourceProcess.Clone();

            //Make a list of all the artifacts that have to be deleted
            List<Guid> artifactIds = new List<Guid>();

            // PrireNorArtifact items are not added to filteredArtifacts; their ids are kept so the
            // linked associations can be removed next.
            foreach (Artifact artifact in targetProcess.Artifacts)
            {
                if (!(artifact is PrireNorArtifact))
                    filteredArtifacts.Add(artifact);
                else
                    artifactIds.Add(artifact.Id);
            }

            //Remove the artifactos
            foreach (Guid artifactId in artifactIds)
            {
                // Associations point at a removed artifact through Source or Target, so both ends
                // are checked.
                filteredArtifacts.RemoveAll(
                        AssociationWithSource => AssociationWithSource is Association
                            && ((Association)AssociationWithSource).Source.Id.Equals(artifactId));

                filteredArtifacts.RemoveAll(
                        AssociationWithTarget => AssociationWithTarget is Association
                            && ((Association)AssociationWithTarget).Target.Id.Equals(artifactId));
            }
            targetProcess.Artifacts = filteredArtifacts;

            return targetProcess;

        }

        /// <summary>
        /// A date plus a five-digit number, for example "_" + "20240115" + "00042" gives
        /// "_2024011500042". Two calls in the same millisecond share a seed and give the same id.
        /// </summary>
        private string GenerateDefinitionBpmnId()
        {
            Random rand = new Random(DateTime.Now.Millisecond);
            int value = rand.Next(1, 10000);
            return "_" + DateTime.Now.ToString("yyyyMMdd") + value.ToString("00000");
        }

        private string GetDefintionsTargetNamespace()
        {
            return "http://www.processmodeler.example/definitions/";
        }

        /// <summary>
        /// SimulationLevelSpecified is set on the caller's BPSimData and stays false after this
        /// call.
        /// </summary>
        private Relationship GenerateRelationShip(string definitionsBpmnId,BPSimData bpSimData)
        {
            bpSimData.SimulationLevelSpecified = false;
            // Create extension element with all BPSimData serialized
            ExtensionElements extensionElem = new ExtensionElements();  
            XmlDocument xmlBpSimData = DISerializationUtil.Serialize(bpSimData);
            extensionElem.AnyElements = new XmlElement[] { xmlBpSimData.DocumentElement };

            Relationship bpSimRelationship = new Relationship();
            // The relationship type is the CLR class name, and source and target are both the
            // definitions id, tying the simulation data to the whole document.
            bpSimRelationship.Type = bpSimData.GetType().Name;
            bpSimRelationship.Source.Add(definitionsBpmnId);
            bpSimRelationship.Target.Add(definitionsBpmnId);
            bpSimRelationship.ExtensionElements = extensionElem;

            return bpSimRelationship;
        }

        /// <summary>
        /// Modifies the initial diagram properties for the methods related to the generation of pafs
        /// </summary>
        /// <param name="diagram">Collaboration object contains the reference to diagram</param>
        private void UpdateCollaborationProperties(Collaboration diagram)
        {
            List<GraphicalElementBase> elements = new List<GraphicalElementBase>();
            // Subprocess children are added ahead of their parent so gateways and link events
            // inside subprocesses are updated as well.
            elements = this.GetSecondLevelSubprocessesElements(BPMN20ModelUtil.GetElements(diagram));
            foreach (GraphicalElementBase elem in elements)
            {
                //Update the Gateway direction
                Gateway gateway = elem as Gateway;
                if (gateway != null)
                    UpdateExclusiveGateway(gateway);

                // Both link event updates run on every element; each one ignores elements of other
                // types.
                UpdateIntermediateThrowLinkEvent(elem);
                UpdateIntermediateCatchLinkEvent(elem);
            }
        }

        /// <summary>
        /// Adds an additional list with the second sub-processes element, to be treated in the same way as the initial list
        /// </summary>
        /// <param name="initialElementsList">List with initial elements of the diagram</param>
        /// <returns>Returns the new list containing the second sub-processes lists too</returns>
        /// <remarks>It only loops one level of sub-processes</remarks>
        private List<GraphicalElementBase> GetSecondLevelSubprocessesElements(List<GraphicalElementBase> initialElementsList)
        {
            List<GraphicalElementBase> subprocessesElements = new List<GraphicalElementBase>();

            //Looking for sub-procesess into all the elements
            foreach (GraphicalElementBase elem in initialElementsList)
            {
                if (elem is SubProcess)
                {
                    SubProcess subProcess = (SubProcess)elem;

                    //Only add subprocess' children to the general list, if the subprocess has children
                    if (subProcess.GraphicalElements.Count > 0 &&
                        initialElementsList.FindAll(e => e.Id.ToString() == subProcess.GraphicalElements[0].Id.ToString()).Count == 0)
                        subprocessesElements.AddRange(GetSubprocessElements(subProcess.GraphicalElements));
                }

                subprocessesElements.Add(elem);
            }
            return subprocessesElements;
        }

        private static List<GraphicalElementBase> GetSubprocessElements(List<GraphicalElementBase> graphicalElements)
        {
            List<GraphicalElementBase> elements = new List<GraphicalElementBase>();

            foreach (GraphicalElementBase elem in graphicalElements)
            {
                //Update subprocess elements just one level deep
                if (elem is SubProcess && (elem as SubProcess).GraphicalElements.Count > 0)
                    elements.AddRange(GetSubprocessElements((elem as SubProcess).GraphicalElements));

                elements.Add(elem);
            }

            return elements;
        }

        /// <summary>
        /// Updates the source value of the intermediate catch link event
        /// </summary>
        /// <param name="element">GraphicalElementBase object that is expected to be a sourceintermediate catch link event</param>
        private static void UpdateIntermediateCatchLinkEvent(GraphicalElementBase element)
        {
            IntermediateCatchEvent intermediateCatchEvent = element as IntermediateCatchEvent;

            if (intermediateCatchEvent != null &&
                intermediateCatchEvent.ElementType == ElementType.LinkIntermediateEvent && intermediateCatchEvent.EventDefinitions.Count > 0)
            {
                LinkEventDefinition eventDefinition = intermediateCatchEvent.EventDefinitions[0] as LinkEventDefinition;
                if (eventDefinition != null)
                {
                    // The link definition takes the event's display name, the name used to pair
                    // throw and catch link events.
                    eventDefinition.DisplayName = intermediateCatchEvent.DisplayName;
                }
            }
        }

        /// <summary>
        /// Updates the target value of the intermediate throw link event
        /// </summary>
        /// <param name="element">GraphicalElementBase object that is expected to be a target intermediate throw link event</param>
        private static void UpdateIntermediateThrowLinkEvent(GraphicalElementBase element)
        {
            IntermediateThrowEvent intermediateThrowEvent = element as IntermediateThrowEvent;

            if (intermediateThrowEvent != null &&
                intermediateThrowEvent.ElementType == ElementType.LinkIntermediateEvent && intermediateThrowEvent.EventDefinitions.Count > 0)
            {
                LinkEventDefinition eventDefinition = intermediateThrowEvent.EventDefinitions[0] as LinkEventDefinition;
                if (eventDefinition != null)
                {
                    eventDefinition.DisplayName = intermediateThrowEvent.DisplayName;
                }
            }
        }

        /// <summary>
        /// Direction is set for every gateway type, not just exclusive ones. Example: 3 in and 1
        /// out gives Converging; 1 in and 3 out gives Diverging; 2 in and 2 out, or 1 and 1, gives
        /// Mixed. With no flows on a side, the existing direction is kept.
        /// </summary>
        private void UpdateExclusiveGateway(Gateway gateway)
        {
            int sequenceFlowsIn = 0;
            int sequenceFlowsOut = 0;

            if (gateway.IncomingSequenceFlows != null)
            {
                sequenceFlowsIn = gateway.IncomingSequenceFlows.Count;
            }

            if (gateway.OutgoingSequenceFlows != null)
            {
                sequenceFlowsOut = gateway.OutgoingSequenceFlows.Count;
            }

            if (sequenceFlowsIn > 1 && sequenceFlowsOut == 1)
            {
                gateway.GatewayDirection = GatewayDirection.Converging;
            }
            else if (sequenceFlowsIn == 1 && sequenceFlowsOut > 1)
            {
                gateway.GatewayDirection = GatewayDirection.Diverging;
            }
            else if (sequenceFlowsIn >= 1 && sequenceFlowsOut >= 1)
            {
                gateway.GatewayDirection = GatewayDirection.Mixed;
            }
        }

        private void RemoveMissingElements(DiagramModel diagramModel, Collaboration diagram, Scenario scenario)
        {
            if(diagramModel == null || diagram == null || scenario == null)
                return;

            // Iterates over an array copy so entries can be removed from the live collection
            // during the loop.
            ElementParameters[] arrEParameters = scenario.ElementParameters.ToArray();

            foreach (ElementParameters parameter in arrEParameters)
            {
                GraphicalElementBase element = BPMN20ModelUtil.GetElement(diagram, parameter.ElementRef);
                if(element == null)
                {
                    // A parameter is kept when its ElementRef names a diagram element or the
                    // BpmnId of a model resource; otherwise it is dropped.
                    if (diagramModel.Resources.Find(r => String.Compare(r.BpmnId, parameter.ElementRef) == 0) == null)
                        scenario.ElementParameters.Remove(parameter);
                }
            }
        }
    
        #endregion
    }
}
