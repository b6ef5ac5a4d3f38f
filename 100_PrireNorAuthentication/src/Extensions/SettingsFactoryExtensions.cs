using LanguageExt;
using Prirenor.Metadata.Settings;
using static LanguageExt.Prelude;

namespace PrireNor.Authentication.Extensions
{
	public static class SettingsFactoryExtensions
	{
		/// <summary>
		/// The setting's value, or None when the setting is missing or empty.
		/// </summary>
		public static Option<string> GetOptionalSetting(this ISettingsFactory settingsFactory, string key)
		{
			var value = settingsFactory.GetSetting(key);
			return string.IsNullOrEmpty(value) ? None : Some(value);
		}
	}
}
