using System;

namespace Prirenor.Settings.KeysBranchByAbstraction
{
    public static class BranchByAbstraction
    {
        private const string On = "1";
        private const string Off = "0";

        public static bool IsCloud()
        {
            // Convert.ToBoolean throws FormatException on values other than "True" or "False",
            // such as "1"; a missing key counts as not cloud.
            if (CSettingsFactory.Settings["EngineRunningInCloud"] != null && Convert.ToBoolean(CSettingsFactory.Settings["EngineRunningInCloud"]))
            {
                return true;
            }
            return false;
        }
    }
}
