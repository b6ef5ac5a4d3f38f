/*
 * Describes the log tables of the LogDb group as schema classes nested in the partial
 * AppTables.LogDbSchema, which implements ITableGroup. Each nested class derives from
 * AppTableWithIdentity. Its internal constructor hands the base five values: a number taken from
 * an ETables member, the table name in upper case and in mixed case, TableContentType.Log, and the
 * identity column name. Each class also exposes a Columns object whose read-only strings hold that
 * table's column names, so callers write schema.Columns.IdCase instead of a literal. Apart from
 * these fixed strings, nothing here holds state or talks to a database.
 */
using Vision.DA.AppTablesSchema;

namespace Vision.DA
{
	/// <summary>
	/// Class containing information about base application Tables
	/// </summary>
	public partial class AppTables
	{
		#region LogDb DbSchema

		public partial class LogDbSchema : ITableGroup
		{
			#region RuleLog DbSchemaItem

			/// <summary>
			/// Every schema class below follows the same shape: a Columns field, an internal
			/// constructor that calls the AppTableWithIdentity base, and its own nested
			/// TableColumns type. A change to that pattern has to be repeated in each class.
			/// </summary>
			public class RuleLogDbSchema : AppTableWithIdentity
			{
				/// <summary>
				/// C# runs this field initializer before the base constructor is called. Because
				/// the field is readonly the reference cannot be replaced later, and the strings
				/// inside are readonly as well, so an instance's column names never change.
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// Being internal, this constructor lets only code in this assembly create the
				/// schema. The int cast passes whatever value ETables.RuleLog holds. The two name
				/// arguments are one name, upper-cased and as written. The last argument is the
				/// same string as IdRuleLog below, so change both together.
				/// </summary>
				internal RuleLogDbSchema()
					: base((int)ETables.RuleLog, "RULELOG", "RuleLog", TableContentType.Log, "idRuleLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdRuleLog = "idRuleLog";
					/// <summary>
					/// Only the identity column name is also passed to the base constructor. The
					/// other fields are plain strings, so renaming one of those columns means
					/// editing just its string here.
					/// </summary>
					public readonly string IdRule = "idRule";
					public readonly string RuleName = "ruleName";
					public readonly string RuleVersion = "ruleVersion";
					/// <summary>
					/// Each field name is its string with the first letter upper-cased: ruleDate
					/// becomes RuleDate. The string itself has to match the column name exactly.
					/// </summary>
					public readonly string RuleDate = "ruleDate";
				}
			}

			#endregion
			#region TransitionLog DbSchemaItem

			/// <summary>
			/// Several tables here share column names such as idCase and idUser. Each class still
			/// declares its own nested TableColumns type, so TransitionLogDbSchema.TableColumns and
			/// ReassignLogDbSchema.TableColumns are different types.
			/// </summary>
			public class TransitionLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// The argument order is the same in every constructor in this file: ETables value,
				/// upper-case name, mixed-case name, content type, identity column.
				/// </summary>
				internal TransitionLogDbSchema()
					: base((int)ETables.TransitionLog, "TRANSITIONLOG", "TransitionLog", TableContentType.Log, "idTransitionLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdTransitionLog = "idTransitionLog";
					public readonly string IdCase = "idCase";
					public readonly string IdTransition = "idTransition";
					public readonly string IdUser = "idUser";
					/// <summary>
					/// The tl prefix is part of the column name itself. Other tables use their own
					/// short prefix on the date column (wislEntryDate, alEntryDate, elEntryDate,
					/// xlEntryDate, flEntryDate, ualEntryDate), so the date column cannot be named
					/// by one shared constant.
					/// </summary>
					public readonly string TlEntryDate = "tlEntryDate";
					public readonly string IdWorkItemFrom = "idWorkItemFrom";
					public readonly string IdWorkItemTo = "idWorkItemTo";
					public readonly string IdTransitionType = "idTransitionType";
				}
			}

			#endregion
			#region WIStateLog DbSchemaItem

			/// <summary>
			/// WISTATELOG is WIStateLog upper-cased letter by letter. Every constructor in this
			/// file keeps this relation between its two name arguments.
			/// </summary>
			public class WIStateLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal WIStateLogDbSchema()
					: base((int)ETables.WIStateLog, "WISTATELOG", "WIStateLog", TableContentType.Log, "idWIStateLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdWIStateLog = "idWIStateLog";
					public readonly string IdWorkItem = "idWorkItem";
					public readonly string IdState = "idState";
					public readonly string IdUser = "idUser";
					public readonly string WislEntryDate = "wislEntryDate";
					public readonly string Duration = "duration";
				}
			}

			#endregion
			#region JobLog DbSchemaItem

			/// <summary>
			/// JobLog and CustomJobLog declare exactly the same column strings, identity column
			/// included. They differ only in their ETables value and table names.
			/// </summary>
			public class JobLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// The identity column idJobLog is passed here and again by CustomJobLogDbSchema's
				/// constructor.
				/// </summary>
				internal JobLogDbSchema()
					: base((int)ETables.JobLog, "JOBLOG", "JobLog", TableContentType.Log, "idJobLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdJobLog = "idJobLog";
					public readonly string IdJob = "idJob";
					public readonly string JobExecutionDate = "jobExecutionDate";
					public readonly string JobExecutionResult = "jobExecutionResult";
					public readonly string JobExecutionMessage = "jobExecutionMessage";
				}
			}

			#endregion
			#region ReassignLog DbSchemaItem

			/// <summary>
			/// Reassignments are logged with workflow, case, task and work-item ids in a single
			/// row.
			/// </summary>
			public class ReassignLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal ReassignLogDbSchema()
					: base((int)ETables.ReassignLog, "REASSIGNLOG", "ReassignLog", TableContentType.Log, "idReassignLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdReassignLog = "idReassignLog";
					public readonly string IdWorkflow = "idWorkflow";
					public readonly string IdCase = "idCase";
					public readonly string IdTask = "idTask";
					public readonly string IdWorkItem = "idWorkItem";
					/// <summary>
					/// This table has three user id columns instead of the single idUser column
					/// used by the other log tables.
					/// </summary>
					public readonly string IdOldUser = "idOldUser";
					public readonly string IdNewUser = "idNewUser";
					public readonly string IdAdmonUser = "idAdmonUser";
					/// <summary>
					/// The rl prefix follows the same per-table prefix habit as the entry-date
					/// columns elsewhere.
					/// </summary>
					public readonly string RlOldAssignDate = "rlOldAssignDate";
				}
			}

			#endregion
			#region CustomJobLog DbSchemaItem

			public class CustomJobLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// The identity name idJobLog matches JobLogDbSchema's, so the identity column
				/// alone does not distinguish the two tables. Code must go by the ETables value or
				/// the table name.
				/// </summary>
				internal CustomJobLogDbSchema()
					: base((int)ETables.CustomJobLog, "CUSTOMJOBLOG", "CustomJobLog", TableContentType.Log, "idJobLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdJobLog = "idJobLog";
					public readonly string IdJob = "idJob";
					public readonly string JobExecutionDate = "jobExecutionDate";
					public readonly string JobExecutionResult = "jobExecutionResult";
					public readonly string JobExecutionMessage = "jobExecutionMessage";
				}
			}

			#endregion
			#region AuthLogDbSchema DbSchemaItem

			public class AuthLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// AuthLog records the user both by idUser and by the domain and userName strings,
				/// plus event type and subtype ids.
				/// </summary>
				internal AuthLogDbSchema()
					: base((int)ETables.AuthLog, "AUTHLOG", "AuthLog", TableContentType.Log, "idAuthLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdAuthLog = "idAuthLog";
					public readonly string IdUser = "idUser";
					public readonly string Domain = "domain";
					public readonly string UserName = "userName";
					public readonly string IdAuthEventType = "idAuthEventType";
					public readonly string IdAuthEventSubType = "idAuthEventSubType";
					public readonly string IpAddress = "ipAddress";
					public readonly string AwSubProcessContext = "awSubProcessContext";
					public readonly string AlEntryDate = "alEntryDate";
				}
			}

			#endregion
			#region BAEntityFormLog DbSchemaItem

			public class BAEntityFormLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// The identity column drops the BA prefix (idEntityFormLog for BAEntityFormLog),
				/// while BAPolicyChanges, BAAuditLog and BABizRuleAuditLog keep it. BAScheduleLog
				/// shortens its name to idSchedLog. Identity names therefore cannot be derived from
				/// table names and must be read from each constructor.
				/// </summary>
				internal BAEntityFormLogDbSchema()
					: base((int)ETables.BAEntityFormLog, "BAENTITYFORMLOG", "BAEntityFormLog", TableContentType.Log, "idEntityFormLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdEntityFormLog = "idEntityFormLog";
					public readonly string EntFrmLogKey = "entFrmLogKey";
					public readonly string EntFrmLogValue = "entFrmLogValue";
					public readonly string IdEnt = "idEnt";
					/// <summary>
					/// idSurrogateKey is also a column of FactLog. Both tables declare it
					/// separately.
					/// </summary>
					public readonly string IdSurrogateKey = "idSurrogateKey";
					public readonly string IdWorkItem = "idWorkItem";
					public readonly string IdCase = "idCase";
					public readonly string IdTask = "idTask";
					public readonly string IdUser = "idUser";
					public readonly string EntryDateTime = "entryDateTime";
				}
			}

			#endregion
			#region BAExtendedLog DbSchemaItem

			public class BAExtendedLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// As with BAEntityFormLog, the identity name omits the BA prefix.
				/// </summary>
				internal BAExtendedLogDbSchema()
					: base((int)ETables.BAExtendedLog, "BAEXTENDEDLOG", "BAExtendedLog", TableContentType.Log, "idExtendedLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdExtendedLog = "idExtendedLog";
					public readonly string IdCase = "idCase";
					public readonly string ElEntryDate = "elEntryDate";
					public readonly string ElEntry = "elEntry";
				}
			}

			#endregion
			#region BAXPathLog DbSchemaItem

			/// <summary>
			/// BAXPathLog has the longest column list in this group, twelve names counting the
			/// identity.
			/// </summary>
			public class BAXPathLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BAXPathLogDbSchema()
					: base((int)ETables.BAXPathLog, "BAXPATHLOG", "BAXPathLog", TableContentType.Log, "idXPathLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdXPathLog = "idXPathLog";
					public readonly string XlBeanClass = "xlBeanClass";
					public readonly string XlBeanId = "xlBeanId";
					public readonly string XlXPath = "xlXPath";
					public readonly string XlOldValue = "xlOldValue";
					public readonly string XlNewValue = "xlNewValue";
					public readonly string XlEntryDate = "xlEntryDate";
					public readonly string IdWorkItem = "idWorkItem";
					/// <summary>
					/// XlPBeanClass and XlPBeanId mirror XlBeanClass and XlBeanId above, with a P
					/// added after the prefix.
					/// </summary>
					public readonly string XlPBeanClass = "xlPBeanClass";
					public readonly string XlPBeanId = "xlPBeanId";
					public readonly string XlXpTarget = "xlXpTarget";
					public readonly string XlFormData = "xlFormData";
				}
			}

			#endregion
			#region BARepLog DbSchemaItem

			/// <summary>
			/// BARepLog, JobLog and BAScheduleLog all use the same column pattern with different
			/// stems: an identity, a referenced id, then ExecutionDate, ExecutionResult and
			/// ExecutionMessage. For example, jobExecutionDate corresponds to repExecutionDate and
			/// schedExecutionDate.
			/// </summary>
			public class BARepLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BARepLogDbSchema()
					: base((int)ETables.BARepLog, "BAREPLOG", "BARepLog", TableContentType.Log, "idRepLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdRepLog = "idRepLog";
					public readonly string IdReplication = "idReplication";
					public readonly string RepExecutionDate = "repExecutionDate";
					public readonly string RepExecutionResult = "repExecutionResult";
					public readonly string RepExecutionMessage = "repExecutionMessage";
				}
			}

			#endregion
			#region FactLog DbSchemaItem

			/// <summary>
			/// idFactLogOpType is the only column here whose name refers to a type of operation.
			/// </summary>
			public class FactLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal FactLogDbSchema()
					: base((int)ETables.FactLog, "FACTLOG", "FactLog", TableContentType.Log, "idFactLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdFactLog = "idFactLog";
					public readonly string IdFact = "idFact";
					public readonly string IdLeftEntityKey = "idLeftEntityKey";
					public readonly string IdSurrogateKey = "idSurrogateKey";
					public readonly string IdUser = "idUser";
					public readonly string IdFactLogOpType = "idFactLogOpType";
					public readonly string FlEntryDate = "flEntryDate";
				}
			}

			#endregion
			#region BAPolicyChangesDbSchema DbSchemaItem

			/// <summary>
			/// The table name does not end in Log, yet the constructor still passes
			/// TableContentType.Log like every other class in this group.
			/// </summary>
			public class BAPolicyChangesDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BAPolicyChangesDbSchema()
					: base((int)ETables.BAPolicyChanges, "BAPOLICYCHANGES", "BAPolicyChanges", TableContentType.Log, "idBAPolicyChanges")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdBAPolicyChanges = "idBAPolicyChanges";
					public readonly string ChangeType = "changeType";
					public readonly string IdUser = "idUser";
					public readonly string ChangeDate = "changeDate";
					/// <summary>
					/// The before and after values are stored as two separate columns of the same
					/// row.
					/// </summary>
					public readonly string XmlCodeBefore = "xmlCodeBefore";
					public readonly string XmlCodeAfter = "xmlCodeAfter";
					/// <summary>
					/// Five id columns follow, one for each kind of policy object a change row can
					/// reference.
					/// </summary>
					public readonly string IdBAPolicyRule = "idBAPolicyRule";
					public readonly string IdBADecisionTable = "idBADecisionTable";
					public readonly string IdBAPolicy = "idBAPolicy";
					public readonly string IdBAPolicyVersion = "idBAPolicyVersion";
					public readonly string IdBADefinition = "idBADefinition";
				}
			}

			#endregion
			#region BAScheduleLog DbSchemaItem

			/// <summary>
			/// The identity column idSchedLog does not follow the table name BAScheduleLog.
			/// </summary>
			public class BAScheduleLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BAScheduleLogDbSchema()
					: base((int)ETables.BAScheduleLog, "BASCHEDULELOG", "BAScheduleLog", TableContentType.Log, "idSchedLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdSchedLog = "idSchedLog";
					public readonly string IdSchedObjectId = "idSchedObjectId";
					public readonly string IdSchedObjType = "idSchedObjType";
					public readonly string SchedExecutionDate = "schedExecutionDate";
					public readonly string SchedExecutionResult = "schedExecutionResult";
					public readonly string SchedExecutionMessage = "schedExecutionMessage";
				}
			}

			#endregion
			#region BAAuditLog DbSchemaItem

			public class BAAuditLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BAAuditLogDbSchema()
					: base((int)ETables.BAAuditLog, "BAAUDITLOG", "BAAuditLog", TableContentType.Log, "idBAAuditLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdBAAuditLog = "idBAAuditLog";
					public readonly string ActionType = "actionType";
					public readonly string TableName = "tableName";
					/// <summary>
					/// Upper-casing the first letter of pKField gives PKField, the same rule used
					/// for every other field, even though the result starts with two capitals.
					/// </summary>
					public readonly string PKField = "pKField";
					public readonly string PKValue = "pKValue";
					public readonly string FieldName = "fieldName";
					public readonly string OldValue = "oldValue";
					public readonly string NewValue = "newValue";
					public readonly string UpdateDate = "updateDate";
				}
			}

			#endregion
			#region BAUserAccessLog DbSchemaItem

			public class BAUserAccessLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BAUserAccessLogDbSchema()
					: base((int)ETables.BAUserAccessLog, "BAUSERACCESSLOG", "BAUserAccessLog", TableContentType.Log, "idUserAccessLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdUserAccessLog = "idUserAccessLog";
					public readonly string AccessedPage = "accessedPage";
					public readonly string IdUser = "idUser";
					public readonly string UalEntryDate = "ualEntryDate";
				}
			}

			#endregion
			#region BABizRuleAuditLog DbSchemaItem

			/// <summary>
			/// The column list is BAAuditLog's without tableName, pKField and pKValue. The shared
			/// names are declared again here rather than reused.
			/// </summary>
			public class BABizRuleAuditLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BABizRuleAuditLogDbSchema()
					: base((int)ETables.BABizRuleAuditLog, "BABIZRULEAUDITLOG", "BABizRuleAuditLog", TableContentType.Log, "idBABizRuleAuditLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdBABizRuleAuditLog = "idBABizRuleAuditLog";
					public readonly string ActionType = "actionType";
					public readonly string FieldName = "fieldName";
					public readonly string OldValue = "oldValue";
					public readonly string NewValue = "newValue";
					public readonly string UpdateDate = "updateDate";
				}
			}

			#endregion
			#region BAWfCaseLog DbSchemaItem

			/// <summary>
			/// Besides the case id, this log stores radNumber and an entry date whose name carries
			/// the full wfCaseLog prefix.
			/// </summary>
			public class BAWfCaseLogDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BAWfCaseLogDbSchema()
					: base((int)ETables.BAWfCaseLog, "BAWFCASELOG", "BAWfCaseLog", TableContentType.Log, "idWfCaseLog")
				{ }

				// ------------------------------------------------------------------------------

				public class TableColumns
				{
					// Fields names constants to avoid these names being hardcoded

					public readonly string IdWfCaseLog = "idWfCaseLog";
					public readonly string IdCase = "idCase";
					/// <summary>
					/// RadNumber sits alongside idCase in the same row.
					/// </summary>
					public readonly string RadNumber = "radNumber";
					public readonly string WfCaseLogEntryDate = "wfCaseLogEntryDate";
				}
			}

			#endregion
		}

		#endregion
	}
}
