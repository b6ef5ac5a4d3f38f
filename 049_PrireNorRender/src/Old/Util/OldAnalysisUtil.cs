/*
 * Reports whether an analysis database is configured, meaning both its provider type and DSN
 * settings are present.
 */
using Prirenor.Settings;

namespace PrireNor.Render.Old.Util {
    internal class OldAnalysisUtil {
        public bool IsAnalysisDatabase() {
            return CSettingsFactory.Settings["AnalysisPROVIDERTYPE"] != null && CSettingsFactory.Settings["AnalysisDSNDB"] != null;
        }
    }
}
