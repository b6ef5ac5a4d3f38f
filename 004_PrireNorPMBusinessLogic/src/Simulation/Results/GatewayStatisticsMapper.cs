/*
 * Builds a GatewayStatistics from one gateway result node of the simulation XML, serving as the
 * IElementSpecificsStatisticsMapper for gateways. Five token counts are parsed as 64-bit integers,
 * and the total wait time is parsed as a double rounded to two decimals.
 */
using PrireNor.PM.BusinessEntities.Simulation.Results;
using System;
using System.Xml;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// Maps the XML statistics of a gateway (split or join junction) node.
    /// Each statistic is read from the attribute named as the property in camel case; a missing
    /// attribute leaves it at its default.
    /// </summary>
    internal class GatewayStatisticsMapper : IElementSpecificsStatisticsMapper
    {
        public ElementStatistics GetStatistics(XmlNode gatewayNode)
        {
            GatewayStatistics statistics = new GatewayStatistics();
            // A node with no attribute collection, such as a non-element node, gives statistics
            // with every value at its default.
            if (gatewayNode.Attributes != null)
            {
                if (gatewayNode.Attributes["numberOfTokensCompleted"] != null)
                {
                    // Parsing follows the current culture and throws on text that is not a whole
                    // number, such as 3.5, which ends the whole mapping.
                    statistics.NumberOfTokensCompleted = Convert.ToInt64(gatewayNode.Attributes["numberOfTokensCompleted"].Value);
                }
                if (gatewayNode.Attributes["numberOfTokensStarted"] != null)
                {
                    statistics.NumberOfTokensStarted = Convert.ToInt64(gatewayNode.Attributes["numberOfTokensStarted"].Value);
                }
                if (gatewayNode.Attributes["numberOfTokensDiscarded"] != null)
                {
                    statistics.NumberOfTokensDiscarded = Convert.ToInt64(gatewayNode.Attributes["numberOfTokensDiscarded"].Value);
                }
                if (gatewayNode.Attributes["numberOfTokensCurrent"] != null)
                {
                    statistics.NumberOfTokensCurrent = Convert.ToInt64(gatewayNode.Attributes["numberOfTokensCurrent"].Value);
                }
                if (gatewayNode.Attributes["totalTokenWaitTime"] != null)
                {
                    // Math.Round rounds halves to even by default, so 0.125 becomes 0.12 and 0.375
                    // becomes 0.38.
                    statistics.TotalTokenWaitTime = Math.Round(Convert.ToDouble(gatewayNode.Attributes["totalTokenWaitTime"].Value), 2);
                }
                if (gatewayNode.Attributes["numberOfTokensTerminated"] != null)
                {
                    statistics.NumberOfTokensTerminated = Convert.ToInt64(gatewayNode.Attributes["numberOfTokensTerminated"].Value);
                }
            }
            return statistics;
        }
    }
}
