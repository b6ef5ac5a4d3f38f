/*
 * Generates T-SQL scripts that remove data tied to a task or to a functional area position. The
 * task script first fills a table variable with id, table name and key column rows for everything
 * reachable from the task. It then takes one row at a time, clears the child rows that hang off
 * work items, alarms or the task, and runs a dynamically built DELETE for the listed row. The
 * position script detaches tasks from the area, then deletes the position and the area. Both
 * suffix their variable names with the first eight characters of the guid.
 */
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SqlDeleteScriptGenerator : ISqlDeleteScriptGenerator
    {
        private readonly IGenericSqlDelete _genericSqlDelete;

        public SqlDeleteScriptGenerator(IGenericSqlDelete genericSqlDelete)
        {
            _genericSqlDelete = genericSqlDelete;
        }

        /// <summary>
        /// Returns one BEGIN/END batch for the task with the given guid. The whole work list is
        /// filled before any delete runs, so every id reached through a join on Task is gathered
        /// while those joins still find rows.
        /// </summary>
        public string GetTaskAssociatedDataDeleteScript(Guid guid)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = guid.ToString().Substring(0, 8);
            string arg = $"table_{text}";
            string arg2 = $"tableName_{text}";
            string arg3 = $"pkColum_{text}";
            string arg4 = $"id_{text}";
            string arg5 = $"result_{text}";
            stringBuilder.Append("BEGIN ");
            // NVARCHAR(25) exactly fits the longest listed table name, ProcessTriggerRegisterEnt,
            // and NVARCHAR(40) fits the longest key column, idProcessTriggerRegisterEnt, at 27
            // characters.
            stringBuilder.AppendFormat("DECLARE @{0} TABLE (id INT, tableName NVARCHAR(25), pkColum NVARCHAR(40)) ", arg);
            stringBuilder.AppendFormat("DECLARE @{0} NVARCHAR(25) ", arg2);
            stringBuilder.AppendFormat("DECLARE @{0} NVARCHAR(40) ", arg3);
            stringBuilder.AppendFormat("DECLARE @{0} int ", arg4);
            // The dynamic statement runs to at most 85 characters, which fits in NVARCHAR(125): 12
            // for DELETE FROM, 25 for the table, 7 for WHERE, 27 for the column, 3 for the equals
            // sign and up to 11 for the id.
            stringBuilder.AppendFormat("DECLARE @{0} NVARCHAR(125) ", arg5);
            stringBuilder.AppendFormat("INSERT INTO @{0} ", arg);
            stringBuilder.Append("SELECT tc.idTransitionCondition, 'TransitionCondition', 'idTransitionCondition' ");
            stringBuilder.Append("FROM Task t Inner Join ");
            stringBuilder.Append("TransitionCondition tc on t.idTask = tc.idTask ");
            stringBuilder.AppendFormat("WHERE guidTask = '{0}' ", guid);
            stringBuilder.Append("UNION ");
            stringBuilder.Append("SELECT  art.idAsynchWIRetry, 'asynchwiretry', 'idAsynchWIRetry'  ");
            stringBuilder.Append("FROM Task t Inner Join ASYNCHWORKITEM awi on t.idTask = awi.idTask  inner join ASYNCHWIRETRY  art on awi.idAsynchWorkitem =art.idAsynchWorkitem ");
            stringBuilder.AppendFormat("WHERE t.guidTask = '{0}'", guid);
            stringBuilder.Append("UNION ");
            stringBuilder.Append("SELECT  awi.idAsynchWorkitem , 'asynchworkitem', 'idAsynchWorkitem' ");
            stringBuilder.Append("FROM Task t Inner Join asynchworkitem awi on t.idTask = awi.idTask ");
            stringBuilder.AppendFormat("WHERE t.guidTask = '{0}'", guid);
            stringBuilder.Append("UNION ");
            stringBuilder.Append("SELECT wi.idWorkItem, 'Workitem', 'idWorkItem'  ");
            stringBuilder.Append("FROM Task t Inner Join ");
            stringBuilder.Append("Workitem wi on t.idTask = wi.idTask  ");
            stringBuilder.AppendFormat("WHERE guidTask = '{0}' ", guid);
            // UNION removes duplicate rows, so a work item reached both directly and through a
            // child case is listed once.
            stringBuilder.Append("UNION ");
            stringBuilder.Append("SELECT distinct wi.idWorkItem, 'Workitem', 'idWorkItem' ");
            stringBuilder.Append("FROM Task t Inner Join ");
            stringBuilder.Append("WfCase [case] on t.idTask = [case].idParentTask Inner Join ");
            stringBuilder.Append("Workitem wi on [case].idCase = wi.idCase ");
            stringBuilder.AppendFormat("WHERE guidTask = '{0}' ", guid);
            // This second INSERT adds to the same list. Child cases are keyed by idParentTask, so
            // the dynamic DELETE for that row removes every WfCase whose parent is this task. The
            // task itself is listed as a Task row.
            stringBuilder.AppendFormat("INSERT INTO @{0} ", arg);
            stringBuilder.Append("SELECT distinct [case].idParentTask, 'WfCase', 'idParentTask' ");
            stringBuilder.Append("FROM Task t Inner Join ");
            stringBuilder.Append("WfCase [case] on t.idTask = [case].idParentTask ");
            stringBuilder.AppendFormat("WHERE guidTask = '{0}' ", guid);
            stringBuilder.Append("UNION ");
            stringBuilder.Append("Select ptre.idProcessTriggerRegisterEnt, 'ProcessTriggerRegisterEnt', 'idProcessTriggerRegisterEnt' ");
            stringBuilder.Append("FROM ProcessTriggerRegisterEnt ptre Inner Join ");
            stringBuilder.Append("ProcessTriggerRegister ptr on ptre.idProcessTriggerRegister = ptr.idProcessTriggerRegister ");
            stringBuilder.AppendFormat("WHERE ptr.guidTask = '{0}' ", guid);
            stringBuilder.Append("UNION ");
            stringBuilder.Append("SELECT distinct a.idAlarm, 'Alarm', 'idAlarm' ");
            stringBuilder.Append("FROM Task t Inner Join ");
            stringBuilder.Append("Alarm a on t.idTask = a.idTask ");
            stringBuilder.AppendFormat("WHERE t.guidTask = '{0}' ", guid);
            stringBuilder.Append("UNION ");
            stringBuilder.Append("SELECT idTask, 'Task', 'idTask' ");
            stringBuilder.Append("FROM Task t ");
            stringBuilder.AppendFormat("WHERE t.guidTask = '{0}' ", guid);
            // Each pass reads one row with TOP(1), runs the cleanup for that table type, executes
            // the statement, then removes one row from the list, and the loop stops once the list
            // is empty.
            stringBuilder.AppendFormat("WHILE EXISTS (Select * From @{0}) ", arg);
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("Select top(1) @{0} = tableName,  @{1} = pkColum, @{2}= id From @{3} ", arg2, arg3, arg4, arg);
            // Before a work item is deleted, its current assignees and asynchronous work items are
            // removed, with the retries going before the work items they join to.
            stringBuilder.AppendFormat("IF(@{0} = 'Workitem') ", arg2);
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DELETE FROM CurrentAssignee WHERE idWorkItem = @{0} ", arg4);
            stringBuilder.AppendFormat("DELETE FROM asynchwiretry WHERE idAsynchWorkitem IN (SELECT idAsynchWorkitem FROM AsynchWorkitem WHERE idWorkitem = @{0}) ", arg4);
            stringBuilder.AppendFormat("DELETE FROM AsynchWorkitem WHERE idWorkitem = @{0} ", arg4);
            stringBuilder.Append("END ");
            stringBuilder.AppendFormat("ELSE IF(@{0} = 'Alarm') ", arg2);
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DELETE FROM AlarmRecipient WHERE idAlarm = @{0} ", arg4);
            stringBuilder.Append("END ");
            // A Task row only triggers deletes from the tables keyed by idTask; no dynamic
            // statement is built for it.
            stringBuilder.AppendFormat("ELSE IF(@{0} = 'Task') ", arg2);
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DELETE FROM GruserQuery WHERE idTask = @{0} ", arg4);
            stringBuilder.AppendFormat("DELETE FROM GrCounter WHERE idTask = @{0} ", arg4);
            stringBuilder.AppendFormat("DELETE FROM SecuentialAssig WHERE idTask = @{0} ", arg4);
            stringBuilder.AppendFormat("DELETE FROM SubprocMapping WHERE idTask = @{0} ", arg4);
            stringBuilder.Append("END ");
            stringBuilder.AppendFormat("IF(@{0} != 'Task') ", arg2);
            stringBuilder.Append("BEGIN ");
            // For example, table Alarm, key idAlarm and id 42 produce DELETE FROM Alarm WHERE
            // idAlarm = 42.
            stringBuilder.AppendFormat("Select top(1) @{0} = 'DELETE FROM ' + @{1}+ ' WHERE ' + @{2} + ' = ' + CAST(@{3} as NVARCHAR) ", new object[4]
            {
                arg5,
                arg2,
                arg3,
                arg4
            });
            stringBuilder.Append("END ");
            stringBuilder.AppendFormat("EXEC (@{0}) ", arg5);
            stringBuilder.AppendFormat("Delete Top (1) from @{0} ", arg);
            stringBuilder.Append("END ");
            // Runs after the loop, once the deletes for the ProcessTriggerRegisterEnt rows found
            // through these registers have been issued.
            stringBuilder.AppendFormat("DELETE FROM ProcessTriggerRegister WHERE guidTask = '{0}' ", guid);
            stringBuilder.Append("END ");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds the delete for the functional area position with the given guid, naming its
        /// tables directly. The guids of tasks that use the position's area are saved first, and
        /// those tasks get idFunctionalArea set to null, so no task still refers to the area when
        /// the area is deleted.
        /// </summary>
        public string GetFunctionalAreaPositionDeleteScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string arg = $"tasks_{guid.ToString().Substring(0, 8)}";
            string arg2 = $"areas_{guid.ToString().Substring(0, 8)}";
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DECLARE @{0} TABLE (guidTask UNIQUEIDENTIFIER) ", arg);
            stringBuilder.AppendFormat("INSERT INTO @{0} ", arg);
            stringBuilder.Append("SELECT t.guidTask ");
            stringBuilder.Append("FROM FUNCTIONALAREAPOSITION fap Inner Join Task t ON fap.idFunctionalArea = t.idFunctionalArea ");
            stringBuilder.AppendFormat("WHERE guidFunctionalAreaPosition = '{0}' ", guid);
            stringBuilder.Append("UPDATE Task ");
            stringBuilder.Append("SET idFunctionalArea = null ");
            stringBuilder.AppendFormat("FROM Task t Inner Join @{0} t1 on t.guidTask = t1.guidTask ", arg);
            stringBuilder.AppendFormat("DECLARE @{0} TABLE (idFunctionalArea INT) ", arg2);
            stringBuilder.AppendFormat("INSERT INTO @{0} ", arg2);
            stringBuilder.Append("SELECT idFunctionalArea FROM FUNCTIONALAREAPOSITION ");
            stringBuilder.AppendFormat("WHERE guidFunctionalAreaPosition = '{0}' ", guid);
            stringBuilder.Append("DELETE FUNCTIONALAREAPOSITION ");
            stringBuilder.AppendFormat("where guidFunctionalAreaPosition = '{0}' ", guid);
            // This join uses the area ids captured before the position row was deleted.
            stringBuilder.Append("DELETE FUNCTIONALAREA FROM FUNCTIONALAREA fa ");
            stringBuilder.AppendFormat("INNER JOIN @{0} a on fa.idFunctionalArea = a.idFunctionalArea ", arg2);
            stringBuilder.Append("END ");
            return stringBuilder.ToString();
        }
    }
}
