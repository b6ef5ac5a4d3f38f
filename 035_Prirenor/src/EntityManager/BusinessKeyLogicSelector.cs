/*
 * Chooses between the legacy and the new business-key logic from the UseNewBusinessKeyLogic
 * setting, which is read again on each call.
 */
using Prirenor.Settings;
using System;

namespace PrireNor.EntityManager
{
    internal class BusinessKeyLogicSelector
    {
        public static EBusinessKeyType GetBusinessKeyLogic()
        {
            if (!UseNewBusinessKeyLogic())
            {
                return EBusinessKeyType.LegacyBusinessKey;
            }

            return EBusinessKeyType.NewLogicBusinessKey;
        }

        internal static bool UseNewBusinessKeyLogic()
        {
            string settingValue = CSettingsFactory.Settings["UseNewBusinessKeyLogic"];

            if (string.IsNullOrWhiteSpace(settingValue))
            {
                return false;
            }

            // Only "true" or "1", in any letter case, turn the new logic on. A null, blank or
            // other value such as "yes" or " true" (not trimmed) means legacy.
            return settingValue.Equals("true", StringComparison.OrdinalIgnoreCase)
                || settingValue.Equals("1", StringComparison.OrdinalIgnoreCase);
        }
    }
}
