/*
 * Resolves user groups into lists of user ids and caches them in the "USGRPDT" region, under the
 * group Guid plus a suffix. A group's conditions are turned into SQL SELECT texts built from
 * resource templates and run through IUserGroupData. The included list is the condition matches
 * minus the excluded ids, then passed through GetForcedUserList with true. The excluded list comes
 * from its own condition query, passed through GetForcedUserList with false. A condition that
 * names another group embeds that group's included ids, so lookups recurse. Entries stay cached
 * until ClearUserGroupDataCache runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;
using PrireNor.Organization;

namespace Prirenor.Organization
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class UserGroupManager : IUserGroupManager
    {
        private const string UserTableName = "WFUSER";
        private const string UserTablePk = "idUser";
        /// <summary>
        /// Suffixes appended to the group Guid to form the three cache keys, so each group has
        /// separate entries for included, condition-matched and excluded ids.
        /// </summary>
        private const string Includedusers = "_includedUsers";
        private const string IncludedusersByCondition = "_includedUsersByCondition";
        private const string Excludedusers = "_excludedUsers";
        /// <summary>
        /// Static, so one lock serialises the building of included lists for every group and every
        /// instance.
        /// </summary>
        private static readonly object _lockObjectIncludedusers = new object();

        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;
        private readonly IUserGroupData _userGroupData;

        public UserGroupManager(IMetadataManager manager, ICacheManager cacheManager, IUserGroupData userGroupData)
        {
            _metadataManager = manager;
            _cacheManager = cacheManager;
            _userGroupData = userGroupData;
        }

        public UserGroup GetUserGroup(Guid guid)
        {
            return _metadataManager.LoadUserGroup(guid, _cacheManager);
        }
        public List<int> GetIncludedUsers(Guid groupId)
        {
            // Gets data from cache (only ids)
            List<int> userList = _cacheManager.GetData<List<int>>("USGRPDT", $"{groupId}{Includedusers}");

            if (userList == null)
            {
                // Double-checked: the second read inside the lock avoids a rebuild when another
                // thread stored the entry while this one waited. Nested group conditions call back
                // into GetIncludedUsers on the same thread, and C# locks are re-entrant, so that
                // does not block.
                lock (_lockObjectIncludedusers)
                {
                    // Gets data from cache (only ids)
                    userList = _cacheManager.GetData<List<int>>("USGRPDT", $"{groupId}{Includedusers}");

                    if (userList == null)
                    {
                        // The list is copied because ExcludedInvalidUsersFromList edits its list
                        // in place. Passing the cached by-condition list would also strip excluded
                        // ids from that cache entry.
                        userList = new List<int>(GetIncludedUsersByCondition(groupId));
                        userList = ExcludedInvalidUsersFromList(groupId, userList);
                        userList = _userGroupData.GetForcedUserList(groupId, userList, true);
                        _cacheManager.Add("USGRPDT", $"{groupId}{Includedusers}", userList);
                    }
                }
            }

            return userList;
        }

        public List<int> GetIncludedUsersByCondition(Guid groupId)
        {
            //Gets data from cache (only ids)
            List<int> userListByCondition = _cacheManager.GetData<List<int>>("USGRPDT", $"{groupId}{IncludedusersByCondition}");

            // No lock is taken here: on a miss the condition query runs and its result is stored.
            if (userListByCondition == null)
            {
                userListByCondition = GetUserList(groupId, true);
                _cacheManager.Add("USGRPDT", $"{groupId}{IncludedusersByCondition}", userListByCondition);
            }
            
            return userListByCondition;
        }

        public List<int> GetExcludedUsers(Guid groupId)
        {
            //Gets data from cache (only ids)
            List<int> userList = _cacheManager.GetData<List<int>>("USGRPDT", $"{groupId}{Excludedusers}");

            if (userList == null)
            {
                // The same condition queries as the included list, but with false passed as the
                // status flag.
                userList = GetUserList(groupId, false);
                userList = _userGroupData.GetForcedUserList(groupId, userList, false);
                _cacheManager.Add("USGRPDT", $"{groupId}{Excludedusers}", userList);
            }

            return userList;
        }

        public bool UserGroupContainsUser(Guid groupId, int userId)
        {
            return GetIncludedUsers(groupId).Contains(userId);
        }

        /// <summary>
        /// This class never refreshes cache entries elsewhere, so changes to groups are seen only
        /// after this runs. It empties the group region along with four other regions.
        /// </summary>
        public void ClearUserGroupDataCache()
        {
            //remove user groups data
            _cacheManager.Remove("USGRPDT", "*");
            //remove queries for participant selection - when there is only one user option skip page Select participans
            _cacheManager.Remove("QFPS", "*");
            _cacheManager.Remove("ONLY_ONE_USER", "*");
            _cacheManager.Remove("UAUTH", "*");
            _cacheManager.Remove("AE", "*");
        }

        public List<CUser> GetUsersByGroupId(Guid userGroupId)
        {
            // Each call creates its own CUserManager and makes one getUser call per id, keeping
            // the order of the included list.
            IUserManager userManager = new CUserManager();
            List<int> usersIds = new List<int>();
            usersIds.AddRange(GetIncludedUsers(userGroupId));
            return usersIds.Select(idUser => userManager.getUser(idUser)).ToList();
        }

        public List<int> GetUsersIdsByGroupId(Guid userGroupId)
        {
            return GetIncludedUsers(userGroupId);
        }

        public bool ExistUserInGroup(Guid userGroupId, int idUser)
        {
            return GetUsersIdsByGroupId(userGroupId).Contains(idUser);
        }

        private List<int> GetUserList(Guid groupId, bool userStatus)
        {
            List<int> userList = new List<int>();

            // Gets data from metadata (Conditions)
            UserGroup userGroup = GetUserGroup(groupId);

            // An unknown group yields an empty list, which callers cache like any other result.
            if (userGroup != null)
            {
                List<FilterData> filterdata = LoadFilters(userGroup);
                userList = _userGroupData.GetUserList(filterdata, userStatus);
            }

            return userList;
        }

        private List<FilterData> LoadFilters(UserGroup userGroup)
        {
            return BuildQueries(userGroup.Conditions);
        }

        /// <summary>
        /// Mutates and returns the list it is given. Every occurrence of each excluded id is
        /// removed.
        /// </summary>
        private List<int> ExcludedInvalidUsersFromList(Guid groupId, List<int> includedUsers)
        {
            List<int> excludedUsers = GetExcludedUsers(groupId);
            foreach (int userId in excludedUsers)
            {
                // Example: included 3,5,3,8 with excluded 3 leaves 5,8.
                includedUsers.RemoveAll(id => id == userId);
            }
            return includedUsers;
        }

        private List<FilterData> BuildQueries(List<Condition> conditions)
        {
            List<FilterData> sentence = new List<FilterData>();

            if (conditions != null)
            {
                foreach (Condition condition in conditions)
                {
                    StringBuilder sb1 = new StringBuilder();
                    StringBuilder sb2 = new StringBuilder();
                    string whereSentence;

                    // Each condition becomes one standalone query over WFUSER, aliased u, that
                    // selects only user ids.
                    sb1.Append("SELECT u.idUser");
                    sb1.Append(" FROM WFUSER u ");

                    foreach (ConditionData condData in BuildConditionData(condition))
                    {
                        // sb1 already holds the SELECT text, so its length is never zero here. A
                        // comma therefore goes before every non-null join, making the joins a
                        // comma-separated FROM list. A nested-group fragment has no join and adds
                        // only a space.
                        sb1.Append((sb1.Length != 0 && condData.JoinSentence != null) ? " , " : string.Empty);
                        sb1.AppendFormat("{0} ", condData.JoinSentence);
                        // The first where fragment opens WHERE and later ones are joined with AND,
                        // so all filters in one condition must hold together. A condition with no
                        // properties set gets no WHERE and matches every WFUSER row.
                        sb2.Append(sb2.Length == 0 ? " WHERE " : " AND ");
                        sb2.AppendFormat(" {0}", condData.WhereSentence);
                    }

                    // Example: Area set plus a nested group with users 3 and 7 gives, spacing
                    // aside, SELECT u.idUser FROM WFUSER u , <Area join> WHERE <Area where> AND
                    // u.idUser IN (3,7).
                    whereSentence = $"{sb1} {sb2}";
                    sentence.Add(new FilterData
                    {
                        Sentence = whereSentence,
                        Excluded = condition.Exclude.GetValueOrDefault(),
                    });
                }
            }
            return sentence;
        }

        private List<ConditionData> BuildConditionData(Condition condition)
        {
            var conditionList = new List<ConditionData>();

            // Properties are added in a fixed order with the nested group last; a null property
            // adds nothing.
            UserPropertyQuery(condition.Area, UserPropertyTypes.Area, conditionList);
            UserPropertyQuery(condition.Skill, UserPropertyTypes.Skill, conditionList);
            UserPropertyQuery(condition.Role, UserPropertyTypes.Role, conditionList);
            UserPropertyQuery(condition.Position, UserPropertyTypes.Position, conditionList);
            UserPropertyQuery(condition.Organization, UserPropertyTypes.Organization, conditionList);
            UserPropertyQuery(condition.Location, UserPropertyTypes.Location, conditionList);

            if (condition.UserGroup != null)
            {
                ConditionData most = GetConditionDataUserGroup(condition.UserGroup.Value);
                conditionList.Add(most);
            }

            return conditionList;
        }

        private void UserPropertyQuery(Guid? guid, UserPropertyTypes propertyType, List<ConditionData> sentence)
        {
            if (guid != null)
            {
                var most = new ConditionData();

                // Keys are the enum name plus a suffix: UserPropertyTypes.Area reads "Area_Join"
                // and "Area_Where". The where template receives the Guid as {0}, and a missing
                // where template makes string.Format throw ArgumentNullException.
                string conditionSentenceFromKey = $"{propertyType}_Join";
                most.JoinSentence = PrireNor.Organization.Resources.UserGroupResource.ResourceManager.GetString(conditionSentenceFromKey);

                string conditionSentenceWhereKey = $"{propertyType}_Where";
                most.WhereSentence = string.Format(PrireNor.Organization.Resources.UserGroupResource.ResourceManager.GetString(conditionSentenceWhereKey), guid.Value);
                sentence.Add(most);
            }
        }

        private ConditionData GetConditionDataUserGroup(Guid guid)
        {
            // Recurses into the nested group; its ids are written into the query text rather than
            // joined as a table.
            List<int> users = GetIncludedUsers(guid);
            var condData = new ConditionData();

            if (users.Any())
            {
                var stb = new StringBuilder();
                foreach (int user in users)
                {
                    if (stb.Length != 0)
                    {
                        stb.Append(",");
                    }

                    stb.Append(Convert.ToString(user));
                }
                condData.WhereSentence = $" u.{UserTablePk} IN ({stb}) ";
            }
            else
            {
                // A predicate that never holds, so an empty nested group makes the whole condition
                // match no users instead of dropping the filter.
                condData.WhereSentence = " 1 = 2";
            }

            return condData;
        }
    }

    /// <summary>
    /// One filter fragment: an optional join added to the FROM list and a predicate added to the
    /// WHERE clause. JoinSentence stays null for nested-group fragments.
    /// </summary>
    internal class ConditionData
    {
        public string JoinSentence { get; set; }

        public string WhereSentence { get; set; }
    }

    public class FilterData
    {
        /// <summary>
        /// Table with filtered sentence
        /// </summary>
        public string Sentence { get; set; }

        /// <summary>
        ///  Gets or sets a value that represents if the includes users or excludes users will be executed
        /// </summary>
        public bool Excluded { get; set; }
    }
}
