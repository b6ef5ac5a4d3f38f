/*
 * Upgrades objects of one type from a previous version number to a new one, using registered
 * upgraders.
 */
using Prirenor.Catalog;
using PrireNor.Commons.ProgressStatus;

namespace Prirenor.MD.Upgrade
{
    public interface IUpgradeService
    {
        void Upgrade(Objects type, int previous, int version, IProgressStatus progress);

        void Register(IUpgrader upgrader);

        IUpgrader[] Upgraders { get; }
    }
}
