namespace Prirenor.Interfaces.AuthLog
{
    /// <summary>
    /// Enums that describes the diferent log events
    /// </summary>
    public enum AuthenticationLogEventType
    {
        /// <summary>
        /// Values map to stored ids by position, so None is 0 and OnExpireAccount is 9. Only append
        /// new members at the end, or stored ids will decode to the wrong names.
        /// </summary>
        None,
        OnLogin,
        OnLogOff,
        OnFailedLogin,
        OnChangePassword,
        OnChangePasswordFailed,
        OnPasswordReminder,
        OnPasswordReminderFailed,
        OnLockAccount,
        OnExpireAccount
    }

    /// <summary>
    /// Enums that describes the diferent log event sub-types
    /// </summary>
    public enum AuthenticationLogEventSubType
    {
        /// <summary>
        /// Values map to stored ids by position, so None is 0 and FailedAttempt is 9. Members must
        /// not be reordered.
        /// </summary>
        None,
        LockedAccount,
        ExpiredAccount,
        InvalidPassword,
        InvalidPolicy,
        UserNotFound,
        UserNotEnabled,
        InvalidAnswer,
        MaxLoginAttempts,
        FailedAttempt
    }
}
