/*
 * Turns raw simulation statistics of diagram elements into percentages of their process totals and
 * stores them beside the raw values in the results model. The SimulationResults overload walks
 * each process result that has element results and passes on its process-level statistics. The
 * other overload checks its inputs and selects the model entries that belong to that participant's
 * process. For each known statistic present it calls UpdatePercentageValue, which parses the raw
 * text value, divides it by the process figure, and adds or replaces the percentage.
 */
#region Using Statements
using System;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
#endregion Using Statements

namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
    /// <summary>
    /// Registered with a singleton lifetime; the class holds no fields, so one shared instance
    /// gives the same results.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class PercentageConverter: IPercentageConverter
    {
        #region Public Methods
        /// <summary>
        /// Updates the element results.
        /// </summary>
        /// <param name="simulationResults">The simulation results.</param>
        /// <param name="resultsModel">The results model.</param>
        public void UpdateElementResults(SimulationResults simulationResults,
                                         RTDResultsModel resultsModel)
        {
            foreach (ProcessResult processResult in simulationResults.ProcessResults.Values)
            {
                // Process results with no element results are skipped entirely.
                if(processResult.ElementResults.Count > 0)
                {
                    UpdateElementResults(processResult.Results, resultsModel);
                }
            }
        }

        /// <summary>
        /// Updates the element results.
        /// </summary>
        /// <param name="elementStatistics">The element statistics.</param>
        /// <param name="resultsModel">The results model.</param>
        public void UpdateElementResults(ElementStatistics elementStatistics,
                                        RTDResultsModel resultsModel)
        {
            // Only statistics for a participant are handled, because its process is used to filter
            // elements; anything else returns without change.
            var participantElement = elementStatistics.Element as Participant;

            if (participantElement == null )
            {
                return;
            }

            var processStatistics = elementStatistics as ProcessStatistics;

            // The statistics must be process-level ones to supply the totals; a missing model or
            // value map also ends the call with nothing changed.
            if(processStatistics == null || resultsModel == null || resultsModel.ResultValues == null)
            {
                return;
            }

            var process = participantElement.Process;
            const string NumberOfTokensCompletedKey = "NumberOfTokensCompleted";
            const string AverageTimeKey = "AverageTime";
            const string AverageTimeWaitingForResourceKey = "AverageTimeWaitingForResource";
            const string TotalTimeKey = "TotalTime";
            const string TotalTimeWaitingForResourceKey = "TotalTimeWaitingForResource";

            foreach (ElementResultsValues resultValues in resultsModel.ResultValues.Values)
            {
                bool IsProcessElement = false;
                // The participant's own entry is included even though it is not a graphical
                // element of its process.
                if(participantElement.Id.CompareTo(resultValues.ElementId) == 0)
                {
                    IsProcessElement = true;
                } 

                //Filtering Elements
                var graphicalElement = process.GetGraphicalElement(resultValues.ElementId);
                // Entries whose id the process does not resolve to a graphical element are
                // skipped, so running this once per process updates each element against its own
                // process totals.
                if (graphicalElement != null || IsProcessElement)
                {
                    if (resultValues.Values.ContainsKey(NumberOfTokensCompletedKey))
                    {
                        // Tokens completed are measured against tokens started; for example, 30
                        // completed of 120 started gives 25.
                        this.UpdatePercentageValue(processStatistics.NumberOfTokensStarted, NumberOfTokensCompletedKey, resultValues);
                    }

                    if (resultValues.Values.ContainsKey(AverageTimeKey))
                    {
                        // The average time is measured against the process AverageTime, the other
                        // time statistics against the process TotalTime. For example, an
                        // AverageTime of 50 with a process AverageTime of 200 gives 25.
                        this.UpdatePercentageValue(Convert.ToDouble(processStatistics.AverageTime), AverageTimeKey, resultValues);
                    }

                    if (resultValues.Values.ContainsKey(AverageTimeWaitingForResourceKey))
                    {
                        this.UpdatePercentageValue(Convert.ToDouble(processStatistics.TotalTime), AverageTimeWaitingForResourceKey, resultValues);
                    }

                    if (resultValues.Values.ContainsKey(TotalTimeKey))
                    {
                        this.UpdatePercentageValue(Convert.ToDouble(processStatistics.TotalTime), TotalTimeKey, resultValues);
                    }

                    if (resultValues.Values.ContainsKey(TotalTimeWaitingForResourceKey))
                    {
                        this.UpdatePercentageValue(Convert.ToDouble(processStatistics.TotalTime), TotalTimeWaitingForResourceKey, resultValues);
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The text value is parsed with float.Parse under the current culture, so a non-numeric
        /// string throws; the division is floating point, so a total of 0 gives infinity, or NaN
        /// when the value is also 0.
        /// </summary>
        private double CalculatePercentage(string statisticsValue, double totalStatisticsValue)
        {
            var doubleValue = float.Parse(statisticsValue);
            return (doubleValue * 100) / totalStatisticsValue;
        }


        private void UpdatePercentageValue(double processValue, string statisticName, ElementResultsValues resultValues)
        {
            double percentageValue;
            // The indexer assumes the key exists, which the caller has already checked with
            // ContainsKey.
            var statisticsValue =  resultValues.Values[statisticName];
            percentageValue = this.CalculatePercentage(statisticsValue, processValue);

            // An existing percentage is replaced, so repeated updates never add a duplicate key.
            if (resultValues.PercentageValues.ContainsKey(statisticName))
            {
                resultValues.PercentageValues[statisticName] = percentageValue;
            }
            else
            {
                resultValues.PercentageValues.Add(statisticName, percentageValue);
            }
        }
        #endregion



    }
}
