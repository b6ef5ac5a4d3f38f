/*
 * Declares no members; all behaviour comes from the generic base closed over IUpgradeManager.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.Upgrade
{
    public class UpgraderServiceLocator : GlobalLazyComponentForLegacyCode<IUpgradeManager>
    {

    }
}
