using PrireNor.PM.BusinessEntities.Simulation.Results;
using System;
using System.Xml;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// Maps the XML statistics of a start event node.
    /// Each statistic is read from the attribute named as the property in camel case; a missing
    /// attribute leaves it at its default.
    /// </summary>
    internal class StartEventStatisticsMapper : IElementSpecificsStatisticsMapper
    {
        public ElementStatistics GetStatistics(XmlNode startEventNode)
        {
            StartEventStatistics statistics = new StartEventStatistics();
            if (startEventNode.Attributes != null)
            {
                if (startEventNode.Attributes["numberOfTokensCompleted"] != null)
                {
                    statistics.NumberOfTokensCompleted = Convert.ToInt64(startEventNode.Attributes["numberOfTokensCompleted"].Value);
                }
            }
            return statistics;
        }
    }
}
