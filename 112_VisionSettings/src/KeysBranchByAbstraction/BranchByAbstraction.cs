using System;


namespace Vision.Settings.KeysBranchByAbstraction
{
    /// <summary>
    /// Branch by abstraction keys
    /// </summary>
    public static class BranchByAbstraction
    {
        const string ON = "1";
        const string OFF = "0";

        /// <summary>
        /// Key for on/off oracle unicode support in .NET
        /// </summary>
        const string OracleUnicodeSupport = "OracleUnicodeSupport";

        /// <summary>
        /// Key for on/off the enforce policies support
        /// </summary>
        const string EnforcePoliciesSupportKey = "EnforcePoliciesSupport";

        /// <summary>
        /// Returns true if the oracle unicode key is =1 
        /// </summary>
        public static bool IsOnOracleUnicodeSupport
        {
            get
            {
                // A toggle is on only when the setting equals "1" exactly. A missing key, "true"
                // or " 1" all read as off.
                return CSettingsFactory.Settings[OracleUnicodeSupport] != null && CSettingsFactory.Settings[OracleUnicodeSupport].Equals(BranchByAbstraction.ON);
            }
        }

        /// <summary>
        /// Returns true if the EnforcePolicies key is =1
        /// </summary>
        public static bool EnforcePoliciesSupport
        {
            get
            {
                // Same rule as the Oracle toggle: only the exact string "1" turns this on.
                return CSettingsFactory.Settings[BranchByAbstraction.EnforcePoliciesSupportKey] != null && CSettingsFactory.Settings[BranchByAbstraction.EnforcePoliciesSupportKey].Equals(BranchByAbstraction.ON);
            }
        }
    }
}
