/*
 * Error codes for user synchronization, numbered from 3000 upward.
 */
namespace PrireNor.Organization.UserSync
{
    public enum UserSyncCodeErrors
    {
        GenericError = 3000,
        MissingRequiredAttribute = 3001,
        ErrorAddingUsers = 3002,
        ErrorUpdatingUsers = 3003,
    }
}
