/*
 * SQL Server counterpart of the Oracle holiday builder. The action type picks a resource template:
 * Merge fills it with the GUID and the escaped name, and Delete fills it with the Id. Other action
 * types yield an empty string.
 */
using System.Text;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.ScriptBuilders
{
	class HolidayScriptBuilderStudioSql : IScriptBuilderStudio
	{
		public string GetScript(AdapterAction relationalObject)
		{
			var stringBuilder = new StringBuilder();
			switch (relationalObject.ScriptActionType)
			{
				case ScriptActionType.Merge:
					var holidayRelational = (HolidayRelationalAdapter) relationalObject.RelationalObject;
					// The GUID comes first and the name second, the reverse of the Oracle
					// builder's arguments, so the template placeholders must match.
					stringBuilder.AppendLine(string.Format(ScripBuildersResource.MergeHoliday, holidayRelational.GuidHolidaySchema, EscapeLiteral(holidayRelational.HolidaySchemaName)));
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					stringBuilder.AppendLine(string.Format(ScripBuildersResource.DeleteHoliday, relationalObjectForDelete.Id));
					break;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Doubles single quotes for a quoted literal, so Joseph's becomes Joseph''s. A null value
		/// passes through and is formatted as empty.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
