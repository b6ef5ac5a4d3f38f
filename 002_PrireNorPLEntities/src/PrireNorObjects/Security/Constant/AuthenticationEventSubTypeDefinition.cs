/*
 * Codes 1 to 7 classify authentication event sub types; the values are explicit, so reordering
 * members leaves every code unchanged.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Security.Constant
{
    /// <summary>
    /// Summary description for AuthenticationEventSubTypeDefinition.
    /// </summary>
    public enum AuthenticationEventSubTypeDefinition
    {
        LockedAccount = 1,
        ExpiredAccount = 2,
        InvalidPassword = 3,
        InvalidPolicy = 4,
        UserNotFound = 5,
        UserNotEnabled = 6,
        InvalidAnswer = 7,
    }
}
