using Prirenor.Injection.ServiceLocator;

namespace PrireNor.BusinessEntities.Studio
{
    /// <summary>
    /// Gives lazily resolved global access to IPrirenorUIServices; the class adds no members of its
    /// own.
    /// </summary>
    public class PrirenorUIServicesServiceLocator : GlobalLazyComponentForLegacyCode<IPrirenorUIServices>
    {
    }
}
