/*
 * Runs an upgrade with progress reporting and accepts upgrader registrations.
 */
using PrireNor.Commons.ProgressStatus;

namespace Prirenor.MD.Upgrade
{
    public interface IUpgradeServices
    {
        void Upgrade(IProgressStatus progress);

        void Register(IUpgrader upgrader);
    }
}
