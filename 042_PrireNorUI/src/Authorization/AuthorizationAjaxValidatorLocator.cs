/*
 * Gives legacy code lazy global access to the registered IAuthorizationAjaxValidator by inheriting
 * the generic locator, adding no members.
 */
using PrireNor.Authorization.Services;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using System.Web;

namespace PrireNor.UI.Authorization
{
    public class AuthorizationAjaxValidatorLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthorizationAjaxValidator>
    {
    }
}
