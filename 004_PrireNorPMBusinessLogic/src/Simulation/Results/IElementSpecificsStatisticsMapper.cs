using System.Xml;
using PrireNor.PM.BusinessEntities.Simulation.Results;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// Responsible for mapping the XML node element specific statistics in XML results to the element specifics statistics in entity.
    /// </summary>
    internal interface IElementSpecificsStatisticsMapper
    {
        /// <summary>
        /// Gets the specific statistics from an specific elementNode.
        /// </summary>
        /// <param name="elementNode">The element node.</param>
        /// <returns>An element specifics statistics object filled with the data found.</returns>
        ElementStatistics GetStatistics(XmlNode elementNode);
    }
}
