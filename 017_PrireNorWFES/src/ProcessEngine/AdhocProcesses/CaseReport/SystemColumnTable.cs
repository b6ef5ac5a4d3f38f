/*
 * Maps each report system column to its header name, source column, data type and localization
 * key. SystemColumnSolver uses these definitions for both headers and generic value reads.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
	static class SystemColumnTable
	{
		/// <summary>
		/// CaseNumber and CurrentTask have no ColumnName, so a generic read would find nothing;
		/// dedicated code solves them instead. A column with no entry here, such as ProcessName,
		/// makes Get throw KeyNotFoundException.
		/// </summary>
		private static Dictionary<SystemColumn, SystemColumnDefinition> systemColumns = new Dictionary<SystemColumn, SystemColumnDefinition> {
			{ SystemColumn.CaseNumber, new SystemColumnDefinition { Name = "@Metadata.Cases.CaseNumber", DataType = Prirenor.DA.Defs.EDataType.VarChar, LocalizationKey = "ColHeader_RADNUMBER" }},
			{ SystemColumn.CurrentTask, new SystemColumnDefinition { Name = "@Metadata.Task.CurrentTask", DataType = Prirenor.DA.Defs.EDataType.VarChar, LocalizationKey = "ColHeader_CURRENTTASK" }},
			{ SystemColumn.CurrentUserFullName, new SystemColumnDefinition { Name = "@Context.CurrentUser.FullName", ColumnName = "currentAssignee", DataType = Prirenor.DA.Defs.EDataType.VarChar, LocalizationKey = "ColHeader_CURRENTFULLNAME" }},
			{ SystemColumn.EntryDate, new SystemColumnDefinition { Name = "@Metadata.Task.EntryDate", ColumnName = "wiEntryDate", DataType = Prirenor.DA.Defs.EDataType.DateTime, LocalizationKey = "EntryDate" }},
			{ SystemColumn.SolutionDate, new SystemColumnDefinition { Name = "@Metadata.Task.ExpiryDate", ColumnName = "wiSolutionDate", DataType = Prirenor.DA.Defs.EDataType.DateTime, LocalizationKey = "SolutionDate" }},
			{ SystemColumn.CreatorFullName, new SystemColumnDefinition { Name = "@Context.Creator.FullName", ColumnName = "caseCreator", DataType = Prirenor.DA.Defs.EDataType.VarChar, LocalizationKey = "ColHeader_CREATORFULLNAME" }},
			{ SystemColumn.CaseCreationDate, new SystemColumnDefinition { Name = "@Metadata.Cases.CaseCreationDate", ColumnName = "casCreationDate", DataType = Prirenor.DA.Defs.EDataType.DateTime, LocalizationKey = "ColHeader_CASCREATIONDATE" }},
			{ SystemColumn.CaseSolutionDate, new SystemColumnDefinition { Name = "@Metadata.Cases.CaseSolutionDate", ColumnName = "casSolutionDate", DataType = Prirenor.DA.Defs.EDataType.DateTime, LocalizationKey = "ColHeader_CASSOLUTIONDATE" }}
		};

		/// <summary>
		/// Direct indexer lookup, so an unmapped column throws instead of returning null.
		/// </summary>
		internal static SystemColumnDefinition Get(SystemColumn column)
		{
			return systemColumns[column];
		}
	}
}
