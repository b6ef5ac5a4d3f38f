/*
 * Builds one what-if comparison view from the simulation results of several scenarios. Each
 * scenario's results are first converted by the single-scenario mapper, tagged with the scenario
 * name, and given a scenario column at index 1. Tables at the same position are then interleaved
 * row by row, so consecutive groups of rows hold the same row from every scenario. Each group is
 * compared cell by cell: columns whose values differ across scenarios are drawn bold in the
 * highlight color. Each row's background comes from a color rotation keyed on the row's first
 * cell.
 */
using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Common.UILogic;
using PrireNor.PM.Resources.Simulation;
using Prirenor.Injection.Attributes;
using PrireNor.PM.UI.Controls.Simulation.Common;

namespace PrireNor.PM.UI.Simulation.WhatIf.Presenter.Mappers
{
    /// <summary>
    /// As a singleton, the color dictionaries and the rotation counter outlive a single
    /// GetViewModel call, so a given key keeps the color it was first assigned.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class WhatIfResultsMapper : IWhatIfResultsMapper
    {
        #region Constants

        /// <summary>
        /// Font color applied to cells whose values differ between scenarios.
        /// </summary>
        public const string HIGHLIGHTED_COLOR = "#9F1328"; 

        #endregion
        #region Attributes

        ISimulationResultsMapper _simulationResultsMapper;
        Dictionary<string, string> _scenarioColors;
        Dictionary<string, string> _elementColors;
        /// <summary>
        /// A single rotation index is shared by scenario and element color assignments, so both
        /// draw from the same sequence.
        /// </summary>
        int _counterColor;

        #endregion
        #region Properties

        /// <summary>
        /// Starts empty; the first color lookup sees the empty list and fills it with the three
        /// what-if row colors.
        /// </summary>
        public List<string> ResourceColors {
            get;
            set;
        }

        #endregion
        #region Constructor

        public WhatIfResultsMapper(ISimulationResultsMapper simulationResultsMapper)
        {
            _simulationResultsMapper = simulationResultsMapper;
            this.ResourceColors = new List<string>();
            _scenarioColors = new Dictionary<string, string>();
            _elementColors = new Dictionary<string, string>();
            _counterColor = 0;
        }

        #endregion
        #region IWhatIfResultsMapper Members

        /// <summary>
        /// Scenarios for which the single-scenario mapper returns null are skipped, so they add no
        /// rows to the comparison; an empty input list yields an empty container.
        /// </summary>
        public ResultsContainer GetViewModel(List<SimulationResults> simulationResults, SimulationLevel simulationLevel)
        {
            List<ResultsContainer> tempList = new List<ResultsContainer>();
            ResultsContainer temp;
            foreach (SimulationResults result in simulationResults)
            {
                temp = _simulationResultsMapper.GetViewModel(result, simulationLevel);
                if (temp != null)
                {
                    temp.ScenarioName = result.ScenarioName;
                    temp.ExportToExcelText = ResultTexts.ExportExcel;
                    tempList.Add(temp);
                }
            }

            return MergeWhatIfResults(tempList);
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Adds the scenario name column to the specified table
        /// </summary>
        void AddScenarioColumn(ResultsTable table, string scenarioName)
        {
            // Inserting at index 1 shifts every existing column from the second one onward one
            // place right; the input table is changed in place, header and rows alike.
            table.Headers.Insert(1, Messages.ScenarioManagement_Scenario);

            foreach (ResultsRows resultRow in table.ResultRows)
            {
                ResultCell tempCell = new ResultCell();
                tempCell.Value = scenarioName;
                tempCell.FontColor = _simulationResultsMapper.GetDefaultFontColor();
                tempCell.CellColor = _simulationResultsMapper.GetDefaultCellColor();
                tempCell.Bold = "false";

                resultRow.Insert(1, tempCell);
            }

        }

        void ChangeCellColor(ResultsContainer container)
        {
            foreach (ResultsTable table in container.ResultsTableList)
            {
                foreach (ResultsRows resultRow in table.ResultRows)
                {
                    string scenarioColor = GetScenarioColor(resultRow[1].Value);
                    resultRow.ForEach(
                        delegate(ResultCell row)
                        {
                            row.CellColor = scenarioColor;
                        });
                }

            }
        }

        void ChangeRowsColor(List<ResultsRows> selectedRows)
        {
            foreach (ResultsRows row in selectedRows)
            {
                // Color is keyed on the first cell's value, so rows whose first cell has the same
                // value get the same background color.
                string ElementColor = GetElementColor(row[0].Value);
                row.ForEach(
                    delegate(ResultCell cellRow)
                    {
                        cellRow.CellColor = ElementColor;
                    });
            }
        }

        /// <summary>
        /// Rows are taken in groups of numScenarios, matching the interleaving from MergeTables;
        /// with 3 scenarios, rows 0–2 form the first group and rows 3–5 the next.
        /// </summary>
        void ChangeFontColor(ResultsContainer container, int numScenarios)
        {
            int counter = 0;
            List<ResultsRows> selectedRows;
            foreach (ResultsTable table in container.ResultsTableList)
            {
                counter = 0;
                for (; counter < table.ResultRows.Count; counter += numScenarios)
                {
                    // GetRange needs numScenarios rows to remain from counter, so each table's row
                    // count is expected to be a multiple of the scenario count.
                    selectedRows = table.ResultRows.GetRange(counter, numScenarios);
                    CompareSelectedRows(selectedRows);
                    // Runs after CompareSelectedRows; it sets only cell colors, so the font color
                    // and bold flags set by the comparison are kept.
                    ChangeRowsColor(selectedRows);
                }
            }
        }

        /// <summary>
        /// A single row has nothing to compare with, so groups of fewer than two rows are left
        /// unchanged.
        /// </summary>
        void CompareSelectedRows(List<ResultsRows> selectedRows)
        {
            if (selectedRows.Count < 2)
            {
                return;
            }

            int cellCounter = 0;
            // Comparison starts at column 2 for five-cell rows and at column 3 otherwise, so the
            // first columns, including the scenario column at index 1, are never highlighted.
            if (selectedRows[0].Count == 5)
            {
                cellCounter = 2;
            }
            else
            {
                cellCounter = 3;
            }

            // The first row's value becomes the reference for each column; each later row is
            // compared with it, and one mismatch marks that column in every row of the group. For
            // example, values 10, 10, 12 make all three cells bold in the highlight color.
            string key = "undefined";
            string value;
            while (cellCounter < selectedRows[0].Count)
            {
                key = "undefined";
                for (int rowCounter = 0; rowCounter < selectedRows.Count; rowCounter++)
                {
                    value = selectedRows[rowCounter][cellCounter].Value;
                    if (key.CompareTo("undefined") != 0)
                    {
                        if (key.CompareTo(value) != 0)
                        {
                            selectedRows.ForEach(
                                delegate(ResultsRows row)
                                {
                                    row[cellCounter].FontColor = WhatIfResultsMapper.HIGHLIGHTED_COLOR;
                                });

                            selectedRows.ForEach(
                                delegate(ResultsRows row)
                                {
                                    row[cellCounter].Bold = "true";
                                });

                        }
                    }
                    else
                    {
                        key = value;
                    }
                }

                cellCounter++;
            }
        }

        /// <summary>
        /// Returns the color at the rotation index and then advances it, wrapping to 0 after the
        /// last entry; with three colors, successive calls return entries 0, 1, 2, 0.
        /// </summary>
        string GetResourceColor()
        {
            string color = ResourceColors[_counterColor];
            _counterColor++;
            if (_counterColor > ResourceColors.Count - 1)
            {
                _counterColor = 0;
            }

            return color;
        }

        /// <summary>
        /// The first request for a scenario name assigns it the next rotation color; later requests
        /// return the stored color.
        /// </summary>
        string GetScenarioColor(string scenarioName)
        {
            if (!_scenarioColors.ContainsKey(scenarioName))
            {
                if (ResourceColors == null || ResourceColors.Count == 0)
                {
                    InitializeResourceColors();
                }
                _scenarioColors.Add(scenarioName, GetResourceColor());
            }

            return _scenarioColors[scenarioName];
        }

        /// <summary>
        /// the element can be a timer, a task, a path, an event, etc.
        /// </summary>
        string GetElementColor(string elementTypeName)
        {
            if (!_elementColors.ContainsKey(elementTypeName))
            {
                if (ResourceColors == null || ResourceColors.Count == 0)
                {
                    InitializeResourceColors();
                }

                _elementColors.Add(elementTypeName, GetResourceColor());
            }

            return _elementColors[elementTypeName];
        }

        /// <summary>
        /// Replaces the list with the three what-if row colors from resources, so the rotation
        /// always has entries to draw from.
        /// </summary>
        void InitializeResourceColors()
        {
            ResourceColors = new List<string>();
            ResourceColors.Add(SimulationResultsColor.WhatIfRow1);
            ResourceColors.Add(SimulationResultsColor.WhatIfRow2);
            ResourceColors.Add(SimulationResultsColor.WhatIfRow3);
        }

        /// <summary>
        /// Merge tables of the same type and insert it in one table to view
        /// </summary>
        ResultsTable MergeTables(List<ResultsTable> tables)
        {
            if (tables == null || tables.Count == 0)
            {
                return null;
            }

            // Headers and title come from the first table; the scenario tables are expected to
            // share them.
            ResultsTable resultedTable = new ResultsTable();
            resultedTable.Headers = tables[0].Headers;
            resultedTable.TableTitle = tables[0].TableTitle;
            // The number of rows comes from the first table, so every other table is expected to
            // have at least that many rows.
            int row = tables[0].ResultRows.Count;
            int counter = 0;
            // Row i of each table is appended in scenario order; tables A and B with two rows each
            // give A0, B0, A1, B1.
            for (int i = 0; i < row; i++)
            {
                foreach (ResultsTable table in tables)
                {
                    resultedTable.ResultRows.Add(table.ResultRows[counter]);
                }

                counter++;
            }

            return resultedTable;
        }

        /// <summary>
        /// Merge what-if result tables
        /// </summary>
        ResultsContainer MergeWhatIfResults(List<ResultsContainer> containers)
        {
            ResultsContainer mergedContainer = new ResultsContainer();
            if (containers.Count > 0)
            {
                int numScenario = containers.Count;
                // The table count is taken from the first scenario, and tables are matched by
                // their position in each container's list.
                int numTables = containers[0].ResultsTableList.Count;
                for (int i = 0; i < numTables; i++)
                {
                    List<ResultsTable> tables = new List<ResultsTable>();
                    for (int j = 0; j < numScenario; j++)
                    {
                        ResultsTable table = containers[j].ResultsTableList[i];
                        // The scenario column is added before merging, so every merged row shows
                        // which scenario it came from.
                        AddScenarioColumn(table, containers[j].ScenarioName);
                        tables.Add(table);
                    }

                    ResultsTable resultTable = MergeTables(tables);
                    if (resultTable != null)
                    {
                        mergedContainer.ResultsTableList.Add(resultTable);
                    }
                }

                // Comparison and coloring run only once all tables are merged, using the scenario
                // count as the group size.
                ChangeFontColor(mergedContainer, numScenario);
            }

            return mergedContainer;
        }

        #endregion

    }
}
