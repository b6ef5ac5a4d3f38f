/*
 * Numbered user states for reports. UserInactive is 0, so default(TypeUserReport) is UserInactive.
 */
namespace PrireNor.Authorization.Services
{
    public enum TypeUserReport
    {
        UserInactive = 0,
        UserActive = 1
    }
}
