/*
 * Named failure codes for a Windows password change; casting any other code yields an unnamed
 * value.
 */
namespace PrireNor.Defs
{
    public enum EWindowsChangePasswordError
    {
        ERROR_ACCESS_DENIED = 5,
        ERROR_INVALID_PASSWORD = 0x56,
        NERR_InvalidComputer = 0x92f,
        NERR_NotPrimary = 0x8b2,
        NERR_UserNotFound = 0x8ad,
        NERR_PasswordTooShort = 0x8c5,
        ERROR_CANT_ACCESS_DOMAIN_INFO = 0x547,
    }
}
