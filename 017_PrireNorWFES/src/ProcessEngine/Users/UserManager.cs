/*
 * Supplies user data to the engine. It loads users by id, resolves a group to user ids, and runs
 * candidate queries that return user ids. It also reads metadata from a CUserProperty, such as
 * source names, relation type and attributes, and builds a SQL fragment that finds an entity id by
 * its Guid key. Most members forward to CUserManager, CAssignationRuleDA, the injected group
 * manager or the property itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.WFES.DA;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using PrireNor.Organization;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.ProcessEngine.Users
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class UserManager : IUserManager
    {
        private readonly Prirenor.Organization.IUserGroupManager _userGroupManager;

        /// <summary>
        /// Class constructor with injection
        /// </summary>
        public UserManager(Prirenor.Organization.IUserGroupManager userGroupManager)
        {
            _userGroupManager = userGroupManager;
        }

        /// <summary>
        /// The ids go in as an ArrayList, and each element of the untyped result is cast to CUser.
        /// A non-CUser element throws InvalidCastException.
        /// </summary>
        public List<CUser> GetUsers(List<int> assignedIds)
        {
            var users = new CUserManager();
            var list = new ArrayList(assignedIds);
            return users.getUsers(list).Cast<CUser>().ToList();
        }

        /// <summary>
        /// Gets the domain admon system user id
        /// </summary>
        /// <returns>System user id</returns>
        public int GetDomainAdmonSystemUserId()
        {
            // This is a constant 1 with no lookup.
            const int userDefaultAdmon = 1;
            return userDefaultAdmon;
        }

        /// <summary>Gets the user with Id
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns></returns>
        public CUser GetUser(int userId)
        {
            var userManager = new CUserManager();
            return userManager.getUser(userId);
        }

        public List<int> GetUserIds(string tables, string join, string outerJoin,
            string filter, string tempTablesCreationQuery, string tempTablesDeletedQuery,
            List<IParameter> parameters)
        {
            var users = new List<int>();
            var da = new CAssignationRuleDA();
            var usersTable = da.getCandidates(tables, join, outerJoin, filter, tempTablesCreationQuery,
                tempTablesDeletedQuery, parameters);

            // Rows whose idUser is null are skipped, and the others are converted with
            // Convert.ToInt32. For example, rows 3, null, 8 give [3, 8].
            foreach (DataRow row in usersTable.Rows)
            {
                if (!UtilCommons.IsNull(row["idUser"]))
                {
                    users.Add(Convert.ToInt32(row["idUser"]));
                }
            }
            return users;
        }

        public List<int> GetIdUsersByGroup(Guid guidGroup)
        {
            return _userGroupManager.GetIncludedUsers(guidGroup);
        }

        public bool IsMultiOrganization()
        {
            return COrganizationManager.GetInstance().isMultiOrganization();
        }

        public bool ValidateEntityProperty(CUserProperty userProperty)
        {
            return userProperty.isEntityProperty;
        }

        public FactRelationType GetRelationType(CUserProperty useProperty)
        {
            return useProperty.RelatedFact.RelationType;
        }

        public string GetSourceAttribute(CUserProperty userProperty)
        {
            // The attribute is found by id in the related entity. If the entry is not a
            // CAttribute, the as cast gives null and reading RelatedEntity throws. An attribute
            // with no related entity gives string.Empty.
            var attribute = userProperty.RelatedEntity.AttributesID[userProperty.UserPropertyAttribId] as CAttribute;

            return attribute.RelatedEntity == null ? string.Empty : attribute.RelatedEntity.Source;
        }

        public string GetSourceRelatedEntity(CUserProperty userProperty)
        {
            return userProperty.RelatedEntity.Source;
        }

        public string GetUserPropertySource(CUserProperty userProperty)
        {
            return userProperty.UserPropertySrc;
        }

        public string GetSourceRightEntityRelatedFact(CUserProperty userProperty)
        {
            return userProperty.RelatedFact.RightEntity.Source;
        }

        public string GetSourceRelatedFact(CUserProperty userProperty)
        {
            return userProperty.RelatedFact.Source;
        }

        public Defs.EUserPropertyDataType GetUserPropertyDataType(CUserProperty userProperty)
        {
            return userProperty.UserPropertyDataType;
        }

        public string GetSQLToFIndIdEntityValue(CUserProperty userProperty, int totalParameters)
        {
            // For example, SurrogateKey id, Source Orders, SurrogateGuidKey guid, Replicated true
            // and totalParameters 2 give "(SELECT id FROM Orders_EK WHERE guid = @param2)".
            // totalParameters only picks the parameter name.
            const string command = "(SELECT {0} FROM {1} WHERE {2} = @param{3})";
            // An entity property uses its related attribute's entity; any other property uses the
            // right entity of its related fact.
            var entity = userProperty.isEntityProperty ? userProperty.RelatedAttribute.RelatedEntity : userProperty.RelatedFact.RightEntity;
            var sourceName = entity.Replicated
                ? "{0}_EK".FormatWith(entity.Source)
                : entity.Source;

            return string.Format(command,
                entity.SurrogateKey,
                sourceName,
                entity.SurrogateGuidKey,
                totalParameters);
        }

        public CAttribute GetAttribute(CUserProperty userProperty)
        {
            CAttribute relatedAtt = null;
            // An attribute id of 0 or less returns null without a lookup.
            if (userProperty.UserPropertyAttribId > 0)
            {
                relatedAtt = userProperty.RelatedEntity.AttributesID[userProperty.UserPropertyAttribId];
            }
            return relatedAtt;
        }
    }
}
