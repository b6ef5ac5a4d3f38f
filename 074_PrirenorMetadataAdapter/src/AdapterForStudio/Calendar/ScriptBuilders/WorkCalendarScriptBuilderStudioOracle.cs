/*
 * Builds an Oracle script for one working time schema action from resource templates. Merge fills
 * the template with the escaped WtsName and the schema GUID, and Delete fills it with the Id only.
 * Any other action type returns an empty string.
 */
using System.Text;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.ScriptBuilders
{
	class WorkCalendarScriptBuilderStudioOracle : IScriptBuilderStudio
	{
		public string GetScript(AdapterAction relationalObject)
		{
			var stringBuilder = new StringBuilder();

			switch (relationalObject.ScriptActionType)
			{
				case ScriptActionType.Merge:
					var workCalendarRelational = (WorkCalendarRelationalAdapter) relationalObject.RelationalObject;

					// The name is argument 0 and the GUID is argument 1, the opposite order to the
					// SQL Server work calendar builder.
					stringBuilder.AppendLine(string.Format(ScripBuildersResource.MergeWorkCalendarOracle,
						EscapeLiteral(workCalendarRelational.WtsName), workCalendarRelational.GuidWorkingTimeSchema));
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					stringBuilder.AppendLine(string.Format(ScripBuildersResource.DeleteWorkCalendarOracle, relationalObjectForDelete.Id));
					break;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Doubles each single quote so the name stays inside its quoted literal, so Tom's Shift
		/// becomes Tom''s Shift. Null is returned unchanged and formats as empty.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
