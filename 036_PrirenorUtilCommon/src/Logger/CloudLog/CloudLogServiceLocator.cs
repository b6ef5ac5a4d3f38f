/*
 * Exposes ICloudLogService to EventLogRunCloud through its Service property.
 */
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Logger.CloudTrace;

namespace Prirenor.UtilCommon.Logger.CloudLog
{
    public class CloudLogServiceLocator : GlobalLazyComponentForLegacyCode<ICloudLogService>
    {
    }
}
