/*
 * Reads the five token-count attributes of an intermediate event's XML node into a new
 * IntermediateEventStatistics and returns it as an ElementStatistics. Each attribute is optional.
 * A missing attribute leaves its count at the value the new object starts with.
 */
using PrireNor.PM.BusinessEntities.Simulation.Results;
using System;
using System.Linq;
using System.Xml;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// Is an object to map xml statistics into appropiate statistics class inherited from element statistics
    /// </summary>
    internal class IntermediateEventStatisticsMapper : IElementSpecificsStatisticsMapper
    {
        /// <summary>
        /// Values are parsed with Convert.ToInt32, so a non-numeric value throws FormatException
        /// and one outside the Int32 range throws OverflowException; neither is caught here.
        /// </summary>
        public  ElementStatistics GetStatistics(XmlNode intermediateNode)
        {
            IntermediateEventStatistics m_IntermediateEventStatistics = new IntermediateEventStatistics();
            // Attributes is null for XmlNode kinds that are not elements, such as text nodes; such
            // a node yields a statistics object with no counts set.
            if (intermediateNode.Attributes != null)
            {
                if (intermediateNode.Attributes["numberOfTokensCompleted"] != null)
                {
                    // For example, numberOfTokensCompleted="12" sets NumberOfTokensCompleted to
                    // 12.
                    m_IntermediateEventStatistics.NumberOfTokensCompleted = Convert.ToInt32(intermediateNode.Attributes["numberOfTokensCompleted"].Value);
                }
                if (intermediateNode.Attributes["numberOfTokensCurrent"] != null)
                {
                    m_IntermediateEventStatistics.NumberOfTokensCurrent = Convert.ToInt32(intermediateNode.Attributes["numberOfTokensCurrent"].Value);
                }
                if (intermediateNode.Attributes["numberOfTokensFailed"] != null)
                {
                    m_IntermediateEventStatistics.NumberOfTokensFailed = Convert.ToInt32(intermediateNode.Attributes["numberOfTokensFailed"].Value);
                }
                if (intermediateNode.Attributes["numberOfTokensStarted"] != null)
                {
                    m_IntermediateEventStatistics.NumberOfTokensStarted = Convert.ToInt32(intermediateNode.Attributes["numberOfTokensStarted"].Value);
                }
                if (intermediateNode.Attributes["numberOfTokensTerminated"] != null)
                {
                    m_IntermediateEventStatistics.NumberOfTokensTerminated = Convert.ToInt32(intermediateNode.Attributes["numberOfTokensTerminated"].Value);
                }
            }
            return m_IntermediateEventStatistics;
        }
    }
}
