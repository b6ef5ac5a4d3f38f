/*
 * Emulates a merge on SQL Server with two statements, returned in this order: an UPDATE of
 * matching destination rows through an inner join, then an INSERT of unmatched source rows.
 * Because the update runs first, rows inserted by the second statement are not touched by it. The
 * join, SET and list fragments pair entries by index and need non-empty arrays.
 */
using System.Text;

namespace PrireNor.EntityManager.Replication.DA
{
    internal class UpdateInsertTablesBuilderSQLServer : IMergeTablesBuilder
    {
        /// <summary>
        /// {0} destination, {1} source, {2} SET list, {3} join condition; the UPDATE names the
        /// destination by its dst alias in both SET and FROM.
        /// </summary>
        private const string UpdateSentence = "UPDATE dst SET {2} FROM {0} AS dst INNER JOIN {1} AS src ON {3}; ";
        /// <summary>
        /// {4} destination columns, {5} values selected from src, {2} unused; the NOT EXISTS
        /// subquery reuses the join condition, so only source rows with no match are inserted.
        /// </summary>
        private const string InsertSentence = "INSERT INTO {0} ({4}) SELECT {5} FROM {1} AS src WHERE NOT EXISTS (SELECT 1 FROM {0} dst WHERE {3});";

        public string[] MergeTablesScript(MergeTablesData data)
        {
            return BuildSentences(data.SrcTable, data.DestTable, data.SrcJoinColumns, data.DestJoinColumns, data.SrcUpdateColumns, data.DestUpdateColumns, data.SrcInsertColumns, data.DestInsertColumns);
        }

        public string[] MergeTablesScript(MergeTablesDataOnlyUpdate data)
        {
            return BuildUpdateSentences(data.SrcTable, data.DestTable, data.SrcJoinColumns, data.DestJoinColumns, data.SrcUpdateColumns, data.DestUpdateColumns);
        }

        private static string[] BuildSentences(string srcTable, string destTable, string[] srcJoinColumns, string[] destJoinColumns, IColumn[] srcUpdateColumns, string[] destUpdateColumns, IColumn[] srcInsertColumns, string[] destInsertColumns)
        {
            var joinSentence = BuildJoinSentence(srcJoinColumns, destJoinColumns);
            var updateSentence = BuildUpdateSentence(srcUpdateColumns, destUpdateColumns);
            var destInsertSentence = BuildListSentence(destInsertColumns);
            var srcInsertSentence = BuildValuesSentence(srcInsertColumns);

            // Both formats receive the same six arguments, and each template ignores the ones it
            // does not reference.
            var updateScript = string.Format(UpdateSentence, destTable, srcTable, updateSentence, joinSentence, destInsertSentence, srcInsertSentence);
            var insertScript = string.Format(InsertSentence, destTable, srcTable, updateSentence, joinSentence, destInsertSentence, srcInsertSentence);

            return new[] {updateScript, insertScript};
        }
        
        private static string[] BuildUpdateSentences(string srcTable, string destTable, string[] srcJoinColumns, string[] destJoinColumns, IColumn[] srcUpdateColumns, string[] destUpdateColumns)
        {
            var joinSentence = BuildJoinSentence(srcJoinColumns, destJoinColumns);
            var updateSentence = BuildUpdateSentence(srcUpdateColumns, destUpdateColumns);

            // Only four arguments are needed, since the update template uses {0} to {3}.
            var updateScript = string.Format(UpdateSentence, destTable, srcTable, updateSentence, joinSentence);

            return new[] {updateScript};
        }

        private static StringBuilder BuildUpdateSentence(IColumn[] srcUpdateColumns, string[] destUpdateColumns)
        {
            var builder = new StringBuilder();
            var index = 0;

            // SET targets are qualified with dst; for example, dest "QTY" with RelatedColumn "QTY"
            // gives "dst.QTY = src.QTY".
            builder.AppendFormat("dst.{0} = {1}", destUpdateColumns[index], srcUpdateColumns[index].GetFormattedValue("src"));
            index++;

            for (var i = index; i < srcUpdateColumns.Length; i++)
            {
                builder.AppendFormat(", dst.{0} = {1}", destUpdateColumns[i], srcUpdateColumns[i].GetFormattedValue("src"));
            }

            return builder;
        }

        private static StringBuilder BuildJoinSentence(string[] srcJoinColumns, string[] destJoinColumns)
        {
            var builder = new StringBuilder();
            var index = 0;

            builder.AppendFormat("dst.{0} = src.{1}", destJoinColumns[index], srcJoinColumns[index]);
            index++;

            for (var i = index; i < srcJoinColumns.Length; i++)
            {
                builder.AppendFormat(" AND dst.{0} = src.{1}", destJoinColumns[i], srcJoinColumns[i]);
            }

            return builder;
        }

        private static StringBuilder BuildListSentence(string[] columnList)
        {
            var builder = new StringBuilder();

            builder.Append(columnList[0]);
            for (var i = 1; i < columnList.Length; i++)
            {
                builder.Append(", " + columnList[i]);
            }
            return builder;
        }

        private static StringBuilder BuildValuesSentence(IColumn[] columnList)
        {
            var builder = new StringBuilder();

            // Uses the raw Value rather than GetFormattedValue, so RelatedColumn "QTY" is emitted
            // unprefixed and resolves against src, the only table in the outer SELECT.
            builder.Append(columnList[0].Value);
            for (var i = 1; i < columnList.Length; i++)
            {
                builder.Append(", " + columnList[i].Value);
            }
            return builder;
        }
    }
}
