/*
 * SQL Server counterpart of the Oracle work calendar builder. Merge fills its template with the
 * schema GUID and the escaped WtsName, and Delete fills it with the Id. Other action types give an
 * empty string.
 */
using System.Text;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.ScriptBuilders
{
	class WorkCalendarScriptBuilderStudioSql : IScriptBuilderStudio
	{
		public string GetScript(AdapterAction relationalObject)
		{
			var stringBuilder = new StringBuilder();
			switch (relationalObject.ScriptActionType)
			{
				case ScriptActionType.Merge:
					var workCalendarRelational = (WorkCalendarRelationalAdapter) relationalObject.RelationalObject;
					
					// The GUID is argument 0 and the name is argument 1 here, the reverse of the
					// Oracle template, so the placeholders must follow this order.
					stringBuilder.AppendLine(string.Format(ScripBuildersResource.MergeWorkCalendar,
						workCalendarRelational.GuidWorkingTimeSchema, EscapeLiteral(workCalendarRelational.WtsName)));
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					stringBuilder.AppendLine(string.Format(ScripBuildersResource.DeleteWorkCalendar, relationalObjectForDelete.Id));
					break;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Doubling single quotes keeps the name a single literal, so Tom's Shift becomes Tom''s
		/// Shift. Null passes through and formats as empty.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
