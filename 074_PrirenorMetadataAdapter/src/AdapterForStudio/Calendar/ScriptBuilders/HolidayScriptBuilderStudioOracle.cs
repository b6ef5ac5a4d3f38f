/*
 * Builds an Oracle script for one holiday schema action by filling a resource template. Merge uses
 * the escaped name and the GUID, and Delete uses only the Id. Any other action type returns an
 * empty string.
 */
using System.Text;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.ScriptBuilders
{
	class HolidayScriptBuilderStudioOracle : IScriptBuilderStudio
	{
		public string GetScript(AdapterAction relationalObject)
		{
			var stringBuilder = new StringBuilder();
			switch (relationalObject.ScriptActionType)
			{
				case ScriptActionType.Merge:
					var holidayRelational = (HolidayRelationalAdapter) relationalObject.RelationalObject;

					// The name is argument 0 and the GUID is argument 1, the reverse of the SQL
					// Server builder, so this template's placeholders must follow this order.
					stringBuilder.AppendLine(string.Format(ScripBuildersResource.MergeHolidayOracle,
						EscapeLiteral(holidayRelational.HolidaySchemaName), holidayRelational.GuidHolidaySchema));
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					stringBuilder.AppendLine(string.Format(ScripBuildersResource.DeleteHolidayOracle, relationalObjectForDelete.Id));
					break;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Doubles each single quote so the name fits inside a quoted literal: Joseph's becomes
		/// Joseph''s. A null name stays null, and string.Format prints it as empty.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
