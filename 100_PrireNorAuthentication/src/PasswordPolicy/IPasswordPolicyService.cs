/*
 * Declares the password-policy checks. These cover minimum password age, which reports the
 * violated rule through an out value, and the lockout counter reset and unlocking, which are
 * decided from the lockout durations. They also cover character-class tests, whether part of a
 * user's name appears in a password, and the user's last account-locked log event.
 */
using Prirenor.Interfaces.AuthLog;
using PrireNor.Defs;
using PrireNor.Organization;

namespace PrireNor.Authentication.PasswordPolicy
{
    public interface IPasswordPolicyService
    {
        bool IsValidMinimumPasswordAge(CAuthenticationInfo authInfo, int minimumPasswordAge, out EInvalidPolicy eInvalidPolicy);

        bool CounterResetEnable(CAuthenticationInfo authInfo, int accountLockoutDuration, int resetAccountLockoutCounter);

        bool EnableUnlockingAccount(CAuthenticationInfo authInfo, int accountLockoutDuration);

        bool PasswordContainsUppercaseLetters(string password);

        bool PasswordContainsLowercaseLetters(string password);

        bool PasswordContainsEspecialCharacters(string password);

        bool IsPartOfNameIncludedInPassword(CUser user, string passwordOption);

        bool IsContained(string word, string passwordOption);

        AuthLogInfo GetLastLockedAccountEventByUser(int idUser);
    }
}
