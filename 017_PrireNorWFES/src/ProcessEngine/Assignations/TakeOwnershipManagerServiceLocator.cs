/*
 * Exposes an ITakeOwnershipManager through the GlobalLazyComponentForLegacyCode base, adding
 * nothing of its own.
 */
namespace PrireNor.WFES.ProcessEngine.Assignations
{
    using Prirenor.Injection.ServiceLocator;

    public class TakeOwnershipManagerServiceLocator : GlobalLazyComponentForLegacyCode<ITakeOwnershipManager> {}
}
