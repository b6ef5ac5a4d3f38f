/*
 * Lists the 23 user handler actions, covering settings, users, groups, domains, events, the
 * authentication log, default process assignees, profiles, login and logoff. The names mix lower
 * and upper camel case, and the members take the implicit values 0 to 22 in declaration order.
 */
namespace PrireNor.Web.Services.Rest.UserHandler.Controller
{
    public enum UserHandlerActions
    {
        getCurrentUserSettings,
        DisableDelegateUser,
        GetAllUsers,
        GetUsers,
        GetGroupUsers,
        GetAllGroups,
        getDomains,
        getEventTypes,
        getEventSubTypes,
        getAuthLog,
        setDefaultAssignationUserToProcess,
        getDefaultAssignationUserToProcess,
        getDefaultAssignationUserToAllProcess,
        getUserAuthenticationInfo,
        updateUserAuthenticationInfo,
        generateDataToSendByEmail,
        getProfilesTypes,
        searchProfiles,
        getUsersByProfile,
        removeUserFromProfile,
        addUserToProfile,
        /// <summary>
        /// Authentication and logoff sit at the end, so adding members above them would shift their
        /// numeric values.
        /// </summary>
        authenticateUser,
        logOff
    }
}
