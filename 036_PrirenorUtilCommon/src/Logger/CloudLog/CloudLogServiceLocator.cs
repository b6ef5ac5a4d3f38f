using Prirenor.Injection.ServiceLocator;

namespace Prirenor.UtilCommon.Logger.CloudLog
{
    /// <summary>
    /// Global lazy access to ICloudLogService for code that cannot take it by injection.
    /// </summary>
    public class CloudLogServiceLocator : GlobalLazyComponentForLegacyCode<ICloudLogService>
    {
    }
}
