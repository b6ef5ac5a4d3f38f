/*
 * Checks a user's password and lockout state against policy values that the caller passes in. The
 * age and lockout checks compare dates against the local clock, DateTime.Now. Those dates come
 * from the authentication info or from the injected AuthLogService. The character checks scan the
 * password string. The name check looks for any three-character run of the user name or full name
 * inside the password, ignoring case. The only state the service holds is the log service, so its
 * methods can be called in any order.
 */
using System;
using System.Linq;
using Prirenor.Injection.Attributes;
using LanguageExt;
using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.Organization;
using System.Collections.Generic;
using Prirenor.Interfaces.AuthLog;

namespace PrireNor.Authentication.PasswordPolicy
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class PasswordPolicyService : IPasswordPolicyService
    {
        /// <summary>
        /// Length of each slice of a name that IsContained searches for in the password.
        /// </summary>
        private const int LenghtComparitionBlock = 3;
        private readonly AuthLogService _loggerService;

        public PasswordPolicyService(AuthLogService loggerService)
        {
            _loggerService = loggerService;
        }

        public bool IsValidMinimumPasswordAge(CAuthenticationInfo authInfo, int minimumPasswordAge, out EInvalidPolicy violatedPolicy)
        {
            var isValidMinimumPasswordAge = true;
            violatedPolicy = EInvalidPolicy.Other;
            // Example: a password last changed on day D with a minimum age of 2 days can only be
            // changed from D+2 onward; before that, MinimumPasswordAge is reported. When the check
            // passes, violatedPolicy is Other.
            if (authInfo.LastChangePassword.AddDays(minimumPasswordAge) > DateTime.Now)
            {
                violatedPolicy = EInvalidPolicy.MinimumPasswordAge;
                isValidMinimumPasswordAge = false;
            }
            return isValidMinimumPasswordAge;
        }

        public bool CounterResetEnable(CAuthenticationInfo authInfo, int accountLockoutDuration, int resetAccountLockoutCounter)
        {
            var enableReset = false;
            if (authInfo.FailedLoginAttempts > 0)
            {
                List<AuthLogInfo> lastFailedLogin = _loggerService.GetLastFailedLoginByUser(authInfo.IdUser);
                if (lastFailedLogin.Count > 0)
                {
                    // Only the first entry's date is used, even if the log returns several
                    // failures.
                    var lastFailedLoginDate = lastFailedLogin[0].Date;
                    // A reset is considered only when the lockout duration is at least the reset
                    // window; otherwise the result stays false. Example: with a reset window of 15
                    // and a duration of 30, a last failure 20 minutes ago allows a reset, but one
                    // 10 minutes ago does not.
                    if (accountLockoutDuration >= resetAccountLockoutCounter)
                    {
                        enableReset = (lastFailedLoginDate.AddMinutes(resetAccountLockoutCounter) <= DateTime.Now);
                    }
                }
            }
            return enableReset;
        }

        public bool EnableUnlockingAccount(CAuthenticationInfo authInfo, int accountLockoutDuration)
        {
            var enableUnlockingAccount = false;
            var lastLockEvent = _loggerService.GetLockMaxLoginAttemptsEventByUser(authInfo.IdUser);
            if (lastLockEvent.Count > 0)
            {
                // Unlocking is allowed once the lock time plus the lockout duration in minutes has
                // passed. With no lock event in the log, the result stays false.
                enableUnlockingAccount = (lastLockEvent[0].Date.AddMinutes(accountLockoutDuration) <= DateTime.Now);
            }
            return enableUnlockingAccount;
        }

        public AuthLogInfo GetLastLockedAccountEventByUser(int idUser)
        {
            return _loggerService.GetLastLockedAccountEventByUser(idUser);
        }

        public bool PasswordContainsUppercaseLetters(string password)
        { 
            // Char.IsUpper is Unicode-aware, so capitals outside ASCII also satisfy this rule; the
            // same holds for Char.IsLower below.
            return PasswordToArray(password).Where(Char.IsUpper).Any();
        }

        public bool PasswordContainsLowercaseLetters(string password)
        {
            return PasswordToArray(password).Where(Char.IsLower).Any();
        }

        public bool PasswordContainsEspecialCharacters(string password)
        {
            // Any character that is not an ASCII letter or digit matches, so spaces and accented
            // letters count as special characters too.
            var regex = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9]");
            return regex.IsMatch(password);
        }

        /// <summary>
        ///  Returns if the password contains any part of the user name or the user full name
        /// </summary>
        /// <param name="user">User authentication information</param>
        /// <param name="passwordOption">Password</param>
        /// <returns>true in case contains user or full name, false in case not contains</returns>
        public bool IsPartOfNameIncludedInPassword(CUser user, string passwordOption)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            return IsContained(user.UserName, passwordOption) || IsContained(user.FullName, passwordOption);
        }

        public bool IsContained(string word, string passwordOption)
        {
            var isContained = false;
            var initialIndex = 0;
            // The loop runs word.Length minus 2 times, once for each three-character window. For
            // example, "anna" gives "ann" and "nna". A word shorter than three characters gives no
            // windows and returns false.
            for (var i = 0; i < word.Length - (LenghtComparitionBlock-1); i++)
            {
                string cadena = word.Substring(initialIndex, LenghtComparitionBlock);
                if (passwordOption.IndexOf(cadena, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isContained = true;
                }
                initialIndex++;
            }
            return isContained;
        }

        private IEnumerable<char> PasswordToArray(string password)
        {
            return password.ToCharArray(0, password.Length);
        }
    }
}
