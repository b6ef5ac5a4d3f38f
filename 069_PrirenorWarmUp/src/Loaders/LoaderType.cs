/*
 * Holds the string keys used by LoadersFactory and the list of loaders that MainLoader runs.
 */
using System.Collections.Generic;

using Prirenor.WarmUp.Loaders.Configuration;
using Prirenor.WarmUp.Loaders.Multilanguage;
using Prirenor.WarmUp.Loaders.SOA;
using Prirenor.WarmUp.Loaders.WFES;
using Prirenor.WarmUp.Loaders.Rule;

namespace Prirenor.WarmUp.Loaders
{
    public class LoaderType
    {
        /// <summary>
        /// Each key is the bare class name, so MAIN is "MainLoader"; renaming a loader class
        /// changes its key.
        /// </summary>
        public static readonly string MAIN = typeof(MainLoader).Name;
        public static readonly string CONFIGURATION = typeof(ConfigurationLoader).Name;
        public static readonly string UPLOADMAXFILESETTING = typeof(UploadMaxFileSettingLoader).Name;
        public static readonly string MULTILANGUAGE = typeof(MultilanguageLoader).Name;
        public static readonly string RULE = typeof(RuleLoader).Name;
        public static readonly string SOA = typeof(SOALoader).Name;
        public static readonly string WFES = typeof(WFESLoader).Name;

        /// <summary>
        /// Order matters: SelectiveLoad runs these one after another in this order, and Status uses
        /// their count, five, as the progress divisor. The same list object is returned to every
        /// caller.
        /// </summary>
        private static readonly List<string> activeLoaders = new List<string> {CONFIGURATION, UPLOADMAXFILESETTING, MULTILANGUAGE, WFES, SOA};

        public static List<string> AllActiveLoaders()
        {
            return activeLoaders;
        }
    }
}
