namespace Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType
{
    /// <summary>
    /// Possible options for the Authentication log type. Contains the event subtype.
    /// </summary>
    public enum Authentication
    {
        /// <summary>
        /// None is 0 and has no trace level in AuthenticationEvent. Values are implicit, so add new
        /// entries only at the end.
        /// </summary>
        None,
        Login,
        Logoff,
        OnFailedLoginUserNotFound,
        OnFailedLoginUserNotEnabled,
        OnFailedLoginFailedAttempt,
        OnChangePassword,
        OnChangePasswordOldPasswordInvalid,
        OnChangePasswordInvalidPassword,
        OnChangePasswordFailedAttempt,
        PasswordReminder,
        PasswordReminderFailed,
        LockAccount,
        ExpireAccount
    }
}
