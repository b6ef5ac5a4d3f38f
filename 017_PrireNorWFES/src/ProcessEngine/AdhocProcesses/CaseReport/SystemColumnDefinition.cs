/*
 * Describes one report system column: its header name, source column, localization key and data
 * type.
 */
using Prirenor.DA.Defs;
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
	class SystemColumnDefinition
	{
		internal string Name { get; set; }

		internal string ColumnName { get; set; }

		internal string LocalizationKey { get; set; }

		internal EDataType DataType { get; set; }
	}
}
