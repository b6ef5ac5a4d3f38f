/*
 * Builds a level-of-service table with one row per stopwatch and one integer column per duration
 * unit ("unit_0", "unit_1", ...). Rows are seeded from the stopwatch list with zeroed unit
 * columns. Each data row's instanceCount is then added to the matching stopwatch's column for its
 * duration. Histogram mode creates as many unit columns as the largest duration needs. Otherwise
 * the table gets eight columns, and longer durations are clamped into the last one.
 */
using Prirenor.BusinessEntities.Analysis;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class StopwatchLevelHelper
    {
        /// <summary>
        /// The data rows must carry integer "idCustomPhase", "duration" and "instanceCount" values.
        /// Data rows whose phase id matches no stopwatch are ignored.
        /// </summary>
        public DataTable GetLevelOfServicesTable(DataTable data, List<Stopwatch> stopwatches, bool isHistogram)
        {
            var result = new DataTable();
            AddLevelColumns(result);

            int columnsToAdd;

            // In non-histogram mode this creates unit_0 through unit_7. PopulateTable receives 7
            // as its limit, so any duration above 7 is added to unit_7.
            const int minColumnsToShow = 8;

            if (!isHistogram)
            {
                columnsToAdd = minColumnsToShow;
            }
            else
            {
                // Histogram mode sizes the columns to the largest duration plus one. For example,
                // a maximum duration of 12 creates unit_0 to unit_12, and an empty table creates
                // none.
                columnsToAdd = UnitColumnsToAdd(data, 0);
            }

            for (var i = 0; i < columnsToAdd; i++)
            {
                result.Columns.Add(new DataColumn("unit_" + i, typeof(int)));
            }

            // Rows are seeded before any counts are added, so every stopwatch appears even when no
            // data row refers to it.
            for (var i = 0; i < stopwatches.Count; i++)
            {
                AddLevelOfServiceBasicValues(stopwatches, i, result);
            }

            foreach (DataRow row in data.Rows)
            {
                PopulateTable(isHistogram, result, row, minColumnsToShow - 1);
            }

            return result;
        }

        /// <summary>
        /// The lookup is a linear scan over the stopwatch rows. Only the first row with a matching
        /// id is updated.
        /// </summary>
        private void PopulateTable(bool isHistogram, DataTable levelOfServices, DataRow row, int minColumnsToShow)
        {
            var idCustomPhase = System.Convert.ToInt32(row["idCustomPhase"]);
            var durationUnits = System.Convert.ToInt32(row["duration"]);
            var instanceCount = System.Convert.ToInt32(row["instanceCount"]);

            durationUnits = DurationUnits(isHistogram, minColumnsToShow, durationUnits);

            string levelColumnName = "unit_" + durationUnits;

            foreach (DataRow lrow in levelOfServices.Rows)
            {
                if (System.Convert.ToInt32(lrow["id"]) == idCustomPhase)
                {
                    lrow[levelColumnName] = System.Convert.ToInt32(lrow[levelColumnName]) + instanceCount;
                    return;
                }
            }
        }

        /// <summary>
        /// Clamping applies only outside histogram mode. In histogram mode the duration is used as
        /// is, and the column already exists because UnitColumnsToAdd sized the table from the same
        /// data.
        /// </summary>
        private static int DurationUnits(bool isHistogram, int minColumnsToShow, int durationUnits)
        {
            if (!isHistogram && durationUnits > minColumnsToShow)
            {
                durationUnits = minColumnsToShow;
            }
            return durationUnits;
        }

        private void AddLevelColumns(DataTable levelOfServices)
        {
            levelOfServices.Columns.Add(new DataColumn("id", typeof(int)));
            levelOfServices.Columns.Add(new DataColumn("stopwatchDisplayName", typeof(string)));
            levelOfServices.Columns.Add(new DataColumn("stopwatch", typeof(string)));
        }

        /// <summary>
        /// Returns the larger of the passed-in starting count and the largest duration plus one
        /// over all rows. For example, durations 0, 3 and 5 with a start of 0 give 6.
        /// </summary>
        private int UnitColumnsToAdd(DataTable data, int unitColumnsToAdd)
        {
            foreach (DataRow row in data.Rows)
            {
                var durationUnits = System.Convert.ToInt32(row["duration"]);
                var columnCount = 1 + durationUnits;
                if (columnCount > unitColumnsToAdd)
                {
                    unitColumnsToAdd = columnCount;
                }
            }
            return unitColumnsToAdd;
        }

        private void AddLevelOfServiceBasicValues(List<Stopwatch> stopwatches, int i, DataTable levelOfServices)
        {
            var nrow = levelOfServices.NewRow();
            nrow["id"] = stopwatches[i].Id;
            nrow["stopwatchDisplayName"] = stopwatches[i].DisplayName;
            nrow["stopwatch"] = stopwatches[i].Name;

            foreach (DataColumn column in levelOfServices.Columns)
            {
                SetServiceColumnValue(nrow, column);
            }

            levelOfServices.Rows.Add(nrow);
        }

        /// <summary>
        /// Every integer column except "id" starts at zero. This is what lets PopulateTable add to
        /// unit values without meeting DBNull.
        /// </summary>
        private void SetServiceColumnValue(DataRow row, DataColumn column)
        {
            if (column.DataType == typeof(int) && column.ColumnName != "id")
            {
                row[column.ColumnName] = 0;
            }
        }
    }
}
