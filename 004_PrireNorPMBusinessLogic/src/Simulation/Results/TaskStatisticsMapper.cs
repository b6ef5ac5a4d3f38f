/*
 * Turns one simulation-result XML node into a typed statistics object by reading named attributes
 * one at a time. TaskStatisticsMapper handles task nodes. It switches the thread culture to en-US
 * and copies each attribute that is present into the matching TaskStatistics property, rounding
 * times and averages to two decimals and keeping counts as 64-bit integers. Then it restores the
 * previous culture. EndEventStatisticsMapper does the same for end events, reading a single
 * completed-token count. Both implement IElementSpecificsStatisticsMapper and return their result
 * as ElementStatistics, and an absent attribute leaves its property at the value the new object
 * starts with.
 */
using System;
using System.Xml;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using System.Globalization;
using System.Threading;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// The class has no fields, so each GetStatistics call builds and returns a fresh
    /// TaskStatistics and one instance can be reused across nodes. The culture change it makes
    /// applies to the calling thread for the duration of the call.
    /// </summary>
    internal class TaskStatisticsMapper : IElementSpecificsStatisticsMapper
    {
        /// <summary>
        /// Expects a non-null node; a null taskNode throws NullReferenceException at the first
        /// Attributes access. Attributes not listed here are ignored. If a listed attribute's text
        /// cannot be converted, Convert throws FormatException, or OverflowException for an
        /// out-of-range integer, and the exception leaves this method.
        /// </summary>
        public ElementStatistics GetStatistics(XmlNode taskNode)
        {
            // Created before any parsing so that a node without attributes still yields an object,
            // with every statistic at its initial value.
            TaskStatistics taskStatistics = new TaskStatistics();
            CultureInfo anterior = Thread.CurrentThread.CurrentCulture;
            // Fixing en-US means text such as "1234.5" parses as one thousand two hundred
            // thirty-four and a half, whatever the machine's regional settings. Under a culture
            // that uses a comma as the decimal separator, the same text would be read differently
            // or rejected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            // XmlNode.Attributes is null for nodes that are not elements, such as text or comment
            // nodes. In that case the whole block is skipped and the TaskStatistics is returned
            // with only its initial values.
            if (taskNode.Attributes != null)
            {
                // The attribute indexer returns null when the node has no attribute of that name,
                // so each statistic is optional and independent of the others. The same
                // test-then-assign pattern repeats for every attribute below.
                if (taskNode.Attributes["averageTimeInTask"] != null)
                {
                    // Time values are rounded to two decimals, so an attribute value of "12.3456"
                    // becomes 12.35. Math.Round with no mode argument rounds exact midpoints to
                    // the even digit.
                    taskStatistics.AverageTime = Math.Round(Convert.ToDouble(taskNode.Attributes["averageTimeInTask"].Value), 2);
                }

                if (taskNode.Attributes["averageTimeBusy"] != null)
                {
                    taskStatistics.AverageTimeBusy = Math.Round(Convert.ToDouble(taskNode.Attributes["averageTimeBusy"].Value), 2);
                }

                if (taskNode.Attributes["averageTimeWaitingForResource"] != null)
                {
                    taskStatistics.AverageTimeWaitingForResource =  Math.Round(Convert.ToDouble(taskNode.Attributes["averageTimeWaitingForResource"].Value), 2);
                }

                if (taskNode.Attributes["averageTimeWaitingForMessage"] != null)
                {
                    taskStatistics.AverageTimeWaitingForMessage =  Math.Round(Convert.ToDouble(taskNode.Attributes["averageTimeWaitingForMessage"].Value), 2);
                }

                if (taskNode.Attributes["maximumTimeInTask"] != null)
                {
                    taskStatistics.MaximumTime = Math.Round(Convert.ToDouble(taskNode.Attributes["maximumTimeInTask"].Value), 2);
                }

                if (taskNode.Attributes["maximumTimeBusy"] != null)
                {
                    taskStatistics.MaximumTimeBusy =  Math.Round(Convert.ToDouble(taskNode.Attributes["maximumTimeBusy"].Value), 2);
                }

                if (taskNode.Attributes["maximumTimeWaitingForResource"] != null)
                {
                    taskStatistics.MaximumTimeWaitingForResource =  Math.Round(Convert.ToDouble(taskNode.Attributes["maximumTimeWaitingForResource"].Value), 2);
                }

                if (taskNode.Attributes["maximumTimeWaitingForMessage"] != null)
                {
                    taskStatistics.MaximumTimeWaitingForMessage =  Math.Round(Convert.ToDouble(taskNode.Attributes["maximumTimeWaitingForMessage"].Value), 2);
                }

                if (taskNode.Attributes["maximumNumberOfTokensWaitingForResource"] != null)
                {
                    // Count attributes go through Convert.ToInt64 and are not rounded, so the text
                    // must be a whole number: "42" gives 42, while "42.0" throws FormatException.
                    taskStatistics.MaximumNumberOfTokensWaitingForResource = Convert.ToInt64(taskNode.Attributes["maximumNumberOfTokensWaitingForResource"].Value);
                }

                if (taskNode.Attributes["maximumNumberOfResourcesUsed"] != null)
                {
                    taskStatistics.MaximumNumberOfResourcesUsed = Convert.ToInt64(taskNode.Attributes["maximumNumberOfResourcesUsed"].Value);
                }

                if (taskNode.Attributes["minimumTimeInTask"] != null)
                {
                    taskStatistics.MinimumTime = Math.Round(Convert.ToDouble(taskNode.Attributes["minimumTimeInTask"].Value), 2);
                }

                if (taskNode.Attributes["minimumTimeBusy"] != null)
                {
                    taskStatistics.MinimumTimeBusy =  Math.Round(Convert.ToDouble(taskNode.Attributes["minimumTimeBusy"].Value), 2);
                }

                if (taskNode.Attributes["minimumTimeWaitingForResource"] != null)
                {
                    taskStatistics.MinimumTimeWaitingForResource =  Math.Round(Convert.ToDouble(taskNode.Attributes["minimumTimeWaitingForResource"].Value), 2);
                }

                if (taskNode.Attributes["minimumTimeWaitingForMessage"] != null)
                {
                    taskStatistics.MinimumTimeWaitingForMessage = Math.Round(Convert.ToDouble(taskNode.Attributes["minimumTimeWaitingForMessage"].Value), 2);
                }

                if (taskNode.Attributes["minimumNumberOfTokensWaitingForResource"] != null)
                {
                    taskStatistics.MinimumNumberOfTokensWaitingForResource = Convert.ToInt64(taskNode.Attributes["minimumNumberOfTokensWaitingForResource"].Value);
                }

                if (taskNode.Attributes["minimumNumberOfResourcesUsed"] != null)
                {
                    taskStatistics.MinimumNumberOfResourcesUsed = Convert.ToInt64(taskNode.Attributes["minimumNumberOfResourcesUsed"].Value);
                }

                if (taskNode.Attributes["numberOfInterruptions"] != null)
                {
                    taskStatistics.NumberOfInterruptions = Convert.ToInt64(taskNode.Attributes["numberOfInterruptions"].Value);
                }

                if (taskNode.Attributes["numberOfTokensArrived"] != null)
                {
                    taskStatistics.NumberOfTokensArrived = Convert.ToInt64(taskNode.Attributes["numberOfTokensArrived"].Value);
                }

                if (taskNode.Attributes["numberOfTokensCompleted"] != null)
                {
                    taskStatistics.NumberOfTokensCompleted = Convert.ToInt64(taskNode.Attributes["numberOfTokensCompleted"].Value);
                }

                if (taskNode.Attributes["numberOfTokensCurrent"] != null)
                {
                    taskStatistics.NumberOfTokensCurrent = Convert.ToInt64(taskNode.Attributes["numberOfTokensCurrent"].Value);
                }

                if (taskNode.Attributes["numberOfTokensCurrentlyBusy"] != null)
                {
                    taskStatistics.NumberOfTokensCurrentlyBusy = Convert.ToInt64(taskNode.Attributes["numberOfTokensCurrentlyBusy"].Value);
                }

                if (taskNode.Attributes["numberOfTokensStarted"] != null)
                {
                    taskStatistics.NumberOfTokensStarted = Convert.ToInt64(taskNode.Attributes["numberOfTokensStarted"].Value);
                }

                if (taskNode.Attributes["numberOfTokensWaitingToStart"] != null)
                {
                    taskStatistics.NumberOfTokensWaitingToStart = Convert.ToInt64(taskNode.Attributes["numberOfTokensWaitingToStart"].Value);
                }

                // Standard-deviation attributes use the stdDev prefix in the XML but fill the
                // StandardDeviation properties, and they are rounded to two decimals like the
                // times.
                if (taskNode.Attributes["stdDevTimeInTask"] != null)
                {
                    taskStatistics.StandardDeviationTime =  Math.Round(Convert.ToDouble(taskNode.Attributes["stdDevTimeInTask"].Value), 2);
                }

                if (taskNode.Attributes["stdDevTimeBusy"] != null)
                {
                    taskStatistics.StandardDeviationTimeBusy =  Math.Round(Convert.ToDouble(taskNode.Attributes["stdDevTimeBusy"].Value), 2);
                }

                if (taskNode.Attributes["stdDevTimeWaitingForResource"] != null)
                {
                    taskStatistics.StandardDeviationTimeWaitingForResource =  Math.Round(Convert.ToDouble(taskNode.Attributes["stdDevTimeWaitingForResource"].Value), 2);
                }

                if (taskNode.Attributes["totalTimeInTask"] != null)
                {
                    taskStatistics.TotalTime =  Math.Round(Convert.ToDouble(taskNode.Attributes["totalTimeInTask"].Value), 2);
                }

                if (taskNode.Attributes["totalTimeBusy"] != null)
                {
                    taskStatistics.TotalTimeBusy =  Math.Round(Convert.ToDouble(taskNode.Attributes["totalTimeBusy"].Value), 2);
                }

                if (taskNode.Attributes["totalTimeInterrupted"] != null)
                {
                    taskStatistics.TotalTimeInterrupted =  Math.Round(Convert.ToDouble(taskNode.Attributes["totalTimeInterrupted"].Value), 2);
                }

                if (taskNode.Attributes["totalTimeWaitingForResource"] != null)
                {
                    taskStatistics.TotalTimeWaitingForResource =  Math.Round(Convert.ToDouble(taskNode.Attributes["totalTimeWaitingForResource"].Value), 2);
                }

                // From here the attributes no longer follow the minimum/maximum/total grouping
                // above. The order does not matter, because each assignment sets a different
                // property and reads nothing set earlier.
                if (taskNode.Attributes["numberOfTokensWaitingMessage"] != null)
                {
                    taskStatistics.NumberOfTokensWaitingMessage = Convert.ToInt64(taskNode.Attributes["numberOfTokensWaitingMessage"].Value);
                }

                if (taskNode.Attributes["numberOfTokensFailed"] != null)
                {
                    taskStatistics.NumberOfTokensFailed = Convert.ToInt64(taskNode.Attributes["numberOfTokensFailed"].Value);
                }

                if (taskNode.Attributes["numberOfMessagesWaiting"] != null)
                {
                    taskStatistics.NumberOfMessagesWaiting = Convert.ToInt64(taskNode.Attributes["numberOfMessagesWaiting"].Value);
                }

                if (taskNode.Attributes["numberOfMessagesReceived"] != null)
                {
                    taskStatistics.NumberOfMessagesReceived = Convert.ToInt64(taskNode.Attributes["numberOfMessagesReceived"].Value);
                }
                if (taskNode.Attributes["numberOfMessagesServiced"] != null)
                {
                    taskStatistics.NumberOfMessagesServiced = Convert.ToInt64(taskNode.Attributes["numberOfMessagesServiced"].Value);
                }

                if (taskNode.Attributes["numberOfTokensTerminated"] != null)
                {
                    taskStatistics.NumberOfTokensTerminated = Convert.ToInt64(taskNode.Attributes["numberOfTokensTerminated"].Value);
                }

                if (taskNode.Attributes["numberOfTokensCompensated"] != null)
                {
                    taskStatistics.NumberOfTokensCompensated = Convert.ToInt64(taskNode.Attributes["numberOfTokensCompensated"].Value);
                }

                if (taskNode.Attributes["stdDevTimeWaitingForMessage"] != null)
                {
                    taskStatistics.StandardDeviationTimeWaitingForMessage =  Math.Round(Convert.ToDouble(taskNode.Attributes["stdDevTimeWaitingForMessage"].Value), 2);
                }

                if (taskNode.Attributes["totalTimeWaitingForMessage"] != null)
                {
                    taskStatistics.TotalTimeWaitingForMessage =  Math.Round(Convert.ToDouble(taskNode.Attributes["totalTimeWaitingForMessage"].Value), 2);
                }

                // Average token and message counts are fractional, so unlike the plain counts they
                // are parsed as doubles and rounded to two decimals: "3.456" becomes 3.46.
                if (taskNode.Attributes["averageNumberOfTokensWaitingForMessage"] != null)
                {
                    taskStatistics.AverageNumberOfTokensWaitingForMessage =  Math.Round(Convert.ToDouble(taskNode.Attributes["averageNumberOfTokensWaitingForMessage"].Value), 2);
                }

                if (taskNode.Attributes["averageTokenWaitTime"] != null)
                {
                    taskStatistics.AverageTokenWaitTime = Math.Round(Convert.ToDouble(taskNode.Attributes["averageTokenWaitTime"].Value), 2);
                }

                if (taskNode.Attributes["averageNumberOfMessagesWaiting"] != null)
                {
                    taskStatistics.AverageNumberOfMessagesWaiting =  Math.Round(Convert.ToDouble(taskNode.Attributes["averageNumberOfMessagesWaiting"].Value), 2);
                }

                if (taskNode.Attributes["averageMessageWaitTime"] != null)
                {
                    taskStatistics.AverageMessageWaitTime =  Math.Round(Convert.ToDouble(taskNode.Attributes["averageMessageWaitTime"].Value), 2);
                }

                if (taskNode.Attributes["averageNumberOfTokensWaitingForResource"] != null)
                {
                    taskStatistics.AverageNumberOfTokensWaitingForResource = Math.Round(Convert.ToDouble(taskNode.Attributes["averageNumberOfTokensWaitingForResource"].Value), 2);
                }

                if (taskNode.Attributes["averageNumberOfResourcesUsed"] != null)
                {
                    taskStatistics.AverageNumberOfResourcesUsed =  Math.Round(Convert.ToDouble(taskNode.Attributes["averageNumberOfResourcesUsed"].Value), 2);
                }

                // numberOfMessagesSent is the last attribute read. A new statistic needs its own
                // block here, inside the Attributes null check, plus a matching TaskStatistics
                // property.
                if (taskNode.Attributes["numberOfMessagesSent"] != null)
                {
                    taskStatistics.NumberOfMessagesSent = Convert.ToInt64(taskNode.Attributes["numberOfMessagesSent"].Value);
                }
            }

            // Puts back the culture saved at the start, so later formatting and parsing on this
            // thread use the caller's settings again.
            Thread.CurrentThread.CurrentCulture = anterior;
            return taskStatistics;
        }
    }

    /// <summary>
    /// Maps end-event nodes. It reads only one attribute, so the EndEventStatistics it produces has
    /// at most the completed count filled in.
    /// </summary>
    internal class EndEventStatisticsMapper : IElementSpecificsStatisticsMapper
    {
        /// <summary>
        /// Unlike the task mapper, this leaves the thread culture as the caller set it, so the
        /// integer is parsed under that culture. A null endNode throws NullReferenceException.
        /// </summary>
        public ElementStatistics GetStatistics(XmlNode endNode)
        {
            EndEventStatistics endEventStatistics = new EndEventStatistics();

            // Non-element nodes have null Attributes and yield an EndEventStatistics at its
            // initial values.
            if (endNode.Attributes != null)
            {
                // The XML attribute is named numberCompleted, while the property it fills is
                // NumberOfTokensCompleted.
                if (endNode.Attributes["numberCompleted"] != null)
                {
                    // Parsed with Convert.ToInt32, so "7" gives 7. A value above 2147483647 throws
                    // OverflowException, and empty or non-integer text throws FormatException.
                    endEventStatistics.NumberOfTokensCompleted = Convert.ToInt32(endNode.Attributes["numberCompleted"].Value);
                }
            }

            return endEventStatistics;
        }
    }
}
