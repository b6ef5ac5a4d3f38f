using System;

namespace Prirenor.Settings.KeysBranchByAbstraction
{
    public static class BranchByAbstraction
    {
        private const string On = "1";
        private const string Off = "0";

        public static bool IsCloud()
        {
            // The setting may hold the On value or "True"/"False";
            // a missing key counts as not cloud.
            var raw = CSettingsFactory.Settings["EngineRunningInCloud"];
            if (raw != null)
            {
                string value = Convert.ToString(raw);
                bool parsed;
                if (value == On || (bool.TryParse(value, out parsed) && parsed))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
