/*
 * Declares one argument-free call that returns a federation user model.
 */
using System.Web;

namespace PrireNor.Authentication.Authenticator.Federate.Util
{
    public interface IFederationIdentityModelServiceUtil
    {
        Model.FederationUserModel GetContextVariables();
    }
}
