/*
 * Builds a ResourceStatistics from one resource result node of the simulation XML, serving as the
 * IElementSpecificsStatisticsMapper for resources. Three counts are parsed as 64-bit integers. The
 * availability, utilisation, time, cost and interruption figures are parsed as doubles and rounded
 * to two decimals. Each attribute is checked and parsed on its own, so absent attributes are
 * skipped, but one unparsable value throws and no statistics are returned.
 */
using PrireNor.PM.BusinessEntities.Simulation.Results;
using System;
using System.Xml;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// Maps the XML statistics of a resource node.
    /// Each statistic is read from the attribute named as the property in camel case; a missing
    /// attribute leaves it at its default.
    /// </summary>
    internal class ResourceStatisticsMapper : IElementSpecificsStatisticsMapper
    {
        public ElementStatistics GetStatistics(XmlNode resourceNode)
        {
            ResourceStatistics statistics = new ResourceStatistics();
            // No attribute collection means a statistics object with every value at its default.
            if (resourceNode.Attributes != null)
            {
                if (resourceNode.Attributes["numberCompleted"] != null)
                {
                    // Accepts whole numbers only; 12.0 or an empty value throws a FormatException
                    // under the current culture.
                    statistics.NumberCompleted = Convert.ToInt64(resourceNode.Attributes["numberCompleted"].Value);
                }
                if (resourceNode.Attributes["numberStarted"] != null)
                {
                    statistics.NumberStarted = Convert.ToInt64(resourceNode.Attributes["numberStarted"].Value);
                }
                if (resourceNode.Attributes["numberStartedImmediately"] != null)
                {
                    statistics.NumberStartedImmediately = Convert.ToInt64(resourceNode.Attributes["numberStartedImmediately"].Value);
                }
                if (resourceNode.Attributes["averageNumberAvailable"] != null)
                {
                    // Halves round to even, so 0.625 gives 0.62, not 0.63.
                    statistics.AverageNumberAvailable = Math.Round(Convert.ToDouble(resourceNode.Attributes["averageNumberAvailable"].Value), 2);
                }
                if (resourceNode.Attributes["degreeOfUtilisation"] != null)
                {
                    // Taken as given; no range is enforced, so whatever scale the engine writes is
                    // kept.
                    statistics.DegreeOfUtilisation = Math.Round(Convert.ToDouble(resourceNode.Attributes["degreeOfUtilisation"].Value), 2);
                }
                if (resourceNode.Attributes["totalTimeAvailable"] != null)
                {
                    statistics.TotalTimeAvailable = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalTimeAvailable"].Value), 2);
                }
                // The attribute name has a capital A after Un. XML names are case-sensitive, so a
                // differently cased attribute is not found.
                if (resourceNode.Attributes["totalTimeUnAvailable"] != null)
                {
                    statistics.TotalTimeUnAvailable = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalTimeUnAvailable"].Value), 2);
                }
                if (resourceNode.Attributes["totalTimeBusy"] != null)
                {
                    statistics.TotalTimeBusy = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalTimeBusy"].Value), 2);
                }
                if (resourceNode.Attributes["totalOverTime"] != null)
                {
                    statistics.TotalOverTime = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalOverTime"].Value), 2);
                }
                if (resourceNode.Attributes["totalTimeIdle"] != null)
                {
                    statistics.TotalTimeIdle = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalTimeIdle"].Value), 2);
                }
                if (resourceNode.Attributes["totalTimeForTask"] != null)
                {
                    statistics.TotalTimeForTask = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalTimeForTask"].Value), 2);
                }
                if (resourceNode.Attributes["numberInterruptions"] != null)
                {
                    // Although this is a count, it is read as a double and rounded, so 2.5 is
                    // accepted here while the integer counts above would reject it.
                    statistics.NumberInterruptions = Math.Round(Convert.ToDouble(resourceNode.Attributes["numberInterruptions"].Value), 2);
                }
                if (resourceNode.Attributes["totalFixedCost"] != null)
                {
                    statistics.TotalFixedCost = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalFixedCost"].Value), 2);
                }
                if (resourceNode.Attributes["totalUnitCost"] != null)
                {
                    statistics.TotalUnitCost = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalUnitCost"].Value), 2);
                }
                if (resourceNode.Attributes["totalCost"] != null)
                {
                    // Read as given, not computed from the fixed and unit costs above.
                    statistics.TotalCost = Math.Round(Convert.ToDouble(resourceNode.Attributes["totalCost"].Value), 2);
                }
            }
            return statistics;
        }
    }
}
