/*
 * Exposes IEntityFormServiceFacade through the injection library's global lazy component base,
 * adding no members of its own.
 */
using Prirenor.Injection;
namespace Prirenor.MD.Services.EntityForm.Services
{
    public class EntityFormFacadeServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityFormServiceFacade>
    {
    }
}
