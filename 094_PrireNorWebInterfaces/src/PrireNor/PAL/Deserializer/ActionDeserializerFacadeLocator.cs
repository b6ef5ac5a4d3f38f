/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IActionDeserializerFacade; all its
 * members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.PAL.Deserializer
{
    public class ActionDeserializerFacadeLocator : GlobalLazyComponentForLegacyCode<IActionDeserializerFacade>
    {
    }
}
