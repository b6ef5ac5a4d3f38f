/*
 * Turns simulation results into display tables of string cells for the results view. GetViewModel
 * first adds a resource table when the simulation level is neither Process nor Elements, then adds
 * one table per process that has element results. It finally recolors every row so that rows
 * alternate between two colors within each table. Process tables are built by reflection: the
 * property names supplied by the result-properties helper decide which statistics become columns,
 * and the same list yields the headers, so cells and headers line up.
 */
using Prirenor.Injection.Attributes;
namespace PrireNor.PM.UI.Controls.Simulation.Common.UILogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PrireNor.Commons.DependencyInjection;
    using PrireNor.Commons.DependencyInjection.DependencyInjector;
    using PrireNor.PM.BusinessEntities.Simulation.Results;
    using PrireNor.PM.Resources.Simulation;
    using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
    using Prirenor.PM.BusinessEntities.Simulation.BPSim;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SimulationResultsMapper : ISimulationResultsMapper
    {
        private const string DEFAULT_CELL_COLOR = "#FFFFFF";
        private const string DEFAULT_FONT_COLOR = "#000000";

        /// <summary>
        /// Supplies the column property names, their display texts, which properties are times, and
        /// time unit abbreviations.
        /// </summary>
        private IResultPropertiesUtil _resultPropsUtil;
        public List<string> ResourceColors { get; set; }

        public SimulationResultsMapper(IResultPropertiesUtil resultPropsUtil)
        {
            _resultPropsUtil = resultPropsUtil;
        }

        public string GetDefaultCellColor()
        {
            return DEFAULT_CELL_COLOR;
        }

        public string GetDefaultFontColor()
        {
            return DEFAULT_FONT_COLOR;
        }

        public ResultsContainer GetViewModel(SimulationResults simulationResults, SimulationLevel simulationLevel)
        {
            // A missing result set gives no container at all, not an empty one.
            if (simulationResults == null)
            {
                return null;
            }

            var resultsContainer = new ResultsContainer();
            AddResourceResultsIfNeeded(resultsContainer, simulationResults, simulationLevel);

            foreach (var processResult in simulationResults.ProcessResults)
            {
                AddProcessResults(resultsContainer, processResult.Value, simulationLevel);
            }

            // Runs last because it overwrites the default cell color given to each cell when it
            // was created.
            ChangeRowsColor(resultsContainer);
            return resultsContainer;
        }

        private void AddProcessResults(ResultsContainer allResults, ProcessResult processResult, SimulationLevel simulationLevel)
        {
            // A process with no element results produces no table, even though it has
            // process-level statistics.
            if (processResult.ElementResults.Count == 0)
            {
                return;
            }

            var propertyNames = _resultPropsUtil.GetResultPropertyNames(simulationLevel);
            // The first row holds the process's own totals and each following row one element, all
            // built against the same property list.
            var resultRows = new List<ResultsRows>();

            //process row
            resultRows.Add(GetResultRow(processResult.Results, simulationLevel, propertyNames));

            //elements row
            processResult.ElementResults.ForEach(elementResult => resultRows.Add(GetResultRow(elementResult, simulationLevel, propertyNames)));

            var resultsTables = allResults.ResultsTableList;
            var resultsTable = new ResultsTable
            {
                TableTitle = processResult.Results.ElementDisplayName,
                Headers = GetHeaders(propertyNames),
                ResultRows = resultRows
            };
            resultsTables.Add(resultsTable);
        }

        private void AddResourceResultsIfNeeded(ResultsContainer allResults, SimulationResults simulationResults, SimulationLevel simulationLevel)
        {
            // At Process and Elements levels no resource table is built; at other levels it is
            // built even with no resource results, giving a table with headers and no rows.
            if (simulationLevel == SimulationLevel.Process || simulationLevel == SimulationLevel.Elements)
            {
                return;
            }

            var resultRows = new List<ResultsRows>();

            if (simulationResults != null)
            {
                foreach (var resourceStats in simulationResults.ResourceResults)
                {
                    // Four cells in the order of the headers below: name, utilisation, fixed cost,
                    // unit cost; the costs use the current culture's default number format.
                    var resultRow = new ResultsRows();
                    resultRow.Add(CreateResultCell(resourceStats.ElementDisplayName));
                    resultRow.Add(CreateResultCell(GetDegreeOfUtilizationTextValue(resourceStats)));
                    resultRow.Add(CreateResultCell(resourceStats.TotalFixedCost.ToString()));
                    resultRow.Add(CreateResultCell(resourceStats.TotalUnitCost.ToString()));
            
                    resultRows.Add(resultRow);
                }
            }

            var resultsTables = allResults.ResultsTableList;
            var resultsTable = new ResultsTable
            {
                TableTitle = ResultTexts.Resources,
                Headers = new List<string>
                {
                    ResultTexts.ResourceName,
                    ResultTexts.DegreeOfUtilisation,
                    ResultTexts.TotalFixedCost,
                    ResultTexts.TotalUnitCost
                },
                ResultRows = resultRows
            };

            resultsTables.Add(resultsTable);
        }

        private void ChangeRowsColor(ResultsContainer container)
        {
            int index = 0;

            foreach (var resultsTable in container.ResultsTableList)
            {
                index = 0;
                
                // The row index restarts at zero for each table, so every table begins with the
                // first color; each row is passed on alone with its index.
                while (index < resultsTable.ResultRows.Count)
                {
                    var selectedRows = resultsTable.ResultRows.GetRange(index, 1);
                    ChangeRowsColor(selectedRows, index);
                    index++;
                }
            }
        }

        private void ChangeRowsColor(List<ResultsRows> selectedRows, int rowIndex)
        {
            foreach (var resultRows in selectedRows)
            {
                var color = GetElementColor(rowIndex);
                // Every cell in the row gets the same color, replacing DEFAULT_CELL_COLOR; font
                // color and bold are left as they were.
                resultRows.ForEach(row => row.CellColor = color);
            }
        }

        private static ResultCell CreateResultCell(string value)
        {
            return new ResultCell
            {
                Value = value,
                CellColor = DEFAULT_CELL_COLOR,
                FontColor = DEFAULT_FONT_COLOR,
                Bold = "false"
            };
        }

        private string GetElementColor(int rowIndex)
        {
            // Colors are filled lazily, only when the list is null or empty, so a list set from
            // outside is used as given.
            if (this.ResourceColors == null || ResourceColors.Count == 0)
                InitializeResourceColors();

            // Even rows take entry 0 and odd rows entry 1: after lazy initialization rows 0, 1 and
            // 2 get RTDRow1, RTDRow2 and RTDRow1.
            var resultColor = rowIndex % 2 == 0 ? ResourceColors[0] : ResourceColors[1];
            return resultColor;
        }

        private string GetDegreeOfUtilizationTextValue(ResourceStatistics rr)
        {
            const string format = "{0} %";
            // The ratio is scaled to a percentage and rounded to two places: 0.5 becomes "50.00
            // %", with the current culture's decimal separator.
            var dur2dec = Math.Round(rr.DegreeOfUtilisation*100, 2);
            return string.Format(format, dur2dec.ToString("F2"));
        }

        private List<string> GetHeaders(List<string> propertyNames)
        {
            var headers = propertyNames.ConvertAll(pn => _resultPropsUtil.GetPropertyText(pn));
            // Name and type headers go in front to match the two cells GetResultRow inserts at the
            // same positions.
            headers.Insert(0, ResultTexts.ElementDisplayName);
            headers.Insert(1, ResultTexts.ElementTypeDisplayName);
            return headers;
        }

        private ResultsRows GetResultRow(ElementStatistics elementStatistics, SimulationLevel simulationLevel, List<string> propertyNames)
        {
            var resultRow = new ResultsRows();

            var statisticsType = elementStatistics.GetType();
            foreach (var propertyName in propertyNames)
            {
                // A name that is not a property of this statistics type still yields an empty
                // cell, so later columns stay aligned with the headers.
                var propertyInfo = statisticsType.GetProperty(propertyName);
                if (propertyInfo != null)
                {
                    var propValue = propertyInfo.GetValue(elementStatistics, null).ToString();
                    decimal number;
                    // Only values above 1 get digit grouping and at most two decimals: 1234.567
                    // becomes "1,234.57" in an English culture, while 0.75 or non-numeric text
                    // keeps its ToString form.
                    if (propValue != "0" && Decimal.TryParse(propValue, out number) && number > 1)
                    {
                        propValue = number.ToString("#,#.##", System.Globalization.CultureInfo.CurrentCulture);
                    }

                    // Time properties get the abbreviation of this element's time unit appended,
                    // except a zero, which stays bare.
                    if (_resultPropsUtil.IsTimeElementResultProperty(propertyName) && propValue != "0")
                    {
                        propValue += " " + _resultPropsUtil.GetTimeUnitAbbreviations(elementStatistics.TimeUnit);
                    }

                    resultRow.Add(CreateResultCell(propValue));
                }
                else 
                {
                    resultRow.Add(CreateResultCell(string.Empty));
                }
            }

            // Inserted after the property cells are built, so positions 0 and 1 hold the element
            // name and its statistics type text.
            resultRow.Insert(0, CreateResultCell(elementStatistics.ElementDisplayName));
            resultRow.Insert(1, CreateResultCell(_resultPropsUtil.GetPropertyText(elementStatistics.StatisticsType.ToString())));

            return resultRow;
        }

        private void InitializeResourceColors()
        {
            // Replaces any existing list with exactly two colors, which GetElementColor relies on.
            this.ResourceColors = new List<string>();
            this.ResourceColors.Add(SimulationResultsColor.RTDRow1);
            this.ResourceColors.Add(SimulationResultsColor.RTDRow2);
        }
    }
}
