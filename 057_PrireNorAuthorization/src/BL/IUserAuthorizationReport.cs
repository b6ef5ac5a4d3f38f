using PrireNor.Authorization.Model;

namespace PrireNor.Authorization.BL
{
    /// <summary>
    /// Checks whether a user meets an authorization.
    /// </summary>
    public interface IUserAuthorizationReport
    {
        /// <summary>
        /// Determines whether the specified user has authorization.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="authorization">The authorization.</param>
        /// <returns></returns>
        bool HasAuthorization(UserAuthorizationInfo user, Prirenor.Metadata.Authorization.Authorization authorization);
    }
}
