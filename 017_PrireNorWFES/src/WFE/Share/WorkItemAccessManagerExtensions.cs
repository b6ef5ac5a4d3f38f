/*
 * Decides whether a credential may see a work item, with matching overloads for the full and flat
 * work-item types. A user is in the work item when their own id is among its assignees, or when
 * any user who delegates to them is. Separately, an item counts as shared only when sharing is
 * enabled in ShareActivity, the credential holds the configured share role and the item is flagged
 * as shared. IsCurrentUserInWorkitemOrIsShared combines the two checks for the full type.
 */
using PrireNor.Authentication;
using Prirenor.Injection;
using System.Linq;
using PrireNor.Defs;
using PrireNor.Organization.UserDelegate;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.Share
{
    public static class WorkItemAccessManagerExtensions
    {
        public static bool IsSharedWith(this CWorkItem workItem, CCredential credential)
        {
            if (!ShareActivity.IsEnabled)
            {
                return false;
            }
            // Role names are compared with ordinal, case-sensitive string equality, and the role
            // check is evaluated before the item's IsShared flag.
            return credential.alRoles.Cast<Organization.CRole>().Any(role => role.Name == ShareActivity.RoleName) && workItem.IsShared;
        }


        public static bool IsSharedWith(this CWorkItemFlat workItem, CCredential credential)
        {
            if (!ShareActivity.IsEnabled)
            {
                return false;
            }
            return credential.alRoles.Cast<Organization.CRole>().Any(role => role.Name == ShareActivity.RoleName) && workItem.IsShared;
        }

        public static bool IsCurrentUserInWorkitem(this CWorkItem workItem, CCredential credential)
        {
            bool result = IsCurrentUserInWorkitemByIdUser(workItem, credential.UserId);

            // The delegation lookup calls the delegation service, so it runs only when direct
            // assignment has already failed.
            if (!result && IsDelegateOfCurrentWorkItem(workItem, credential))
            {
                result = true;
            }
            return result;
        }

        public static bool IsCurrentUserInWorkitem(this CWorkItemFlat workItem, CCredential credential)
        {
            bool result = IsCurrentUserInWorkitemByIdUser(workItem, credential.UserId);

            if (!result && IsDelegateOfCurrentWorkItem(workItem, credential))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Short-circuits, so the share check is skipped whenever assignment or delegation already
        /// grants access.
        /// </summary>
        public static bool IsCurrentUserInWorkitemOrIsShared(this CWorkItem workItem, CCredential cCredential)
        {
            return workItem.IsCurrentUserInWorkitem(cCredential) || workItem.IsSharedWith(cCredential);
        }

        private static bool IsCurrentUserInWorkitemByIdUser(CWorkItem workitem, int idUser)
        {
            // Every assignee is cast to CUser, so an assignee of any other type makes Cast throw
            // InvalidCastException.
            return workitem.Assignees.Cast<Organization.CUser>().Any(assignee => assignee.Id == idUser);
        }

        private static bool IsCurrentUserInWorkitemByIdUser(CWorkItemFlat workitem, int idUser)
        {
            return workitem.Assignees.Cast<Organization.CUser>().Any(assignee => assignee.Id == idUser);
        }

        private static bool IsDelegateOfCurrentWorkItem(CWorkItem workitem, CCredential credential)
        {
            var delegatesService = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            // Gets the ids of users who delegate to this user, passing 0 as the second argument.
            var delegates = delegatesService.GetUsersWhoDelegateToUser(credential.iUserId, 0);
            var result = false;
            // The loop does not stop at a match, and result only ever turns from false to true. It
            // is therefore true when at least one delegator is an assignee, and false when there
            // are no delegators.
            foreach (var delegateId in delegates)
            {
                if (IsCurrentUserInWorkitemByIdUser(workitem, delegateId))
                {
                    result = true;
                }
            }
            return result;
        }

        private static bool IsDelegateOfCurrentWorkItem(CWorkItemFlat workitem, CCredential credential)
        {
            var delegatesService = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            var delegates = delegatesService.GetUsersWhoDelegateToUser(credential.iUserId, 0);
            var result = false;
            foreach (var delegateId in delegates)
            {
                if (IsCurrentUserInWorkitemByIdUser(workitem, delegateId))
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
