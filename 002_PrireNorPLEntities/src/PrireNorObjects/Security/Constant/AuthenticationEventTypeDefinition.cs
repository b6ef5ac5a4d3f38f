/*
 * Authentication event kinds, each with an explicit code from 1 to 9; no member has 0, so
 * default(AuthenticationEventTypeDefinition) names no member.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Security.Constant
{
    /// <summary>
    /// Summary description for AuthenticationEventTypeDefinition.
    /// </summary>
    public enum AuthenticationEventTypeDefinition
    {
        OnLogin = 1,
        OnLogOff = 2,
        OnFailedLogin = 3,
        OnChangePassword = 4,
        OnChangePasswordFailed = 5,
        OnPasswordReminder = 6,
        OnPasswordReminderFailed = 7,
        OnLockAccount = 8,
        OnExpireAccount = 9,
    }
}
