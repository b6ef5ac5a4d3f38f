/*
 * Base for builders that turn merge table data into one MERGE INTO statement, with dst as the
 * destination alias and src as the source alias. The public MergeTablesScript overloads wrap the
 * dialect-specific abstract builders in a one-element array. Derived classes then call the Base
 * methods, which fill the format templates from comma- or AND-joined fragments. The fragment
 * builders pair source and destination entries by index and read element 0 unconditionally, so
 * every column array must be non-empty.
 */
using System.Text;

namespace PrireNor.EntityManager.Replication.DA.MergeTables
{
    /// <summary>
    /// Base class for Merge-Into sentence generators
    /// </summary>
    internal abstract class MergeTablesBuilderBase : IMergeTablesBuilder
    {
        /// <summary>
        /// Placeholders: {0} destination, {1} source, {2} ON condition, {3} SET list, {4} insert
        /// column list, {5} insert values.
        /// </summary>
        protected const string MergeSentence = "MERGE INTO {0} dst USING {1} src ON ({2}) WHEN MATCHED THEN UPDATE SET {3} WHEN NOT MATCHED THEN INSERT ({4}) VALUES ({5})";
        protected const string MergeSentenceOnlyUpdate = "MERGE INTO {0} dst USING {1} src ON ({2}) WHEN MATCHED THEN UPDATE SET {3} ";
        /// <summary>
        /// Without the update branch, {3} and {4} hold the insert column list and the insert
        /// values.
        /// </summary>
        protected const string MergeSentenceOnlyInsert = "MERGE INTO {0} dst USING {1} src ON ({2}) WHEN NOT MATCHED THEN INSERT ({3}) VALUES ({4})";
        
        protected abstract string BuildMergeSentence(
            string srcTable,
            string destTable,
            string[] srcJoinColumns,
            string[] destJoinColumns,
            IColumn[] srcUpdateColumns,
            string[] destUpdateColumns,
            IColumn[] srcInsertColumns,
            string[] destInsertColumns);

        protected abstract string BuildMergeSentenceUpdate(
            string srcTable,
            string destTable,
            string[] srcJoinColumns,
            string[] destJoinColumns,
            IColumn[] srcUpdateColumns,
            string[] destUpdateColumns);

        /// <summary>
        /// The array form matches IMergeTablesBuilder; UpdateInsertTablesBuilderSQLServer returns
        /// two statements, while this class always returns exactly one.
        /// </summary>
        public string[] MergeTablesScript(MergeTablesData data)
        {
            return new []
            {
                BuildMergeSentence(data.SrcTable, data.DestTable, data.SrcJoinColumns, data.DestJoinColumns, data.SrcUpdateColumns, data.DestUpdateColumns, data.SrcInsertColumns,
                    data.DestInsertColumns)
            };
        }

        public string[] MergeTablesScript(MergeTablesDataOnlyUpdate data)
        {
            return new []
            {
                BuildMergeSentenceUpdate(data.SrcTable, data.DestTable, data.SrcJoinColumns, data.DestJoinColumns, data.SrcUpdateColumns, data.DestUpdateColumns)
            };
        }

        protected string BuildMergeSentenceBase(string srcTable, string destTable, string[] srcJoinColumns, string[] destJoinColumns, IColumn[] srcUpdateColumns, string[] destUpdateColumns, IColumn[] srcInsertColumns,
            string[] destInsertColumns)
        {
            var joinSentence = BuildJoinSentence(srcJoinColumns, destJoinColumns);
            var updateSentence = BuildUpdateSentence(srcUpdateColumns, destUpdateColumns);
            var destInsertSentence = BuildListSentence(destInsertColumns);
            var srcInsertSentence = BuildValuesSentence(srcInsertColumns);

            return string.Format(MergeSentence, destTable, srcTable, joinSentence, updateSentence, destInsertSentence, srcInsertSentence);
        }

        protected virtual string BuildMergeSentenceUpdateBase(string srcTable, string destTable, string[] srcJoinColumns, string[] destJoinColumns, IColumn[] srcUpdateColumns, string[] destUpdateColumns)
        {
            var joinSentence = BuildJoinSentence(srcJoinColumns, destJoinColumns);
            var updateSentence = BuildUpdateSentence(srcUpdateColumns, destUpdateColumns);

            return string.Format(MergeSentenceOnlyUpdate, destTable, srcTable, joinSentence, updateSentence);
        }

        protected string BuildMergeSentenceInsertBase(string srcTable, string destTable, string[] srcJoinColumns, string[] destJoinColumns, IColumn[] srcInsertColumns,
            string[] destInsertColumns)
        {
            var joinSentence = BuildJoinSentence(srcJoinColumns, destJoinColumns);
            var destInsertSentence = BuildListSentence(destInsertColumns);
            var srcInsertSentence = BuildValuesSentence(srcInsertColumns);

            return string.Format(MergeSentenceOnlyInsert, destTable, srcTable, joinSentence, destInsertSentence, srcInsertSentence);
        }

        /// <summary>
        /// Pairs dest[i] with src[i] rendered with the "src" prefix; the loop is bounded by the
        /// source length, so a shorter destination array throws and extra destination entries are
        /// ignored. Example: dest ["NAME","QTY"] with RelatedColumn "NAME" and ValueColumn "0"
        /// gives "NAME = src.NAME, QTY = 0".
        /// </summary>
        protected static StringBuilder BuildUpdateSentence(IColumn[] srcUpdateColumns, string[] destUpdateColumns)
        {
            var builder = new StringBuilder();
            var index = 0;

            // The first pair is written without a separator and the rest get ", "; an empty array
            // throws IndexOutOfRangeException here.
            builder.AppendFormat("{0} = {1}", destUpdateColumns[index], srcUpdateColumns[index].GetFormattedValue("src"));
            index++;

            for (var i = index; i < srcUpdateColumns.Length; i++)
            {
                builder.AppendFormat(", {0} = {1}", destUpdateColumns[i], srcUpdateColumns[i].GetFormattedValue("src"));
            }

            return builder;
        }

        /// <summary>
        /// Example: ["ID","VER"] on both sides gives "dst.ID = src.ID AND dst.VER = src.VER"; names
        /// are inserted without quoting.
        /// </summary>
        protected static StringBuilder BuildJoinSentence(string[] srcJoinColumns, string[] destJoinColumns)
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

        /// <summary>
        /// Plain comma-separated destination names for the INSERT column list.
        /// </summary>
        protected static StringBuilder BuildListSentence(string[] columnList)
        {
            var builder = new StringBuilder();
            var index = 0;

            builder.Append(columnList[index]);
            index++;

            for (var i = index; i < columnList.Length; i++)
            {
                builder.Append(", " + columnList[i]);
            }

            return builder;
        }

        /// <summary>
        /// Uses the same "src" prefix as the SET list, so related columns read from the matched
        /// source row.
        /// </summary>
        protected static StringBuilder BuildValuesSentence(IColumn[] columnList)
        {
            var builder = new StringBuilder();
            var index = 0;

            builder.Append(columnList[index].GetFormattedValue("src"));
            index++;

            for (var i = index; i < columnList.Length; i++)
            {
                builder.Append(", " + columnList[i].GetFormattedValue("src"));
            }

            return builder;
        }
    }
}
