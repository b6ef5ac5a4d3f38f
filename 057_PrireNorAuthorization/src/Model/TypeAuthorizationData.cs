/*
 * Numbered kinds of authorization data, starting at 1, so 0 names no member.
 */
namespace PrireNor.Authorization.Model
{
    public enum TypeAuthorizationData
    {
        Roles = 1,
        Groups = 2,
        Stakeholders = 3,
        PageAuthorizations = 4
    }
}
