/*
 * Turns an XML simulation report into a SimulationResults object. GetAllSimulationResults walks
 * the top-level report elements, and GenerateProcessElementStatistics walks the elements nested
 * inside them. For each node, CreateElementStatistics matches the node's name attribute to a
 * diagram element and asks the mapper to parse the node's XML. The facade merges each result into
 * the shared SimulationResults. Only after every node is merged are time-unit and cost statistics
 * derived from the scenario.
 */
using System;
using System.Xml;

using Prirenor.PM.BusinessEntities.Simulation.BPSim;

using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessLogic.Simulation.Results;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Simulation
{
    /// <summary>
    /// Provides methods to generate statistics for related simulation scenarios.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class StatisticsGenerator : IStatisticsGenerator
    {
        #region Fields

        /// <summary>
        /// Merges element statistics into the results and computes the scenario-wide time-unit and
        /// cost figures.
        /// </summary>
        ISimulationUtilFacade _simulationUtilFacade;
        /// <summary>
        /// Converts one XML node into ElementStatistics, or returns null when it does not recognise
        /// the node.
        /// </summary>
        IElementStatisticsMapper _elementStatisticsMapper;

        #endregion

        #region Constructors

        public StatisticsGenerator(
            ISimulationUtilFacade simulationUtilFacade,
            IElementStatisticsMapper elementStatisticsMapper)
        {
            _simulationUtilFacade = simulationUtilFacade;
            _elementStatisticsMapper = elementStatisticsMapper;
        }

        #endregion

        /// <summary>
        /// Creates a set of statistics for a particular element.
        /// </summary>
        /// <param name="diagramModel">Diagram model.</param>
        /// <param name="collaboration">Collaboration.</param>
        /// <param name="idDictionary">Diagram and simulation IDs dictionary.</param>
        /// <param name="elementData">The element's data.</param>
        /// <param name="composeId">Compose identification value.</param>
        /// <returns>The element statistics.</returns>
        public ElementStatistics CreateElementStatistics(DiagramModel diagramModel, Collaboration collaboration, IdDictionary idDictionary, string elementData, string composeId)
        {
            // A non-empty Guid from the dictionary means a collaboration element. Otherwise the
            // whole composeId, not just its last segment, is matched against resource BpmnIds.
            Guid? elementId = GetElementId(idDictionary, composeId);
            ElementStatistics elementStatistics = null;
            GraphicalElementBase element = null;
            if (elementId.HasValue && elementId.Value != Guid.Empty)
            {
                element = GetElement(collaboration, elementId.Value);
            }
            else
            {
                // The comparison is exact and case-sensitive; when no resource matches, element
                // stays null.
                element = diagramModel.Resources.Find(r => string.Compare(r.BpmnId, composeId) == 0);
            }

            // With no matching element, the XML is never parsed and null is returned, and that
            // null is still passed on to AddOrUpdateElementStatistics.
            if (element != null)
            {
                elementStatistics = GetElementStatistics(elementData);
                if (elementStatistics != null)
                {
                    // Set only after a successful parse, so both fields are filled whenever a
                    // non-null result is returned.
                    elementStatistics.ElementDisplayName = this.GetElementName(element);
                    elementStatistics.Element = element;
                }
            }

            return elementStatistics;
        }

        /// <summary>
        /// Gets the simulation results generated during the execution of the simulation tool.
        /// </summary>
        /// <param name="diagramModel">Diagram model.</param>
        /// <param name="collaboration">Collaboration.</param>
        /// <param name="scenario">BPSim scenario that was executed.</param>
        /// <param name="idDictionary">Diagram and simulation IDs dictionary.</param>
        /// <param name="xmlDocument">The simulation report.</param>
        /// <returns>The simulation results.</returns>
        public SimulationResults GetAllSimulationResults(DiagramModel diagramModel, Collaboration collaboration, Scenario scenario, IdDictionary idDictionary, XmlDocument xmlDocument)
        {
            SimulationResults simulationResults = new SimulationResults();
            ElementStatistics elementStatistics;
            // Only direct children of /model/elements are read here; deeper levels are reached
            // through the recursive call below. A node without a name attribute throws a
            // NullReferenceException.
            foreach (XmlNode n in xmlDocument.SelectNodes("/model/elements/element"))
            {
                elementStatistics = this.CreateElementStatistics(diagramModel, collaboration, idDictionary, n.OuterXml, n.Attributes["name"].Value);
                _simulationUtilFacade.AddOrUpdateElementStatistics(simulationResults, elementStatistics, collaboration);
                // The process walk runs after the node's own statistics are merged, so parent
                // entries enter the results before their children.
                this.GenerateProcessElementStatistics(diagramModel, collaboration, idDictionary, n, simulationResults);
            }

            // These two calls use the fully populated results, so they must stay after the loop.
            _simulationUtilFacade.GenerateTimeUnitElementStatistics(scenario, simulationResults);
            _simulationUtilFacade.CalculateCostStatistics(scenario, simulationResults);

            return simulationResults;
        }

        /// <summary>
        /// Gets the element from the collaboration.
        /// </summary>
        /// <param name="collaboration">The collaboration.</param>
        /// <param name="elementId">The element identifier.</param>
        /// <returns>Graphical element.</returns>
        public GraphicalElementBase GetElement(Collaboration collaboration, Guid elementId)
        {
            // The recursive search over collaboration elements comes first. Participants are tried
            // only when no element carries this id.
            GraphicalElementBase element = BPMN20ModelUtil.GetElementRecursive(collaboration, elementId);
            if (element != null)
            {
                return element;
            }

            Participant participant;
            BPMN20ModelUtil.GetProcess(collaboration, elementId, out participant);
            if (participant != null)
            {
                return participant;
            }

            return null;
        }

        /// <summary>
        /// Gets the diagram element's identifier.
        /// </summary>
        /// <param name="idDictionary">Diagram and simulation IDs dictionary.</param>
        /// <param name="composeId">Compose identification value.</param>
        /// <returns>The element's identifier.</returns>
        public Guid? GetElementId(IdDictionary idDictionary, string composeId)
        {
            if (!string.IsNullOrEmpty(composeId))
            {
                // Only the segment after the last dot is looked up. For example,
                // "Pool.Lane.abc_Task" becomes "abc_Task" and then "abc"; a composeId without dots
                // is used whole.
                string[] splittedId = composeId.Split('.');
                int lastItemindex = splittedId.Length - 1;
                string idValue = splittedId[lastItemindex];
                if (idValue.EndsWith("_Task"))
                {
                    // Replace removes every occurrence of "_Task", not only the trailing one, so
                    // "a_Taskb_Task" becomes "ab".
                    idValue = idValue.Replace("_Task", string.Empty);
                }

                // A missing key returns null, which makes the caller fall back to the resource
                // lookup.
                if (idDictionary.Contains(idValue))
                {
                    return idDictionary[idValue];
                }
            }

            return null;
        }

        /// <summary>
        /// Node paths are relative to processNode, so each call reads one nesting level below the
        /// node it receives.
        /// </summary>
        private void GenerateProcessElementStatistics(DiagramModel diagramModel, Collaboration collaboration, IdDictionary idDictionary, XmlNode processNode, SimulationResults simulationResults)
        {
            ElementStatistics elementStatistics;
            foreach (XmlNode n in processNode.SelectNodes("process/elements/element"))
            {
                elementStatistics = this.CreateElementStatistics(diagramModel, collaboration, idDictionary, n.OuterXml, n.Attributes["name"].Value);
                _simulationUtilFacade.AddOrUpdateElementStatistics(simulationResults, elementStatistics, collaboration);

                // Only nodes with this exact type string are descended into; nesting of any depth
                // is followed through recursion.
                if (n.Attributes["type"].Value.Equals("com.bradetec.lsim.simulation.core.Process"))
                {
                    this.GenerateProcessElementStatistics(diagramModel, collaboration, idDictionary, n, simulationResults);
                }
            }
        }

        /// <summary>
        /// Elements without a display name are labelled with their ElementType name instead.
        /// </summary>
        private string GetElementName(GraphicalElementBase element)
        {
            if (element != null)
            {
                if (string.IsNullOrEmpty(element.DisplayName))
                {
                    return element.ElementType.ToString();
                }
                else
                {
                    return element.DisplayName;
                }
            }

            return string.Empty;
        }

        private ElementStatistics GetElementStatistics(string elementData)
        {
            //If we don't find any parser in the right type of statistics, we return null.
            ElementStatistics resultObject = null;

            // elementData is a single node's OuterXml, so the document's children are just that
            // root element. LoadXml throws on malformed markup.
            XmlDocument xmlElement = new XmlDocument();
            xmlElement.LoadXml(elementData);
            foreach (XmlNode currentNode in xmlElement.ChildNodes)
            {
                // The first non-null result from the mapper wins; if it recognises no node, null
                // is returned.
                resultObject = _elementStatisticsMapper.GetStatistics(currentNode);
                if (resultObject != null)
                    break;
            }

            return resultObject;
        }
    }
}
