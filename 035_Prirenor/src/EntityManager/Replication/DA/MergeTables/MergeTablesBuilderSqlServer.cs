/*
 * Builds SQL Server MERGE statements from the shared templates, only appending the semicolon SQL
 * Server requires at the end of a MERGE; join columns are left in the update list.
 */
namespace PrireNor.EntityManager.Replication.DA.MergeTables
{
    /// <summary>
    /// Sentence generator for MERGE INTO sentences on SQLServer
    /// </summary>
    internal class MergeTablesBuilderSqlServer : MergeTablesBuilderBase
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
            var sentence = BuildMergeSentenceBase(srcTable, destTable, srcJoinColumns, destJoinColumns, srcUpdateColumns, destUpdateColumns, srcInsertColumns, destInsertColumns);

            // Without the terminator SQL Server rejects the MERGE statement.
            return sentence + ";";
        }

        protected override string BuildMergeSentenceUpdate(
            string srcTable,
            string destTable,
            string[] srcJoinColumns,
            string[] destJoinColumns,
            IColumn[] srcUpdateColumns,
            string[] destUpdateColumns)
        {
            var sentence = BuildMergeSentenceUpdateBase(srcTable, destTable, srcJoinColumns, destJoinColumns, srcUpdateColumns, destUpdateColumns);

            return sentence + ";";
        }
    }
}
