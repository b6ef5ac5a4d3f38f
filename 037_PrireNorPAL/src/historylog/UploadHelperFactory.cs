/*
 * Builds the primary upload helper from every upload setting, and a fallback helper from
 * ScopeFileUploadFactory alone. Both default to DATABASE. HistoryLogManager.findFileUploadLog uses
 * the fallback when the primary returns null.
 */
using Prirenor.Settings;

namespace PrireNor.PAL.historylog
{
    public class UploadHelperFactory
    {
        public static IUploadHelper GetUploadInstance()
        {
            return UploadHelperBuilder.GetInstance()
                .BuildWithRunningInCloudKey()
                .BuildWithFileUploadFactoryKey()
                .BuildWithScopeFileUploadFactoryKey()
                .BuildWithSaveFileUploadLogKey()
                .BuildWithDefault(UploadHelperType.DATABASE)
                .Build();
        }

        public static IUploadHelper GetFallbackUploadInstance()
        {
            return UploadHelperBuilder.GetInstance()
                .BuildWithScopeFileUploadFactoryKey()
                .BuildWithDefault(UploadHelperType.DATABASE)
                .Build();
        }
    }
}
