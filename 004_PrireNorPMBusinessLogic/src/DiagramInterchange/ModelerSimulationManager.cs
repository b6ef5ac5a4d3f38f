/*
 * Builds a simulation diagram from a collaboration and its active analysis scenario: it assigns
 * BPMN ids, generates associations, adapts the result into BPMN 2.0 definitions, serializes them
 * to XML and saves that XML under a SimulationExecution folder in the model's temp path before
 * returning it.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.DiagramInterchange;

namespace PrireNor.PM.BusinessLogic.DiagramInterchange
{
    public class ModelerSimulationManager
    {
        private Collaboration _collaboration;
        private DefinitionsAdapter _definitionsAdapter;
        private string _modelTempPath;

        /// <summary>
        /// With this constructor the collaboration stays null, so RunSimulation returns null
        /// without doing any work.
        /// </summary>
        public ModelerSimulationManager()
        {
            _definitionsAdapter = new DefinitionsAdapter();
        }

        public ModelerSimulationManager(
                Collaboration collaboration,
                string modelTempPath)
        {
            _modelTempPath = modelTempPath;
            _collaboration = collaboration;
            _definitionsAdapter = new DefinitionsAdapter();
        }

        public XmlDocument RunSimulation()
        {
            XmlDocument result = null;

            // Without a collaboration or its process analysis data, nothing is generated or
            // written and the method returns null.
            if (_collaboration != null && _collaboration.ProcessAnalysisData != null)
            {
                // Assign correct BPMNIds
                IdManager idManager = new IdManager();
                // Ids are assigned first because the association and definitions steps below run
                // on the same collaboration afterwards.
                idManager.GenerateBpmnIds(_collaboration);

                // Create the document
                try
                {
                    // Generate the associations
                    BpmnIdAssociation.GenerateCollaborationAssociations(_collaboration);

                    // Build Definitions
                    PrireNor.PM.BusinessEntities.BPMN20.Definitions definitions
                        = _definitionsAdapter.GeneratePAF(_collaboration, _collaboration.ProcessAnalysisData.GetActiveScenario());

                    // Serialize BPMN20.Definitions to XML document
                    XmlDocument document = DISerializationUtil.Serialize(definitions);

                    // Create simulate folder if not exist                    
                    string bpmnFolderPath = Path.Combine(_modelTempPath, "SimulationExecution");
                    // For a temp path of C:\tmp the file becomes
                    // C:\tmp\SimulationExecution\BPMNSimulationDiagram.xml.
                    string simDataFile = Path.Combine(bpmnFolderPath, "BPMNSimulationDiagram.xml");

                    if (!Directory.Exists(bpmnFolderPath))
                    {
                        Directory.CreateDirectory(bpmnFolderPath);
                    }

                    // Any file from an earlier run at this path is removed before the new document
                    // is saved.
                    if (File.Exists(simDataFile))
                    {
                        File.Delete(simDataFile);
                    }

                    // Save Model
                    document.Save(simDataFile);
                    // The saved document is also returned, so callers receive the same XML that
                    // was written to disk.
                    result = document;

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return result;
        }
    }

}
