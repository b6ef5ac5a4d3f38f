/*
 * Decides what the current user may do with a workflow work item when its task can be assigned to
 * everyone and the business parameter for read-only mode on such tasks is on. Entry points first
 * pick a work item, either by an explicit id or as the first non-plan work item of the case.
 * CreateResponse then gathers flags into an UnAssignedVO: whether the Everyone method applies,
 * whether the mode is on, whether the user is the single assignee or delegated by them, whether
 * they can work on the item, and the assignee count. Paired overloads run the same logic for
 * CWorkItem and the flat CWorkItemFlat form. Delegation checks all use the delegation manager's
 * list of users who delegate to the current user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.ProcessEngine.Assignations;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Configuration;
using PrireNor.Defs;
using PrireNor.Defs.TakeOwnership;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.WFES.ProcessEngine.Assignations.EveryOne;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    using Assignations = Prirenor.Metadata.ProcessEngine.Assignations.Assignations;
    /// <summary>
    /// Registered as the default implementation of ITakeOwnershipManager with a lifetime-scoped
    /// lifetime, so the injected managers below are resolved per scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class TakeOwnershipManager : ITakeOwnershipManager
    {
        private readonly IAssignationManager _assignationManager;
        /// <summary>
        /// Source of the business parameters; the read-only Everyone switch is read from it on each
        /// call, not cached.
        /// </summary>
        private readonly IConfigurationManager _configurationManager;
        /// <summary>
        /// Supplies the ids of users who delegate to a given user; every delegation check in this
        /// class relies on it.
        /// </summary>
        private readonly IUserDelegationManager _userDelegationManager;
        /// <summary>
        /// Used only by the CWorkItem form of CreateResponse; the flat form reads the assignation
        /// rules directly instead.
        /// </summary>
        private readonly IAssignationEveryOneValidator _assignationEveryOneValidator;

        public TakeOwnershipManager(IAssignationManager assignationManager,
                                    IConfigurationManager configurationManager,
                                    IUserDelegationManager userDelegationManager,
                                    IAssignationEveryOneValidator assignationManagerEveryOne)
        {
            _assignationManager = assignationManager;
            _configurationManager = configurationManager;
            _userDelegationManager = userDelegationManager;
            _assignationEveryOneValidator = assignationManagerEveryOne;
        }

        /// <summary>
        /// With the mode off, this returns UnAssignedVO.DEFAULT without touching the work items.
        /// Otherwise fromWorkItemId == -1 means "pick automatically": the first non-plan work item
        /// whose case id equals process.Id is used. If no work item is found, DEFAULT is returned
        /// too.
        /// </summary>
        public UnAssignedVO GetUnAssignedConfiguration(long fromWorkItemId, CProcess process, List<CWorkItem> workitems)
        {
            if (IsEnabledReadOnlyForAsigneeToEveryone())
            {
                var authenticationService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
                // The credential comes from the current HTTP request, so this path depends on
                // HttpContext.Current.
                ICredential credential = authenticationService.GetCurrentCredential(HttpContext.Current);

                var process1 = process;
                
                try
                {
                    // Plan work items are dropped before the automatic pick, so a plan item is
                    // never chosen when the id is -1.
                    var filteredWorkitems = FindValidWorkitems(workitems);

                        // Get default task form workitem                        
                        CWorkItem wkItem;
                        // An explicit id bypasses the filtered list, so it is used even when every
                        // work item is a plan item.
                        if (filteredWorkitems.Count > 0 || fromWorkItemId != -1)
                        {
                            if (fromWorkItemId == -1)
                                wkItem = FindWorkItemByCase(filteredWorkitems, process1.Id);
                            else
                                wkItem = process1.getWorkItemById(fromWorkItemId);
                        }
                    else // In case , the process only have the plan of execuation in first workitem 
                    {
                        return UnAssignedVO.DEFAULT;
                    }

                        if (wkItem != null)
                        {
                    return CreateResponse(credential, wkItem);
                        }
                }
                catch (Exception ex)
                {
                    // Any failure in selection or in building the response is rethrown as an
                    // ArgumentException, with the original kept as the inner exception.
                    throw new ArgumentException("Unassigned error: \n" + ex.Message, ex);
                }
            }

            return UnAssignedVO.DEFAULT;
        }

        /// <summary>
        /// Same flow as the CWorkItem overload, but plan items are recognised by a non-null
        /// IdPlanActivity and the item is looked up with getWorkItemFlatById.
        /// </summary>
        public UnAssignedVO GetUnAssignedConfiguration(long fromWorkItemId, CProcess process, List<CWorkItemFlat> workitems)
        {
            if (IsEnabledReadOnlyForAsigneeToEveryone())
            {
                var authenticationService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
                var credential = authenticationService.GetCurrentCredential(HttpContext.Current);

                var process1 = process;

                try
                {
                    var filteredWorkitems = FindValidWorkitems(workitems);

                        // Get default task form workitem
                        CWorkItemFlat wkItem;
                        if(filteredWorkitems.Count > 0 || fromWorkItemId != -1)
                        {
                            if (fromWorkItemId == -1)
                                wkItem = FindWorkItemByCase(filteredWorkitems, process1.Id);
                            else
                                wkItem = process1.getWorkItemFlatById(fromWorkItemId);
                    }
                    else // In case , the process only have the plan of execuation in first workitem 
                    {
                        return UnAssignedVO.DEFAULT;
                    }

                        if (wkItem != null)
                        {
                    return CreateResponse(credential, wkItem);
                        }
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unassigned error: \n" + ex.Message, ex);
                }
            }

            return UnAssignedVO.DEFAULT;
        }

        /// <summary>
        /// Returns true when the read-only Everyone rule does not apply to the task. When it does
        /// apply, the assignee list must pass ValidateAssignees. Example: mode on and Everyone,
        /// with assignees 5 (the current user) and 9, where 9 delegates to 5, gives true. With
        /// assignees 5 and 7, and no delegation, it gives false.
        /// </summary>
        public bool IsEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne(CWorkItem workitem)
        {
            var authenticationService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
            ICredential credential = authenticationService.GetCurrentCredential(HttpContext.Current);
            bool isEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne =
                ValidateReadOnlyModeAndAssignationModeIsEveryOne(workitem.Task.Guid);
            return !isEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne || (isEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne && ValidateAssignees(credential, workitem.Assignees));
        }

        /// <summary>
        /// True only when both the business parameter is on and at least one precondition of the
        /// task's assignation rules uses AssignationMethod.Everyone.
        /// </summary>
        public bool ValidateReadOnlyModeAndAssignationModeIsEveryOne(Guid taskGuid)
        {
            Assignations assignation = _assignationManager.GetAssignationRules(taskGuid);
            bool hasItAssignationMethodEveryone = HasItAssignationMethodEveryone(assignation);

            return _configurationManager.GetBusinessParams().EnableReadOnlyModeForAssignationTypeEveryone && hasItAssignationMethodEveryone;
        }

        /// <summary>
        /// The user qualifies by appearing among the assignees, or failing that by being delegated
        /// by any assignee. Even then, only Active or Assigned work items give true.
        /// </summary>
        public bool CanWorkOnThisTask(ICredential credential, CWorkItem workItem)
        {
            bool isAssignee = false;
            foreach (CUser assignee in workItem.Assignees)
            {
                if (assignee.Id == credential.UserId)
                {
                    isAssignee = true;
                }
            }

            if (!isAssignee)
            {
                // The delegation lookup runs only when a direct match was not found.
                isAssignee = UserIsDelegatedByAnyAssignee(credential, workItem.Assignees);
            }
            return isAssignee && (workItem.WorkItemState == EWorkItemState.Active
                                  || workItem.WorkItemState == EWorkItemState.Active
                                  || workItem.WorkItemState == EWorkItemState.Assigned
                                  || workItem.WorkItemState == EWorkItemState.Assigned);
        }

        /// <summary>
        /// Mirror of the public overload for flat work items, which expose the state as
        /// WorkitemState.
        /// </summary>
        private bool CanWorkOnThisTask(ICredential credential, CWorkItemFlat workItem)
        {
            bool isAssignee = false;
            foreach (CUser assignee in workItem.Assignees)
            {
                if (assignee.Id == credential.UserId)
                {
                    isAssignee = true;
                }
            }

            if (!isAssignee)
            {
                isAssignee = UserIsDelegatedByAnyAssignee(credential, workItem.Assignees);
            }
            return isAssignee && (workItem.WorkitemState == EWorkItemState.Active
                                  || workItem.WorkitemState == EWorkItemState.Active
                                  || workItem.WorkitemState == EWorkItemState.Assigned
                                  || workItem.WorkitemState == EWorkItemState.Assigned);
        }

        /// <summary>
        /// Builds the full response for a CWorkItem. Each flag comes from a separate query, so one
        /// response may call the configuration manager twice and the delegation manager more than
        /// once.
        /// </summary>
        private UnAssignedVO CreateResponse(ICredential credential, CWorkItem workitem)
        {
            return new UnAssignedVO
                   {
                       IsAssignationMethodEveryone = _assignationEveryOneValidator.IsEveryOne(workitem.Task.Guid, workitem),
                       IsEnabledReadOnlyForAsigneeToEveryone = IsEnabledReadOnlyForAsigneeToEveryone(),
                       IsCurrentUserCurrentAsignee = IsCurrentUserCurrentAsignee(credential, workitem.Assignees),
                       CanWorkOnThisTask = CanWorkOnThisTask(credential, workitem),
                       TotalAssigneesCount = _assignationManager.GetWorkItemAllAssigneesCount(workitem.Id),
                       ReleaseFromStudioConfiguration = _configurationManager.GetBusinessParams().AlwaysEnableReleaseButtonOnReadOnlyMode,
                       IsAdhocTask = workitem.Task.IdAdhocTask.HasValue
                   };
        }

        /// <summary>
        /// Flat-item variant. It decides Everyone from the task's assignation rules rather than the
        /// injected validator, and it sets only these five properties.
        /// </summary>
        public UnAssignedVO CreateResponse(ICredential credential, CWorkItemFlat workitem)
        {
            return new UnAssignedVO
                   {
                       IsAssignationMethodEveryone = IsAssignationMethodEveryone(workitem.Task.Guid),
                       IsEnabledReadOnlyForAsigneeToEveryone = IsEnabledReadOnlyForAsigneeToEveryone(),
                       IsCurrentUserCurrentAsignee = IsCurrentUserCurrentAsignee(credential, workitem.Assignees),
                       CanWorkOnThisTask = CanWorkOnThisTask(credential, workitem),
                       TotalAssigneesCount = _assignationManager.GetWorkItemAllAssigneesCount(workitem.Id),
                   };
        }

        /// <summary>
        /// Delegation onto the work item is allowed only when all three flags hold: the user can
        /// work on it, read-only Everyone mode is on, and the task uses the Everyone method.
        /// </summary>
        public bool CanAssingUserDelegateToWorkitem(ICredential credential, CWorkItem workitem)
        {
            UnAssignedVO canAssignUserDelegate = CreateResponse(credential, workitem);
            return canAssignUserDelegate.CanWorkOnThisTask
                   && canAssignUserDelegate.IsEnabledReadOnlyForAsigneeToEveryone
                   && canAssignUserDelegate.IsAssignationMethodEveryone;
        }

        /// <summary>
        /// The work item is loaded by id alone, without a credential or case; the case-aware
        /// overload below goes through the process instance.
        /// </summary>
        public UnAssignedVO GetTakeOwnershipByIdWorkitem(ICredential credential, long idWorkitem)
        {
            CWorkItem cworkitem = CWorkItemManager.GetWorkItemById(idWorkitem);
            return GetTakeOwnerShipByCWorkitem(credential, cworkitem);
        }

        public UnAssignedVO GetTakeOwnershipByIdCaseAndIdWorkitem(ICredential credential, int idCase, long idWorkitem)
        {
            CWorkItem cworkitem = GetWorkItem(credential, idCase, idWorkitem);
            return GetTakeOwnerShipByCWorkitem(credential, cworkitem);
        }

        /// <summary>
        /// Adds the task's own release and cancel-case permissions to the standard response.
        /// </summary>
        private UnAssignedVO GetTakeOwnerShipByCWorkitem(ICredential credential, CWorkItem cworkitem)
        {
            UnAssignedVO unAssignedVO = new UnAssignedVO();
            unAssignedVO = CreateResponse(credential, cworkitem);
            unAssignedVO.ReleaseFromTask = cworkitem.Task.AllowReleaseActivity;
            unAssignedVO.AllowCancelCase = cworkitem.Task.AllowCancelCase;
            return unAssignedVO;
        }

        private static CWorkItem GetWorkItem(ICredential credential, int idCase, long idWorkitem)
        {
            // The credential is cast to CCredential with 'as', so another ICredential
            // implementation arrives as null.
            return CProcessManager.getProcessInstance(credential as CCredential, idCase).getWorkItemById(idWorkitem);
        }

        /// <summary>
        /// Returns true when the given assignee is among the users who delegate to userId. A null
        /// list from the delegation manager counts as no delegation.
        /// </summary>
        private bool CurrentUserIsDelegatedCurrentAssignee(CUser currentAssignee, int userId)
        {
            //Get users who delegate to current user
            List<int> usersWhoDelegateToUser = _userDelegationManager.GetUsersWhoDelegateToUser(userId, 0);

            if (usersWhoDelegateToUser != null && usersWhoDelegateToUser.Any(delegator => delegator == currentAssignee.Id))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only work items that are not plans; FindAll returns a new list and leaves the
        /// input unchanged.
        /// </summary>
        private List<CWorkItem> FindValidWorkitems(List<CWorkItem> workitems)
        {
            return workitems.FindAll(wi => wi.APIWorkItem.IsPlan == false);
        }

        private List<CWorkItemFlat> FindValidWorkitems(List<CWorkItemFlat> workitems)
        {
            return workitems.FindAll(wi => wi.IdPlanActivity == null);
        }

        /// <summary>
        /// The null-conditional on APIWorkItem makes items without one simply not match, instead of
        /// throwing.
        /// </summary>
        private CWorkItem FindWorkItemByCase(List<CWorkItem> workitems, int idCase)
        {
            return workitems.FirstOrDefault(wi => wi.APIWorkItem?.IdCase == idCase);
        }

        private CWorkItemFlat FindWorkItemByCase(List<CWorkItemFlat> workitems, int idCase)
        {
            return workitems.FirstOrDefault(wi => wi.IdCase == idCase);
        }

        /// <summary>
        /// A missing rule set or missing preconditions gives false rather than an exception.
        /// </summary>
        private bool HasItAssignationMethodEveryone(Assignations assignation)
        {
            var hasItAssignationMethodEveryone = false;
            if (assignation?.Preconditions != null)
            {
                hasItAssignationMethodEveryone = assignation.Preconditions.Any(precondition => precondition.Method == AssignationMethod.Everyone);
            }

            return hasItAssignationMethodEveryone;
        }

        /// <summary>
        /// Same test as HasItAssignationMethodEveryone, but it fetches the rules for the task
        /// itself.
        /// </summary>
        private bool IsAssignationMethodEveryone(Guid taskGuid)
        {
            var isAssignationMethodEveryone = false;
            Assignations assignation = _assignationManager.GetAssignationRules(taskGuid);
            if (assignation?.Preconditions != null)
            {
                isAssignationMethodEveryone = assignation.Preconditions.Any(precondition => precondition.Method == AssignationMethod.Everyone);
            }

            return isAssignationMethodEveryone;
        }

        /// <summary>
        /// Only a work item with exactly one assignee can yield true. Example: assignees [12] with
        /// current user 12 gives true. Assignees [12] with user 30 gives true only if 12 delegates
        /// to 30. Zero assignees, or two, give false.
        /// </summary>
        private bool IsCurrentUserCurrentAsignee(ICredential credential, IList assignees)
        {
            bool isCurrentUserCurrentAsignee = false;
            if (assignees.Count == 1)
            {
                isCurrentUserCurrentAsignee = ((CUser)assignees[0]).Id == credential.UserId;
            }

            if (assignees.Count == 1 && !isCurrentUserCurrentAsignee)
            {
                isCurrentUserCurrentAsignee = CurrentUserIsDelegatedCurrentAssignee((CUser)assignees[0], credential.UserId);
            }
            return isCurrentUserCurrentAsignee;
        }

        private bool IsEnabledReadOnlyForAsigneeToEveryone()
        {
            return _configurationManager.GetBusinessParams().EnableReadOnlyModeForAssignationTypeEveryone;
        }

        /// <summary>
        /// Returns on the first assignee found in the delegator list; null or empty lists give
        /// false.
        /// </summary>
        private bool UserIsDelegatedByAnyAssignee(ICredential credential, IList assignees)
        {
            //Get users who delegate to current user
            List<int> usersWhoDelegateToUser = _userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, 0);

            if (usersWhoDelegateToUser != null)
            {
                foreach (CUser assignee in assignees)
                {
                    if (usersWhoDelegateToUser.Contains(assignee.Id))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A single assignee always passes, whoever it is. Two assignees pass only when one is the
        /// current user and the other delegates to them. Any other count gives false.
        /// </summary>
        private bool ValidateAssignees(ICredential credential, IList assignees)
        {
            if (assignees.Count == 1)
            {
                return true;
            }

            List<CUser> assigneesCuser = assignees.Cast<CUser>().ToList();

            //Ok scenario , when only there are 2 assignee and one ot them is owner OG work item (current user) and the other is delegator of him .
            if (assignees.Count == 2 && assigneesCuser.Any(assignee => assignee.Id == credential.UserId))
            {
                //Get users who delegate to current user
                List<int> usersWhoDelegateToUser = _userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, 0);

                // The other assignee is the one whose id differs from the current user's. If both
                // entries share the current user's id, man is null and the result is false.
                CUser man = assigneesCuser.FirstOrDefault(assignee => assignee.Id != credential.UserId);

                if (man != null && usersWhoDelegateToUser != null)
                {
                    return usersWhoDelegateToUser.Any(delegator => delegator == man.Id);
                }
            }

            return false;
        }
    }
}
