/*
 * Generates Oracle statements that remove the data hanging off a task, or a functional area
 * position, identified by guid. The task script is one anonymous block run through EXECUTE
 * IMMEDIATE. It collects ids into a reused number collection and deletes child rows before their
 * parents: transition conditions, work items with their assignees, subprocess cases, triggers,
 * alarms and four idTask-linked tables. The position script clears task references first and then
 * appends the injected generator's delete script.
 */
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Text;

using System.Linq;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class OracleDeleteScriptGenerator: IOracleDeleteScriptGenerator
	{
        private readonly IGenericOracleDelete _genericOracleDelete;

        public OracleDeleteScriptGenerator(IGenericOracleDelete genericOracleDelete)
        {
            _genericOracleDelete = genericOracleDelete;
        }

		public string GetTaskAssociatedDataDeleteScript(Guid guid)
		{
            var builder = new StringBuilder();
            
            // The collection variable is named from the first eight characters of the guid text,
            // so guid 1a2b3c4d-... gives table_1a2b3c4d.
            var arrayTable = string.Format("table_{0}", guid.ToString().Substring(0, 8));
            // The returned text is EXECUTE IMMEDIATE '...'; with no enclosing block, so it only
            // runs inside a PL/SQL block. Quotes around the guid are doubled because they sit
            // inside that literal.
            builder.Append("EXECUTE IMMEDIATE ' ");

                builder.Append("DECLARE ");

                //Delete Task TransitionConditions
                builder.Append("TYPE NumList IS TABLE OF NUMBER(10);");
                // One NUMBER(10) collection is reused for every id list below and emptied with
                // .DELETE between uses.
                builder.AppendFormat("{0} NumList;", arrayTable);
                builder.Append("BEGIN ");
                builder.Append("SELECT tc.idTransitionCondition ");
                builder.AppendFormat("BULK COLLECT INTO {0} ", arrayTable);
                builder.Append("FROM TASK t Inner Join ");
                builder.Append("TRANSITIONCONDITION tc on t.idTask = tc.idTask ");
                builder.AppendFormat("WHERE guidTask = ''{0}'';", guid);
                builder.AppendFormat("FORALL i IN {0}.FIRST .. {0}.LAST ", arrayTable);
                builder.AppendFormat("DELETE FROM TransitionCondition WHERE idTransitionCondition = {0}(i);", arrayTable);
                builder.AppendFormat("{0}.DELETE;", arrayTable);

                //Delete Task WorkItems and Subprocess related to them
                builder.Append("SELECT wi.idWorkItem ");
                // Work items of the task itself and of cases whose parent task is this task are
                // gathered together, and UNION removes duplicate ids.
                builder.AppendFormat("BULK COLLECT INTO {0} ", arrayTable);
                builder.Append("FROM TASK t Inner Join ");
                builder.Append("WORKITEM wi on t.idTask = wi.idTask ");
                builder.AppendFormat("WHERE guidTask = ''{0}'' ", guid);

                builder.Append("UNION ");

                builder.Append("SELECT distinct wi.idWorkItem ");
                builder.Append("FROM TASK t Inner Join ");
                builder.Append("WFCASE wfc on t.idTask = wfc.idParentTask Inner Join ");
                builder.Append("WORKITEM wi on wfc.idCase = wi.idCase ");
                builder.AppendFormat("WHERE guidTask = ''{0}'';", guid);

                // NVL makes an empty collection give the range 0 .. -1, so the loop body never
                // runs.
                builder.AppendFormat("FOR i IN NVL({0}.FIRST,0) .. NVL({0}.LAST,-1) LOOP ", arrayTable);
                // Rows keyed by a work item are removed before the work item row itself.
                builder.AppendFormat("DELETE FROM CURRENTASSIGNEE WHERE idWorkItem = {0}(i);", arrayTable);
                builder.AppendFormat("DELETE FROM ASYNCHWORKITEM WHERE idWorkItem = {0}(i);", arrayTable);
                builder.AppendFormat("DELETE FROM WORKITEM WHERE idWorkItem = {0}(i);", arrayTable);
                builder.Append("END LOOP;");
                builder.AppendFormat("{0}.DELETE;", arrayTable);

                // Cases are removed only after their work items were deleted in the step above.
                builder.Append("SELECT distinct wfc.idParentTask ");
                builder.AppendFormat("BULK COLLECT INTO {0} ", arrayTable);
                builder.Append("FROM TASK t Inner Join ");
                builder.Append("WFCASE wfc on t.idTask = wfc.idParentTask ");
                builder.AppendFormat("WHERE guidTask = ''{0}'';", guid);

                builder.AppendFormat("FOR i IN NVL({0}.FIRST,0) .. NVL({0}.LAST,-1) LOOP ", arrayTable);
                builder.AppendFormat("DELETE FROM WFCASE WHERE idParentTask = {0}(i);", arrayTable);
                builder.Append("END LOOP;");

                //Delete Task Triggers
                builder.Append("DELETE FROM PROCESSTRIGGERREGISTERENT ");
                builder.Append("WHERE EXISTS (");
                        builder.Append("SELECT 1 FROM PROCESSTRIGGERREGISTER ");
                        builder.Append("WHERE PROCESSTRIGGERREGISTERENT.idProcessTriggerRegister = PROCESSTRIGGERREGISTER.idProcessTriggerRegister ");
                        builder.AppendFormat("AND PROCESSTRIGGERREGISTER.guidTask = ''{0}'');", guid);
                // Trigger entity rows, matched on idProcessTriggerRegister, are deleted before the
                // trigger registers they belong to.
                builder.AppendFormat("DELETE FROM PROCESSTRIGGERREGISTER WHERE guidTask = ''{0}'';", guid);

                //Delete Task Alarms
                builder.Append("SELECT distinct a.idAlarm ");
                builder.AppendFormat("BULK COLLECT INTO {0} ", arrayTable);
                builder.Append("FROM TASK t Inner Join ");
                builder.Append("ALARM a on t.idTask = a.idTask ");
                builder.AppendFormat("WHERE t.guidTask = ''{0}'';", guid);
                builder.AppendFormat("FOR i IN NVL({0}.FIRST,0) .. NVL({0}.LAST,-1) LOOP ", arrayTable);
                // Each alarm's recipients go before the alarm.
                builder.AppendFormat("DELETE FROM AlarmRecipient WHERE idAlarm = {0}(i);", arrayTable);
                builder.AppendFormat("DELETE FROM Alarm WHERE idAlarm = {0}(i);", arrayTable);
                builder.Append("END LOOP;");

                //Delete GruserQuery Task
                builder.Append("DELETE FROM GruserQuery ");
                // These four tables are cleared by joining to Task on idTask and filtering on
                // guidTask. The Task row itself is never deleted by this script.
                builder.Append("WHERE EXISTS (");
                        builder.Append("SELECT 1 FROM Task ");
                        builder.Append("WHERE GruserQuery.idTask = Task.idTask ");
                        builder.AppendFormat("AND Task.guidTask = ''{0}'');", guid);

                //Delete GrCounter Task
                builder.Append("DELETE FROM GrCounter ");
                builder.Append("WHERE EXISTS (");
                        builder.Append("SELECT 1 FROM Task ");
                        builder.Append("WHERE GrCounter.idTask = Task.idTask ");
                        builder.AppendFormat("AND Task.guidTask = ''{0}'');", guid);

                //Delete SecuentialAssig Task
                builder.Append("DELETE FROM SecuentialAssig ");
                builder.Append("WHERE EXISTS (");
                        builder.Append("SELECT 1 FROM Task ");
                        builder.Append("WHERE SecuentialAssig.idTask = Task.idTask ");
                        builder.AppendFormat("AND Task.guidTask = ''{0}'');", guid);

                //Delete SubprocMapping Task
                builder.Append("DELETE FROM SubprocMapping ");
                builder.Append("WHERE EXISTS (");
                        builder.Append("SELECT 1 FROM Task ");
                        builder.Append("WHERE SubprocMapping.idTask = Task.idTask ");
                        builder.AppendFormat("AND Task.guidTask = ''{0}'');", guid);

                // END closes the inner anonymous block, and the quote and semicolon after it end
                // the EXECUTE IMMEDIATE statement.
                builder.Append("END;");
            builder.Append("'; ");

            return builder.ToString();
		}

		/// <summary>
		/// Returns two parts in order: first an update that clears idFunctionalArea on every task
		/// sharing the functional area of the position with this guid, then the injected
		/// generator's delete script. That generator receives all five arguments unchanged, and the
		/// table names, field name and guid name are used only there.
		/// </summary>
		public string GetFunctionalAreaPositionDeleteScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid)
		{
			StringBuilder builder = new StringBuilder();
            //Remove Functional Area Position associated to a task
            builder.Append("EXECUTE IMMEDIATE ' ");
            builder.Append("UPDATE Task ");
            builder.Append("SET idFunctionalArea = null ");
            builder.Append("WHERE guidTask in ( ");
                     builder.Append("SELECT t.guidTask ");
                            builder.Append("FROM FUNCTIONALAREAPOSITION fap Inner Join ");
                            builder.Append("Task t ON fap.idFunctionalArea = t.idFunctionalArea ");
                     builder.AppendFormat("WHERE guidFunctionalAreaPosition = ''{0}''", guid);
            builder.Append(")'; ");

            // The update comes first in the returned text, so tasks are detached from the area
            // before the delete statements run.
            return builder.ToString() + _genericOracleDelete.GetDeleteWithDependencesScript(principalTableName, dependentTablesName, fieldName, guidName, guid);
        }
    }
}
