/*
 * Reads one simulation result node for a process into a new ProcessStatistics object. Each known
 * XML attribute that is present is parsed and copied to its matching property. A missing attribute
 * leaves that property as the new object set it. Time values are parsed as doubles and rounded to
 * two decimals, and counts are parsed as 64-bit integers. The thread culture is switched for the
 * parsing and put back before the result is returned.
 */
using System;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using System.Xml;
using System.Threading;
using System.Globalization;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    class ProcessStatisticsMapper : IElementSpecificsStatisticsMapper
    {
        #region Public methods

        public PrireNor.PM.BusinessEntities.Simulation.Results.ElementStatistics GetStatistics(XmlNode processNode)
        {
            // Saves the caller's culture so it can be put back once parsing is done.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            // With en-US, '.' is the decimal separator whatever the machine's locale is; under a
            // culture such as de-DE, the text "1.5" would be read as 15.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            ProcessStatistics processStatistics = new ProcessStatistics();
            // XmlNode.Attributes is null for nodes that are not elements, and in that case an
            // unfilled ProcessStatistics is returned.
            if (processNode.Attributes != null)
            {
                if (processNode.Attributes["averageTime"] != null)
                {
                    // Math.Round with a digit count and no mode rounds halves to even; a
                    // non-midpoint value such as 12.3456 simply becomes 12.35.
                    processStatistics.AverageTime = Math.Round(Convert.ToDouble(processNode.Attributes["averageTime"].Value), 2);
                }

                if (processNode.Attributes["averageTimeBusy"] != null)
                {
                    processStatistics.AverageTimeBusy = Math.Round(Convert.ToDouble(processNode.Attributes["averageTimeBusy"].Value), 2);
                }

                if (processNode.Attributes["maximumTime"] != null)
                {
                    processStatistics.MaximumTime = Math.Round(Convert.ToDouble(processNode.Attributes["maximumTime"].Value), 2);
                }

                if (processNode.Attributes["maximumTimeBusy"] != null)
                {
                    processStatistics.MaximumTimeBusy = Math.Round(Convert.ToDouble(processNode.Attributes["maximumTimeBusy"].Value), 2);
                }

                if (processNode.Attributes["minimumTime"] != null)
                {
                    processStatistics.MinimumTime = Math.Round(Convert.ToDouble(processNode.Attributes["minimumTime"].Value), 2);
                }

                if (processNode.Attributes["minimumTimeBusy"] != null)
                {
                    processStatistics.MinimumTimeBusy = Math.Round(Convert.ToDouble(processNode.Attributes["minimumTimeBusy"].Value), 2);
                }

                if (processNode.Attributes["numberCurrent"] != null)
                {
                    // Count attributes must hold whole-number text, because Convert.ToInt64
                    // rejects a value such as "3.0" with a FormatException.
                    processStatistics.NumberCurrent = Convert.ToInt64(processNode.Attributes["numberCurrent"].Value);
                }

                if (processNode.Attributes["numberOfProcessesCompensated"] != null)
                {
                    processStatistics.NumberOfProcessesCompensated = Convert.ToInt64(processNode.Attributes["numberOfProcessesCompensated"].Value);
                }

                if (processNode.Attributes["numberOfProcessesCompleted"] != null)
                {
                    // The completed count is stored in NumberOfTokensCompleted, and further down
                    // the started count goes to NumberOfTokensStarted, so these two do not go to
                    // properties named after processes.
                    processStatistics.NumberOfTokensCompleted = Convert.ToInt64(processNode.Attributes["numberOfProcessesCompleted"].Value);
                }

                if (processNode.Attributes["numberOfProcessesFailed"] != null)
                {
                    processStatistics.NumberOfProcessesFailed = Convert.ToInt64(processNode.Attributes["numberOfProcessesFailed"].Value);
                }

                if (processNode.Attributes["numberOfProcessesStarted"] != null)
                {
                    processStatistics.NumberOfTokensStarted = Convert.ToInt64(processNode.Attributes["numberOfProcessesStarted"].Value);
                }

                if (processNode.Attributes["numberOfProcessesTerminated"] != null)
                {
                    processStatistics.NumberOfProcessesTerminated = Convert.ToInt64(processNode.Attributes["numberOfProcessesTerminated"].Value);
                }

                if (processNode.Attributes["standardDeviationTime"] != null)
                {
                    // Standard deviation is treated like the other time values: it is parsed as a
                    // double and rounded to two decimals.
                    processStatistics.StandardDeviationTime = Math.Round(Convert.ToDouble(processNode.Attributes["standardDeviationTime"].Value), 2);
                }

                if (processNode.Attributes["totalTime"] != null)
                {
                    // TotalTime is filled from its own attribute, separate from TotalTimeBusy.
                    processStatistics.TotalTime = Math.Round(Convert.ToDouble(processNode.Attributes["totalTime"].Value), 2);
                }

                if (processNode.Attributes["totalTimeBusy"] != null)
                {
                    processStatistics.TotalTimeBusy = Math.Round(Convert.ToDouble(processNode.Attributes["totalTimeBusy"].Value), 2);
                }
            }
            // Restores the caller's culture so that the en-US setting does not carry over into
            // later code on this thread.
            Thread.CurrentThread.CurrentCulture = currentCulture;
            return processStatistics;
        }
        #endregion
    }
}
