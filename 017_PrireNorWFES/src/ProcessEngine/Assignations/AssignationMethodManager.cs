using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Web.Interfaces.BusinessRules;
using PrireNor.WFES.ProcessEngine.Data;
using PrireNor.WFES.ProcessEngine.Settings;
using PrireNor.WFES.ProcessEngine.Users;
using Prirenor.DA;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.MD.BusinessEntities.ProcessExecution;
using Task = Prirenor.MD.BusinessEntities.ProcessExecution.Task;
using System.Configuration;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    internal class AssignationMethodManager
    {
        private readonly ILogger _logger;
        private readonly IDataFacade _dataFacade;
        private readonly IUserManager _userManager;
        private readonly ITimeZoneManager _timeZoneManager;
        /// <summary>
        /// This lock is static, so round-robin reads and writes of the shared sequential cache are
        /// serialized across all instances.
        /// </summary>
        private static readonly object lockNextUser = new object();

        public AssignationMethodManager(ILogger logger, IDataFacade dataFacade, IUserManager userManager, ITimeZoneManager timeZoneManager)
        {
            _logger = logger;
            _dataFacade = dataFacade;
            _userManager = userManager;
            _timeZoneManager = timeZoneManager;
        }

        /// <summary>
        /// Gets the selected user by load method.
        /// </summary>
        /// <param name="preselectedUserIds">The users precondition.</param>
        /// <param name="precondition">The precondition.</param>
        /// <param name="process">The process.</param>
        /// <param name="task">The task.</param>
        /// <param name="apiWorkItem">The api work item.</param>
        /// <returns></returns>
        public List<int> GetSelectedUserByLoadMethod(List<int> preselectedUserIds, Precondition precondition, Process process, Task task, ICAPIWorkItem apiWorkItem)
        {
            var listUserIds = new List<int>();
            switch (precondition.Method)
            {
                case AssignationMethod.EVERYONE:
                    listUserIds.AddRange(preselectedUserIds); // Return the same list without modifications
                    break;
                case AssignationMethod.LOAD:
                case AssignationMethod.RESOURCELOAD:
                    // LOAD and RESOURCELOAD first narrow the list to previously preferred users,
                    // unless the app setting turns this off.
                    var validateBestCandidate = ValidateBestCandidates();
                    var candidate = preselectedUserIds;  // Return the same list without modifications
                    if (validateBestCandidate)
                    {
                        candidate = GetBestCandidates(preselectedUserIds, process);

                        //Refactor Log of assignation Logic 
                        _logger.AddToAssignationLog(process.ProcessDefinition.Id, process.Id, task.Id, apiWorkItem.Id, candidate, DateTime.Now, Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType.BESTCANDIDATES);

                    }
                    var idBetterUser = precondition.Method.Equals(AssignationMethod.LOAD) ? UserIdByLoad(candidate) : UserIdByFirstTaker(candidate);
                    // A result of 0 means no user was found, and it is never added to the list.
                    if (!listUserIds.Contains(idBetterUser) && idBetterUser != 0)
                    {
                        listUserIds.Add(idBetterUser);
                    }
                    break;
                case AssignationMethod.SEQUENTIAL:
                    var idUser = UsersIdBySecuential(preselectedUserIds, process, task, precondition.Rule);
                    if (!listUserIds.Contains(idUser) && idUser != 0)
                    {
                        listUserIds.Add(idUser);
                    }
                    break;
            }

            return listUserIds;
        }

        /// <summary>
        /// Get selected user by load method for adhoc task. 
        /// </summary>
        /// <param name="preselectedUserIds"></param>
        /// <param name="method"></param>
        /// <param name="process"></param>
        /// <param name="task"></param>
        /// <param name="apiWorkItem"></param>
        /// <returns></returns>
        public List<int> GetAdhocSelectedUserByLoadMethod(List<int> preselectedUserIds, AssignationMethod method, Process process, Task task, ICAPIWorkItem apiWorkItem)
        {
            var listUserIds = new List<int>();
            switch (method)
            {
                case AssignationMethod.EVERYONE:
                    listUserIds.AddRange(preselectedUserIds); // Return the same list without modifications
                    break;
                case AssignationMethod.LOAD:
                    var validateBestCandidate = ValidateBestCandidates();
                    var candidate = preselectedUserIds;  // Return the same list without modifications
                    if (validateBestCandidate)
                    {
                        candidate = GetBestCandidates(preselectedUserIds, process);

                        // Log best candidates
                        _logger.AddToAssignationLog(-1, process.Id, -1, apiWorkItem.Id, candidate, DateTime.Now, Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType.BESTCANDIDATES);
                    }
                    // Only LOAD reaches this point, so the first-taker branch is never taken for
                    // ad hoc tasks.
                    var idBetterUser = method.Equals(AssignationMethod.LOAD) ? UserIdByLoad(candidate) : UserIdByFirstTaker(candidate);
                    if (!listUserIds.Contains(idBetterUser) && idBetterUser != 0)
                    {
                        listUserIds.Add(idBetterUser);
                    }
                    break;
            }

            return listUserIds;
        }

        //Validate if the AppSetting is active
        private bool ValidateBestCandidates()
        {
            bool validateAppSettings = true;

            //Validates if the AppSetting check or not
            if (ConfigurationManager.AppSettings["PreferPreviouslyAssignedUsers"] != null && ConfigurationManager.AppSettings["PreferPreviouslyAssignedUsers"] == "0")
            {
                validateAppSettings = false;
            }

            return validateAppSettings;
        }

        /// <summary>
        /// Get best candidates.
        /// </summary>
        /// <param name="preselectedUserIds">The preselected user ids.</param>
        /// <param name="process">The process.</param>
        /// <returns></returns>
        private List<int> GetBestCandidates(List<int> preselectedUserIds, Process process)
        {
            var bestCandidates = new List<int>();
            var preselectedIdsCount = preselectedUserIds.Count;

            //Check only if there is more than one user
            if (preselectedIdsCount == 1)
            {
                bestCandidates.Add(preselectedUserIds[0]);
            }
            else if (preselectedIdsCount > 1)
            {
                //Get users not in cache
                var nonCachedUsers = _logger.GetProcessAssignationNonCachedUsers(preselectedUserIds);
                // The cache is filled only when more than one user is missing from it. A single
                // uncached user is left out of the cache before scoring.
                if (nonCachedUsers.Count > 1)
                {
                    //Put users in cache
                    _logger.FillProcessAssignationCache(nonCachedUsers, process.Id);
                }
            }

            // This runs for every count, including 0 and 1. With an empty list it returns an empty
            // list.
            bestCandidates = GetBestCandidatesUsingAssignationScore(preselectedUserIds, process);

            return bestCandidates;
        }

        /// <summary>
        /// Gets the best candidates using ProcessAssignateCountCache.
        /// </summary>
        /// <param name="preselectedUserIds">The preselected user ids.</param>
        /// <param name="process">The process.</param>
        /// <returns></returns>
        private List<int> GetBestCandidatesUsingAssignationScore(List<int> preselectedUserIds, Process process)
        {
            var bestCandidates = new List<int>();

            //Check only if there is more than one user
            if (preselectedUserIds.Count == 1)
            {
                bestCandidates.Add(preselectedUserIds[0]);
            }
            else
            {
                bestCandidates = GetBestCandidatesByScore(preselectedUserIds, process);
            }

            return bestCandidates;
        }

        /// <summary>
        /// Gets the best candidates by score.
        /// </summary>
        /// <param name="preselectedUserIds">The preselected user ids.</param>
        /// <param name="process">The process.</param>
        /// <returns></returns>
        private List<int> GetBestCandidatesByScore(List<int> preselectedUserIds, Process process)
        {
            //Gets candidates with best score

            //Get all candidates and their score
            var userScore = 0;
            // maxScore starts at 0, so if every user scores 0, all users tie and all are returned.
            // The highest assignation count wins, favouring users already assigned in this
            // process.
            var maxScore = 0;
            var index = 0;
            var candidates = new int[preselectedUserIds.Count, 2];
            foreach (int userId in preselectedUserIds)
            {
                userScore = _logger.GetProcessAssignationCount(userId, process.Id);

                candidates[index, 0] = userId;
                candidates[index, 1] = userScore;
                index++;

                if (userScore > maxScore)
                {
                    maxScore = userScore;
                }
            }

            //Get candidates with best score
            return GetCandidatesWithBestScore(candidates, maxScore);
        }

        /// <summary>
        /// Gets the candidates with best score.
        /// </summary>
        /// <param name="candidates">The candidates.</param>
        /// <param name="maxScore">The max score.</param>
        /// <returns></returns>
        private List<int> GetCandidatesWithBestScore(int[,] candidates, int maxScore)
        {
            var candidatesSize = candidates.GetLength(0);
            var listCandidatesBestScore = new List<int>();

            for (var index = 0; index < candidatesSize; index++)
            {
                if (candidates[index, 1] == maxScore)
                {
                    listCandidatesBestScore.Add(candidates[index, 0]);
                }
            }

            return listCandidatesBestScore;
        }

        /// <summary>
        /// Resolves the rule load.
        /// </summary>
        /// <param name="preselectedUserIds">The preselected user ids.</param>
        /// <returns></returns>
        private int UserIdByLoad(List<int> preselectedUserIds)
        {
            var userId = 0;

            if (preselectedUserIds == null || preselectedUserIds.Count <= 0)
            {
                return userId;
            }

            userId = _dataFacade.GetLessAssignedUserId(preselectedUserIds);

            return userId;
        }

        /// <summary>
        /// Resolves the rule first taker.
        /// </summary>
        /// <param name="preselectedUserIds"></param>
        /// <returns></returns>
        private int UserIdByFirstTaker(List<int> preselectedUserIds)
        {
            var userId = 0;
            var usersId = new List<int>();
            // This acts as a sentinel: users more than 1,000,000 minutes away from a working slot
            // are never chosen. Ties at the minimum are collected and then broken by load.
            var minTime = 1000000;
            var now = DateTime.Now;
            PrireNor.Organization.CUser user = null;

            //Walk the user list to find the first taks
            foreach (int preselectedId in preselectedUserIds)
            {
                user = _userManager.GetUser(preselectedId);
                var timeZone = _timeZoneManager.GetTimeZone(user);
                var solutionDate = _timeZoneManager.GetWorkingSolutionDate(timeZone, 1, user);
                // This is the number of minutes from the user's local time to their next working
                // time. For example, 09:00 minus 08:30 gives 30.
                var auxMinTime = Convert.ToInt32(solutionDate.Subtract(timeZone).TotalMinutes);

                if (auxMinTime == minTime)
                {
                    usersId.Add(preselectedId);
                }
                else if (auxMinTime < minTime)
                {
                    minTime = auxMinTime;
                    usersId.Clear();
                    usersId.Add(preselectedId);
                }
            }

            //If there are more than 1 user apply the load and take the first option
            if (usersId.Count > 0)
            {
                userId = UserIdByLoad(usersId);
            }

            return userId;
        }

        /// <summary>
        /// Get the next user id by sequential method.
        /// </summary>
        /// <param name="preselectedUserIds"></param>
        /// <param name="process"></param>
        /// <param name="task"></param>
        /// <param name="guidAssignationRule"></param>
        /// <returns></returns>
        private int UsersIdBySecuential(List<int> preselectedUserIds, Process process, Task task, Guid? guidAssignationRule)
        {
            var idUser = 0;
            if (preselectedUserIds.Count == 1)
            {
                idUser = preselectedUserIds.First();
            }
            else if (preselectedUserIds.Count > 1)
            {
                var usersBeforeIdFilter = preselectedUserIds.Count;
                var usersAfterIdFilter = usersBeforeIdFilter;
                if (ValidateBestCandidates())
                {
                    preselectedUserIds = GetBestCandidates(preselectedUserIds, process);
                    usersAfterIdFilter = preselectedUserIds.Count;
                }

                //Rules Manager must filter before applying sequential otherwise
                idUser = usersBeforeIdFilter == usersAfterIdFilter ? GetNextUser(preselectedUserIds, task, guidAssignationRule) : UserIdByLoad(preselectedUserIds);
            }
            return idUser;
        }

        /// <summary>
        /// Get the next user id for sequential assignation method.
        /// </summary>
        /// <param name="preselectedUsersId"></param>
        /// <param name="task"></param>
        /// <param name="guidAssignationRule"></param>
        /// <returns></returns>
        private int GetNextUser(List<int> preselectedUsersId, Task task, Guid? guidAssignationRule)
        {
            int userId = 0;
            int firstUserId = 0;

            lock (lockNextUser)
            {
                // Rules without a guid share the Guid.Empty slot for this task.
                int lastUserId = SequentialAssignationCache.GetTaskLastAssignee(
                    task.Id, guidAssignationRule ?? Guid.Empty);

                if (preselectedUsersId != null)
                {
                    foreach (var item in preselectedUsersId)
                    {
                        // Get User Assignment
                        userId = item;

                        if (firstUserId == 0)
                        {
                            firstUserId = userId;
                        }

                        // This picks the first id greater than the last assignee. The order of the
                        // list is taken as given, so ids are expected to be in ascending order for
                        // the rotation to work.
                        if (userId > lastUserId)
                        {
                            break;
                        }
                    }
                }


                if (userId > 0)
                {
                    // Check for EOL, Loop to first user when lastUserId matches last user(EOL)
                    if (userId <= lastUserId)
                    {
                        userId = firstUserId;
                    }

                    // Set Cache
                    SequentialAssignationCache.SetTaskLastAssignee(task.Id, guidAssignationRule ?? Guid.Empty, userId);
                }
            }

            return userId;
        }
    }
}
