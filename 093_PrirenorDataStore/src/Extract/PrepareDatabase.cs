/*
 * Resets the target database before a full load. It empties every table whose name starts with
 * Fact, deletes all rows from six named dimension tables, and drops every table whose name starts
 * with StageP or StageT. Each step is its own SQL batch and runs on the target connection in that
 * order.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.UtilCommon;

namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// Clears facts, dimension data and stage tables
    /// </summary>
    internal class PrepareDatabase : ExtractBase, IExtractData
    {
        /// <summary>
        /// A cursor over INFORMATION_SCHEMA.TABLES builds one "truncate table [name]" per matching
        /// table and runs each with exec. The loop exits once a fetch no longer returns a row.
        /// </summary>
        private string TruncateAllFacts() {
            return String.Format($@"BEGIN   declare @cmd varchar(4000)   declare cmds cursor for    select 'truncate table [' + Table_Name + ']'   from INFORMATION_SCHEMA.TABLES   where Table_Name like 'Fact%'   open cmds   while 1=1   begin       fetch cmds into @cmd       if @@fetch_status != 0 break       exec(@cmd)       end   close cmds;   deallocate cmds END");
        }

        /// <summary>
        /// Uses DELETE rather than TRUNCATE and keeps the table list fixed. A dimension table not
        /// named here keeps its rows.
        /// </summary>
        private string DeleteAllDimData() {
            return String.Format($@"delete from [DimProcess]; delete from [DimOpenCase]; delete from [DimDate]; delete from [DimClosedCase]; delete from [DimUser]; delete from [DimTask]; ");
        }

        /// <summary>
        /// The same cursor pattern as for the fact tables, but each matching table is dropped, not
        /// emptied, so later stage steps must create it again.
        /// </summary>
        private string DeleteStageTablesWithP() {
            return String.Format($@"BEGIN   declare @cmd varchar(4000)  declare cmds cursor for   select 'drop table [' + Table_Name + ']'      from INFORMATION_SCHEMA.TABLES   where Table_Name like 'StageP%'   open cmds   while 1=1   begin       fetch cmds into @cmd       if @@fetch_status != 0 break       exec(@cmd)   end   close cmds;  deallocate cmds END");
        }

        private string DeleteStageTablesWithT() {
            return String.Format($@"BEGIN   declare @cmd varchar(4000)   declare cmds cursor for    select 'drop table [' + Table_Name + ']'   from INFORMATION_SCHEMA.TABLES   where Table_Name like 'StageT%'   open cmds   while 1=1   begin       fetch cmds into @cmd       if @@fetch_status != 0 break       exec(@cmd)   end   close cmds;   deallocate cmds END");
        }

        /// <summary>
        /// Facts are emptied before the dimension rows are deleted. If fact rows refer to the
        /// dimensions through foreign keys, the deletes then meet no referencing rows.
        /// </summary>
        public void ExtractData(CConfiguration source, CConfiguration target) {
            var cmds = new List<string>();
            cmds.Add(TruncateAllFacts());
            cmds.Add(DeleteAllDimData());
            cmds.Add(DeleteStageTablesWithP());
            cmds.Add(DeleteStageTablesWithT());

            foreach (var cmd in cmds) {
                ExecuteSingleQuery(target, cmd);
            }
        }

        public void PostProcess(CConfiguration target) {

        }
    }
}
