using System;
using Prirenor.Settings;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Reports Selector
    /// </summary>
    public class ReportsKeyLogicSelector
    {
        /// <summary>
        /// Gets the type of Reports Key Strong
        /// </summary>
        /// <returns><see cref="EReportsKeyType"/>EReportsKeyType</returns>
        internal static EReportsKeyType GetBusinessKeyLogic()
        {
            // Relational is the fallback whenever the inline data-mart switch is off or missing.
            if (!UseNewBusinessKeyLogic())
                return EReportsKeyType.Relational;
            
            return EReportsKeyType.InlineDataMart;
        }

        /// <summary>
        /// Gets if the new logic key should be used
        /// </summary>
        /// <returns><see cref="bool"/>New logic key</returns>
        internal static bool UseNewBusinessKeyLogic()
        {
            var settingValue = CSettingsFactory.Settings["EnableInlineDataMartForAnalytics"];
            // Both settings must be on: the data-mart flag defaults to false when missing.
            var datamartSettingEnabled = CSettingsFactory.GetBoolean("DataStoreEnabled", false);

            // A missing or blank value counts as disabled.
            if (string.IsNullOrWhiteSpace(settingValue))
                return false;

            // Only "true" in any case or "1" turn the setting on; any other text, such as "yes",
            // counts as off.
            bool enabled = settingValue.Equals("true", StringComparison.OrdinalIgnoreCase) ||
                settingValue.Equals("1", StringComparison.OrdinalIgnoreCase);

            return enabled && datamartSettingEnabled;

        }

        /// <summary>
        /// Gets the type of Key business logic
        /// </summary>
        /// <returns><see cref="EReportsEmbeddedProcessKeyType"/>EReportsEmbeddedProcessKeyType</returns>
        internal static EReportsEmbeddedProcessKeyType GetEmbeddedProcessKeyLogic()
        {
            if (!UseEmbeddedProcessInReports())
                return EReportsEmbeddedProcessKeyType.Disabled;

            return EReportsEmbeddedProcessKeyType.Enabled;
        }

        /// <summary>
        /// Gets if the new logic key should be used
        /// </summary>
        /// <returns><see cref="bool"/>New logic key</returns>
        internal static bool UseEmbeddedProcessInReports()
        {
            var settingValue = CSettingsFactory.Settings["EnableEmbeddedProcessesInReports"];
            if (string.IsNullOrWhiteSpace(settingValue))
                return false;

            // Same parsing rule as the data-mart switch: only "true" in any case or "1" count as
            // enabled, and blank means disabled.
            return settingValue.Equals("true", StringComparison.OrdinalIgnoreCase) ||
                           settingValue.Equals("1", StringComparison.OrdinalIgnoreCase);

        }

    }
}
