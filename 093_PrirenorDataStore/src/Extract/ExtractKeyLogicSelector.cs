/*
 * Reads the IsDatamartEnabled setting to decide whether the datamart key logic is used.
 */
using System;
using Prirenor.Settings;

namespace Prirenor.DataStore.Extract
{
	internal class ExtractKeyLogicSelector
	{
		public static bool GetBusinessKeyLogic()
		{
			return IsDatamartEnabledDatabase();
		}

		internal static bool IsDatamartEnabledDatabase()
		{
			string setting = CSettingsFactory.Settings["IsDatamartEnabled"];
			// A missing or blank value counts as off. Otherwise only true (in any case) or 1 count
			// as on, so yes or a padded value gives false.
			if (string.IsNullOrWhiteSpace(setting))
			{
				return false;
			}
			return setting.Equals("true", StringComparison.OrdinalIgnoreCase)
		           || setting.Equals("1", StringComparison.OrdinalIgnoreCase);
		}
	}
}
