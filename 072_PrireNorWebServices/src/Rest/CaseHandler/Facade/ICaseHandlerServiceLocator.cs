/*
 * Binds GlobalLazyComponentForLegacyCode to ICaseHandlerFacade without adding any members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.CaseHandler.Facade
{
    /// <summary>
    /// All behaviour comes from the generic base class.
    /// </summary>
    internal class ICaseHandlerServiceLocator : GlobalLazyComponentForLegacyCode<ICaseHandlerFacade>
    {
    }
}
