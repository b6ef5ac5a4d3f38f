/*
 * Holds the string keys that name health check test method properties, plus the identifier and
 * name of the Health module.
 */
namespace PrireNor.Defs.HealthCheck.Definitions {
    public static class HCConstants {
        public const string hcTestMethodIdKey = "Id";
        public const string hcTestMethodNameKey = "Name";
        public const string hcTestMethodDescriptionKey = "Description";
        public const string hcTestMethodEnabledKey = "Enabled";
        public const string hcHiddenForDiscoverKey = "HiddenForDiscover";
        public const string hcTestMethodScopeKey = "Scope";
        public const string hcTestMethodArchitectureKey = "Architecture";
        /// <summary>
        /// The module id and the module name hold the same text, but they are separate constants,
        /// so editing one leaves the other unchanged.
        /// </summary>
        public const string hcHealthModuleId = "Health";
        public const string hcHealthModuleName = "Health";
    }
}
