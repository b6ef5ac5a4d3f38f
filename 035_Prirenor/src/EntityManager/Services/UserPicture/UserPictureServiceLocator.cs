/*
 * Gives legacy code lazy global access to the registered IUserPictureService through its generic
 * base class.
 */
using Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.Services;

namespace PrireNor.EntityManager.Services.UserPicture
{
    public class UserPictureServiceLocator : GlobalLazyComponentForLegacyCode<IUserPictureService>
    {
    }
}
