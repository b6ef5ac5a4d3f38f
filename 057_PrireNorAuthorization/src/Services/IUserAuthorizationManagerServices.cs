/*
 * Returns UserAuthorizationMetadata for a credential through two methods with the same signature,
 * the second named for disabled users.
 */
using PrireNor.Authorization.Model;
using PrireNor.Defs;

namespace PrireNor.Authorization.Services
{
    public interface IUserAuthorizationManagerServices
    {
        UserAuthorizationMetadata GetUserAuthorizationsData(ICredential credential);

        UserAuthorizationMetadata GetDisabledUserAuthorizationsData(ICredential credential);
    }
}
