using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Multilanguage.Tool
{
    /// <summary>
    /// Resolves the single IExtendedObjectsUpgradeServices implementation lazily through the global
    /// service locator.
    /// </summary>
    public class ExtendedObjectsUpgradeServicesServiceLocator : GlobalLazyComponentForLegacyCode<IExtendedObjectsUpgradeServices>
    {
    }

    /// <summary>
    /// Initial singleton
    /// </summary>
    public interface IExtendedObjectsUpgradeServices
    {
        /// <summary>
        /// Migrate
        /// </summary>
        void Upgrade();
    }

    /// <summary>
    /// Same lazy global lookup, for IPrirenorObjectsUpgradeServices.
    /// </summary>
    public class PrirenorObjectsUpgradeServicesServiceLocator : GlobalLazyComponentForLegacyCode<IPrirenorObjectsUpgradeServices>
    {
    }

    /// <summary>
    /// Initial singleton
    /// </summary>
    public interface  IPrirenorObjectsUpgradeServices
    {
        /// <summary>
        /// Migrate
        /// </summary>
        void Upgrade();
    }
}
