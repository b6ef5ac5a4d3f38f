/*
 * Builds Oracle MERGE statements, first dropping every destination column that is also used in the
 * join from the update list, since Oracle refuses to update ON-clause columns. If nothing is left
 * to update, the full merge falls back to an insert-only MERGE and the update-only merge returns
 * an empty string.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.EntityManager.Replication.DA.MergeTables
{
    /// <summary>
    /// Sentence generator for MERGE INTO sentences on Oracle
    /// </summary>
    internal class MergeTablesBuilderOracle : MergeTablesBuilderBase
    {
        protected override string BuildMergeSentence(
            string srcTable,
            string destTable,
            string[] srcJoinColumns,
            string[] destJoinColumns,
            IColumn[] srcUpdateColumns,
            string[] destUpdateColumns,
            IColumn[] srcInsertColumns,
            string[] destInsertColumns)
        {
            // The ref parameter lets the helper replace srcUpdateColumns with its filtered array,
            // which keeps both lists aligned by index.
            destUpdateColumns = AdjustUpdateColumns(destJoinColumns, ref srcUpdateColumns, destUpdateColumns);

            // Example: joining on ID and updating only ID empties both lists, so only a WHEN NOT
            // MATCHED branch is emitted.
            if (srcUpdateColumns.Length == 0)
            {
                return BuildMergeSentenceInsertBase(srcTable, destTable, srcJoinColumns, destJoinColumns, srcInsertColumns, destInsertColumns);
            }

            return BuildMergeSentenceBase(srcTable, destTable, srcJoinColumns, destJoinColumns, srcUpdateColumns, destUpdateColumns, srcInsertColumns, destInsertColumns);
        }

        protected override string BuildMergeSentenceUpdate(
            string srcTable,
            string destTable,
            string[] srcJoinColumns,
            string[] destJoinColumns,
            IColumn[] srcUpdateColumns,
            string[] destUpdateColumns)
        {
            destUpdateColumns = AdjustUpdateColumns(destJoinColumns, ref srcUpdateColumns, destUpdateColumns);

            if (destUpdateColumns.Length == 0 || srcUpdateColumns.Length == 0)
            {
                // Callers receive a one-element array holding an empty string rather than no
                // statement.
                return string.Empty;
            }

            return BuildMergeSentenceUpdateBase(srcTable, destTable, srcJoinColumns, destJoinColumns, srcUpdateColumns, destUpdateColumns);
        }

        /// <summary>
        /// Comparison ignores case, so a join column "Id" removes an update column "ID". Source
        /// entries are kept by position, so srcUpdateColumns must be at least as long as
        /// destUpdateColumns.
        /// </summary>
        private static string[] AdjustUpdateColumns(string[] destJoinColumns, ref IColumn[] srcUpdateColumns, string[] destUpdateColumns)
        {
            var newDestUpdateCol = new List<string>();
            var newSrcUpdateCol = new List<IColumn>();

            // ORA-38104: Columns referenced in the ON Clause cannot be updated
            for (var i = 0; i < destUpdateColumns.Length; i++)
            {
                var destUpdateColumn = destUpdateColumns[i];
                // if the destination column is in the join condition it is ignored
                if (Array.Exists(destJoinColumns, joinColumn => string.Compare(joinColumn, destUpdateColumn, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    continue;
                }
                newDestUpdateCol.Add(destUpdateColumn);
                newSrcUpdateCol.Add(srcUpdateColumns[i]);
            }

            destUpdateColumns = newDestUpdateCol.ToArray();
            srcUpdateColumns = newSrcUpdateCol.ToArray();

            return destUpdateColumns;
        }
    }
}
