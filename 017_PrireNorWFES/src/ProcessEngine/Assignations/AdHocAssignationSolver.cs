/*
 * Turns an assignment rule into a SQL filter on WFUSER.idUser and returns it in parametersQuery
 * under the key "value". For an AdHoc rule there is one candidate: the owner of the ad hoc
 * process's collaboration, or the process creator when there is no owner. For any other rule type
 * the candidates are the rule's listed users plus every user included in its groups. The ids are
 * de-duplicated and bound as numbered query parameters, which are appended to the caller's
 * parameter list, so the filter text holds parameter names only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.MD.BusinessEntities.ProcessExecution;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.Organization;
using PrireNor.WFES.ProcessEngine.Settings;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    /// <summary>
    /// Solves a rule to assignate to an user of a specific adHoc process
    /// </summary>
    internal class AdHocAssignationSolver : IAssignationRuleRuleSolver
    {
        private readonly ISettings settings;
        private readonly IUserGroupManager _userGroupManager;
        private readonly ILiveProcessCollaborationService _liveProcessCollaborationService;
        private readonly ILiveProcessRepository _processRepository;
        /// <summary>
        /// {0} receives the comma-separated parameter names, never literal ids.
        /// </summary>
        private const string WhereByUsers = " WFUSER.idUser IN ({0})";

        public AdHocAssignationSolver(ISettings settings, IUserGroupManager userGroupManager,
            ILiveProcessCollaborationService liveProcessCollaborationService, ILiveProcessRepository processRepository)
        {
            this.settings = settings;
            _userGroupManager = userGroupManager;
            _liveProcessCollaborationService = liveProcessCollaborationService;
            _processRepository = processRepository;
        }

        public Dictionary<string, string> ResolveRule(Condition condition, AssignationRule assignationRule, ICAPIWorkItem apiWorkItem, Process process, Dictionary<string, string> parametersQuery, List<IParameter> parameters)
        {
            var dataProvider = settings.GetDataProvider();
            string whereCondition = string.Empty;
            var usersId = new List<int>();

            if (assignationRule.Type == AssignationRuleType.AdHoc)
            {
                var idProcess = process.AdhocProcessId;
                var adhocProcess = _processRepository.Get(idProcess.Value);
                var adhocCollaboration = _liveProcessCollaborationService.GetCollaborationOrDefault(adhocProcess);
                // The collaboration owner wins; when there is no collaboration or its Owner is
                // null, the creator of the running process is used.
                int ownerId = adhocCollaboration?.Owner ?? process.Creator.Id;
                usersId.Add(ownerId);
            }
            else
            {
                // A fresh list is returned, so the group members added next never change
                // assignationRule.Users.
                usersId = GetUsersId(assignationRule);
                usersId.AddRange(GetIncludedUsersIdInGroup(assignationRule));
            }

            // With no users the filter stays empty, and "value" is still overwritten with the
            // empty string.
            if (usersId.Count > 0)
            {
                whereCondition = AddParametersAndFormatSQL(parameters, usersId.Distinct().ToList(), dataProvider);
            }
            parametersQuery["value"] = whereCondition;
            return parametersQuery;
        }

        private List<int> GetUsersId(AssignationRule assignationRule)
        {
            if (assignationRule.Users != null)
            {
                return new List<int>(assignationRule.Users);
            }
            return new List<int>();
        }

        private List<int> GetIncludedUsersIdInGroup(AssignationRule assignationRule)
        {
            return GetIncludedUsersInGroup(assignationRule.Groups ?? new List<Guid>());
        }

        private List<int> GetIncludedUsersInGroup(List<Guid> groupsId)
        {
            // A user who belongs to several groups appears several times here; the Distinct in
            // ResolveRule removes the repeats.
            return groupsId.SelectMany(id => _userGroupManager.GetIncludedUsers(id)).ToList();
        }

        private static string AddParametersAndFormatSQL(List<IParameter> parameters, List<int> usersId, IDataProvider dataProvider)
        {
            // Numbering starts at the count of parameters the caller already holds, so names don't
            // collide. Example: with 2 existing parameters and users 5 and 7 the result is "
            // WFUSER.idUser IN (@param2,@param3)".
            int paramNumber = parameters != null ? parameters.Count : 0;
            var usersInParameters = new List<string>();
            foreach (var userId in usersId)
            {
                var paramName = "@param" + paramNumber;
                usersInParameters.Add(paramName);
                dataProvider.AddParameter(paramName, userId);
                paramNumber++;
            }
            var allParamValue = string.Join(",", usersInParameters);
            // The provider collects the bound parameters; they are copied to the caller's list and
            // then cleared, so the provider holds none of them afterwards.
            parameters.AddRange(dataProvider.Parameters);
            dataProvider.Parameters.Clear();
            return string.Format(WhereByUsers, allParamValue);
        }
    }
}
