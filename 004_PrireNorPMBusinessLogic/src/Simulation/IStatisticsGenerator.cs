using System;
using System.Xml;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Simulation
{
    /// <summary>
    /// Generates the statistics of all the simulation results. 
    /// </summary>
    public interface IStatisticsGenerator
    {

        /// <summary>
        /// Creates the statistics of an element.
        /// </summary>
        /// <param name="diagramModel">The diagram model.</param>
        /// <param name="collaboration">The collaboration.</param>
        /// <param name="idDictionary">The id dictionary.</param>
        /// <param name="elementData">The element data.</param>
        /// <param name="composeId">The compose id.</param>
        /// <returns>The element statistics.</returns>
        ElementStatistics CreateElementStatistics(DiagramModel diagramModel, 
            Collaboration collaboration, IdDictionary idDictionary, string elementData, string composeId);

        /// <summary>
        /// Gets all the statistics of an specific scenario.
        /// </summary>
        /// <param name="diagramModel">The diagram model.</param>
        /// <param name="collaboration">The collaboration.</param>
        /// <param name="scenario">The scenario to be queried.</param>
        /// <param name="idDictionary">The id dictionary.</param>
        /// <param name="xmlDocument">The XML document.</param>
        /// <returns>All the statistics of a given scenario.</returns>
        SimulationResults GetAllSimulationResults(
            DiagramModel diagramModel, Collaboration collaboration, Scenario scenario, IdDictionary idDictionary, XmlDocument xmlDocument);

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="collaboration">The collaboration.</param>
        /// <param name="elementId">The element id</param>
        /// <returns>The element type requested</returns>
        GraphicalElementBase GetElement(Collaboration collaboration, Guid elementId);

        /// <summary>
        /// Gets the element id.
        /// </summary>
        /// <param name="idDictionary">The id dictionary.</param>
        /// <param name="composeId">The element id.</param>
        /// <returns>The GUID of an element requested</returns>
        Guid? GetElementId(IdDictionary idDictionary, string composeId);

    }
}
