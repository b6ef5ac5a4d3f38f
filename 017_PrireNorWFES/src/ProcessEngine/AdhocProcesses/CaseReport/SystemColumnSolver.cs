/*
 * Fills the fixed system columns of the ad-hoc case report, both headers and row values. There are
 * two column lists: one for open cases, and a longer one with workitem entry and solution dates,
 * used when closed activities are requested. For a given flag, AppendSystemHeaders and the DataRow
 * overload of AppendSystemData walk the same list, so header and value positions line up. The
 * DataTable overload always uses the open-case list. Task names are checked against the live task
 * service, and SystemColumnTable definitions decide which column and type each general value is
 * read from.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.DA.Defs;
using PrireNor.WFES.Util;


namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
	class SystemColumnSolver
	{
		/// <summary>
		/// The order of this list is the order of the headers and of the values in each row.
		/// </summary>
		private static readonly List<SystemColumn> systemColumns = new List<SystemColumn>
		{
			SystemColumn.CaseNumber,
			SystemColumn.CaseCreationDate,
			SystemColumn.CaseSolutionDate,
			SystemColumn.CreatorFullName,
			SystemColumn.CurrentTask,
			SystemColumn.CurrentUserFullName
		};

		/// <summary>
		/// Adds EntryDate and SolutionDate, read from the workitem columns, for reports that
		/// include closed activities.
		/// </summary>
		private static readonly List<SystemColumn> closedCasesSystemColumns = new List<SystemColumn>
		{
			SystemColumn.CaseNumber,
			SystemColumn.CurrentTask,
			SystemColumn.CurrentUserFullName,
			SystemColumn.EntryDate,
			SystemColumn.SolutionDate,
			SystemColumn.CreatorFullName,
			SystemColumn.CaseCreationDate,
			SystemColumn.CaseSolutionDate
		};

		private readonly ILiveProcessTaskService taskService;
		private readonly IResourceCatalog resourceManager;
		private readonly ILiveProcessService processService;

		public SystemColumnSolver(ILiveProcessTaskService taskService, IResourceCatalog resourceManager, ILiveProcessService processService)
		{
			this.processService = processService;
			this.taskService = taskService;
			this.resourceManager = resourceManager;
		}

		/// <summary>
		/// Display names are localized for the current thread's UI culture.
		/// </summary>
		internal void AppendSystemHeaders(List<ResultHeader> headers, bool retrieveClosedActivities)
		{
			foreach (SystemColumn systemColumn in retrieveClosedActivities ? closedCasesSystemColumns : systemColumns)
			{
				var systemColumnDefinition = SystemColumnTable.Get(systemColumn);
				headers.Add(new ResultHeader
				{
					Name = systemColumnDefinition.Name,
					DisplayName = resourceManager.GetResource(System.Threading.Thread.CurrentThread.CurrentUICulture.Name, systemColumnDefinition.LocalizationKey),
					Type = systemColumnDefinition.DataType
				});
			}
		}

		/// <summary>
		/// Appends one value per column to row. When the current task is not a work unit or task
		/// form, closed-activity reports drop the row by returning false before anything is
		/// appended. Open-case reports still append the values and return false.
		/// </summary>
		internal bool AppendSystemData(ICredential credential, List<object> row, DataRow dataRow, bool retrieveClosedActivities)
		{
			List<SystemColumn> systemColumnsToSolve = retrieveClosedActivities ? closedCasesSystemColumns : systemColumns;
			bool valid;
			var currentTask = SolveCurrentTask(dataRow, out valid, retrieveClosedActivities);
			if (!valid && retrieveClosedActivities)
			{
				return false;
			}
			foreach (var column in systemColumnsToSolve)
			{
				object systemValue = null;
				switch (column)
				{
					// The case number here is the raw radNumber string, unlike the
					// ResultCaseNumber object built by the other overload.
					case SystemColumn.CaseNumber:
						systemValue = SolveNormalizedCaseNumber(dataRow);
						break;
					case SystemColumn.CurrentTask:
						systemValue = currentTask;
						break;
					case SystemColumn.ProcessName:
						systemValue = SolveProcessName(dataRow);
						break;
					case SystemColumn.CurrentUserFullName:
						systemValue = SolveCurrentUserFullName(dataRow);
						break;
					default:
						// The creator name and the case or workitem dates are read through their
						// SystemColumnTable definitions.
						systemValue = SolveGeneral(credential, column, dataRow);
						break;
				}
				row.Add(systemValue);
			}
			return valid;
		}

		private string SolveProcessName(DataRow dataRow)
		{
			string strGuidAdhocProcess = Convert.ToString(dataRow["guidAdhocProcess"]);
			var process = processService.GetProcess(Guid.Parse(strGuidAdhocProcess));
			return process.DisplayName;
		}

		/// <summary>
		/// Builds one report row for a case from its case DataRow plus the workitem rows with the
		/// same idCase. A null workitem table counts as no workitems.
		/// </summary>
		internal void AppendSystemData(ICredential credential, List<object> row, DataRow dataRow, DataTable workitems)
		{
			var idCase = Convert.ToInt32(dataRow["idCase"]);
			List<DataRow> caseWorkitems = new List<DataRow>();
			if (workitems != null)
			{
				foreach (DataRow w in workitems.Rows)
				{
					int idCaseWI = Convert.ToInt32(w["idCase"]);
					if (idCaseWI == idCase)
					{
						caseWorkitems.Add(w);
					}
				}
			}
			// Filled by the CurrentTask step and read by the CurrentUserFullName step, which
			// depends on CurrentTask coming first in systemColumns; with the order reversed this
			// would still be null there. As a result, assignee names belong only to workitems of
			// valid tasks.
			List<DataRow> validWorkitems = null;
			foreach (var column in systemColumns)
			{
				object systemValue = null;
				switch (column)
				{
					case SystemColumn.CaseNumber:
						systemValue = SolveCaseNumber(dataRow);
						break;
					case SystemColumn.CurrentTask:
						systemValue = SolveCurrentTask(caseWorkitems, out validWorkitems);
						break;
					case SystemColumn.CurrentUserFullName:
						systemValue = SolveCurrentUserFullName(validWorkitems);
						break;
					default:
						systemValue = SolveGeneral(credential, column, dataRow);
						break;
				}
				row.Add(systemValue);
			}
		}

		public object SolveCaseNumber(DataRow dataRow)
		{
			return new ResultCaseNumber
			{
				IdCase = Convert.ToInt32(dataRow["idCase"]),
				CaseNumber = dataRow["radNumber"] as string,
				GuidProcess = Convert.ToString(dataRow["guidAdhocProcess"])
			};
		}

		public object SolveNormalizedCaseNumber(DataRow dataRow)
		{
			return dataRow["radNumber"] as string;
		}

		/// <summary>
		/// The task service validates whether each workitem belongs to a valid Ad-hoc task.
		/// Valid workitems are also used to compute assignees.
		/// </summary>
		private List<ResultCurrentTask> SolveCurrentTask(List<DataRow> caseWorkitems, out List<DataRow> validWorkitems, bool retrieveClosedActivities = false)
		{
			validWorkitems = new List<DataRow>();
			var tasks = new List<ResultCurrentTask>();
			foreach (var dataRow in caseWorkitems)
			{
				bool valid;
				string taskName = SolveCurrentTask(dataRow, out valid, retrieveClosedActivities);
				if (valid)
				{
					validWorkitems.Add(dataRow);

					// Each valid workitem adds one entry, so a case with two valid open workitems
					// shows two tasks.
					tasks.Add(
						new ResultCurrentTask
						{
							TaskName = taskName,
							IdCase = Convert.ToInt32(dataRow["idCase"]),
							IdWorkItem = Convert.ToInt32(dataRow["idWorkItem"]),
							ColorState = GetTaskState((DateTime)dataRow["TaskState"])
						});
				}
			}
			return tasks;
		}

		/// <summary>
		/// Colours by due date: Red once the date has passed, Yellow if it is still due before
		/// midnight tonight, and Green after that. Example: at 10:00, a 15:00 date today is Yellow
		/// and a 09:00 date is Red.
		/// </summary>
		private string GetTaskState(DateTime solutionDateTime)
		{
			DateTime now = DateTime.Now;
			DateTime tomorrow = (new DateTime(now.Year, now.Month, now.Day)).AddDays(1);

			if (solutionDateTime < now)
			{
				return "Red";
			}
			if (solutionDateTime < tomorrow)
			{
				return "Yellow";
			}
			return "Green";
		}

		/// <summary>
		/// An empty guidAdhocTask yields a null name but still counts as valid. Otherwise only
		/// WorkUnit and TaskForm tasks are valid, and a task that is not found is invalid.
		/// </summary>
		private string SolveCurrentTask(DataRow dataRow, out bool valid, bool retrieveClosedActivities)
		{
			valid = true;
			string strGuidAdhocTask = Convert.ToString(dataRow["guidAdhocTask"]);
			if (strGuidAdhocTask == "")
			{
				return null;
			}
			var strGuidAdhocProcess = Convert.ToString(dataRow["guidAdhocProcess"]);
			AdhocTask task = taskService.GetTask(Guid.Parse(strGuidAdhocProcess), Guid.Parse(strGuidAdhocTask));
			valid = (task != null && task.TaskType == AdhocTaskType.WorkUnit) || (task != null && task.TaskType == AdhocTaskType.TaskForm);
			if (!valid)
			{
				return null;
			}
			return GetTaskName(task);
		}

		/// <summary>
		/// Falls back to the catalog name when the display name is null or empty.
		/// </summary>
		private string GetTaskName(AdhocTask task)
		{
			if (!string.IsNullOrEmpty(task.DisplayName))
			{
				return task.DisplayName;
			}
			return ((MetadataObjectAdapter)task).CatalogName;
		}

		private List<string> SolveCurrentUserFullName(List<DataRow> caseWorkitems)
		{
			List<string> fullNames = new List<string>();
			foreach (var dataRow in caseWorkitems)
			{
				fullNames.Add(SolveCurrentUserFullName(dataRow));
			}
			return fullNames;
		}

		private string SolveCurrentUserFullName(DataRow dataRow)
		{
			// A null or non-string assignee value becomes an empty string.
			return dataRow["currentAssignee"] as string ?? "";
		}

		/// <summary>
		/// Only DateTime and VarChar definitions are read; any other data type gives null.
		/// </summary>
		private object SolveGeneral(ICredential credential, SystemColumn column, DataRow dataRow)
		{
			var systemColumnDefinition = SystemColumnTable.Get(column);
			object systemValue = null;
			switch (systemColumnDefinition.DataType)
			{
				case EDataType.DateTime:
					systemValue = SolveDateTime(credential, dataRow, systemColumnDefinition.ColumnName);
					break;
				case EDataType.VarChar:
					systemValue = SolveString(dataRow, systemColumnDefinition.ColumnName);
					break;
			}
			return systemValue;
		}

		/// <summary>
		/// The date is formatted for the credential's user and parsed back into a DateTime. A null
		/// column name, a missing column or a DB null gives null.
		/// </summary>
		internal DateTime? SolveDateTime(ICredential credential, DataRow dataRow, string columnName)
		{
			var dateUtillity = new DatesUtillity();
			dateUtillity.Credential = (Authentication.CCredential)credential;
			if (columnName != null && dataRow.Table.Columns.Contains(columnName) && !dataRow.IsNull(columnName))
			{
				string value = dateUtillity.FormatDate(DateTime.Parse(dataRow[columnName].ToString()));
				return DateTime.Parse(value);
			}
			return null;
		}

		/// <summary>
		/// Returns null when the column is absent or its value is not a string, which includes DB
		/// nulls.
		/// </summary>
		internal string SolveString(DataRow dataRow, string columnName)
		{
			if (columnName != null && dataRow.Table.Columns.Contains(columnName))
			{
				return dataRow[columnName] as string;
			}
			return null;
		}
	}
}
