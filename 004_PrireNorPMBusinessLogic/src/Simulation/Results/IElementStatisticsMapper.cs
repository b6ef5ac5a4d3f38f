using System.Xml;
using PrireNor.PM.BusinessEntities.Simulation.Results;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// Responsible for mapping the XML node element in XML results to the statistics in entity.
    /// </summary>
    internal interface IElementStatisticsMapper
    {
        /// <summary>
        /// Gets the statistics from an specific elementNode.
        /// </summary>
        /// <param name="elementNode">The element node.</param>
        /// <returns>An element statistics object filled with the data found.</returns>
        ElementStatistics GetStatistics(XmlNode elementNode);
    }
}
