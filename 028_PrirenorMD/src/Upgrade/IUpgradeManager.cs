/*
 * Contract that runs an upgrade on a database configuration and reports progress.
 */
using Prirenor.DA;
using Prirenor.Studio.Trace;

namespace Prirenor.MD.Upgrade
{
    public interface IUpgradeManager
    {
        void Upgrade(CConfiguration dbConfig, LightProgressStatus lightProgressStatus, UpgradeFlags flags = null);
    }
}
