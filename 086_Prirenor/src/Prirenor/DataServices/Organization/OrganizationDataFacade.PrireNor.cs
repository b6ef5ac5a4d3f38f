/*
 * Reads organization-chart data through the shared persistence manager and never writes. Most
 * methods pass an empty clause to fetch every row of a type, or bind ids as named parameters into
 * a short filter clause. LoadUserGroup builds a group graph by calling the per-group queries in
 * order: first the group, then its users, then its filters, then the enabled conditions for each
 * filter. GetLocalizedUserProperties bypasses the persistence manager and runs raw SQL on a
 * provider from the database factory. It groups the rows by table id into lists of (surrogate key,
 * label) pairs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.BusinessEntities.Organization;
using PrireNor.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.Settings;
using Vision.Trace;
using UserProperty = PrireNor.BusinessEntities.Organization.UserProperty;
using Skill = PrireNor.BusinessEntities.Organization.Skill;
using Role = PrireNor.BusinessEntities.Organization.Role;

namespace PrireNor.DataServices.Organization
{
    /// <summary>
    /// Represents the Organization Chart DataServices
    /// </summary>
    public sealed class OrganizationDataFacade : BaseDataFacade
    {
        #region Constructors

        internal OrganizationDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion

        /// <summary>
        /// Build a list of User properties
        /// </summary>
        public List<UserProperty> GetAllUserProperties(string filter)
        {
            // An empty clause is passed, so every UserProperty row is returned.
            return _persistenceManager.Query<UserProperty>(string.Empty);
        }

        /// <summary>
        /// Build a list of all Locations
        /// </summary>
        public List<Location> GetAllLocations()
        {
            return _persistenceManager.Query<Location>(string.Empty);
        }

        /// <summary>
        /// Build a list of all child positions related to an organization and a parent position
        /// </summary>
        public List<OrganizationPosition> GetChildPositions(int idOrg, int idParentPosition)
        {
            // Ids are bound as typed Int parameters instead of being formatted into the clause
            // text; each parameter name must match a placeholder in the clause below.
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idOrg", EDataType.Int, 0, idOrg));
            parameters.Add(new VisionParameter("@idParentPosition", EDataType.Int, 0, idParentPosition == 0, idParentPosition));

            // Both conditions must hold, so only direct children of the given parent within the
            // given organization are returned, not deeper descendants.
            return _persistenceManager.Query<OrganizationPosition>("idOrganization = @idOrg AND idParentPosition = @idParentPosition", parameters);
        }

        /// <summary>
        /// Gets the position
        /// </summary>
        public List<OrganizationPosition> GetPosition(string query)
        {
            return _persistenceManager.Query<OrganizationPosition>(query);
        }


        /// <summary>
        /// Build a list of all positions related to an organization
        /// </summary>
        public List<OrganizationPosition> GetPositionsByOrganizationId(int idOrg)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idOrg", EDataType.Int, 0, idOrg));

            return _persistenceManager.Query<OrganizationPosition>("idOrganization = @idOrg", parameters);
        }

        /// <summary>
        /// Gets all the skills
        /// </summary>
        public List<Skill> GetAllSkills()
        {
            return _persistenceManager.Query<Skill>(string.Empty);
        }

        /// <summary>
        /// Gets all the roles
        /// </summary>
        public List<Role> GetAllRoles()
        {
            return _persistenceManager.Query<Role>(string.Empty);
        }

        /// <summary>
        /// Gets all the UserGroups
        /// </summary>
        public List<UserGroup> GetAllUserGroups()
        {
            return _persistenceManager.Query<UserGroup>(string.Empty);
        }

        /// <summary>
        /// Gets all the Organizations
        /// </summary>
        public List<BusinessEntities.Organization.Organization> GetAllOrganizations()
        {
            return _persistenceManager.Query<BusinessEntities.Organization.Organization>(string.Empty);
        }

        /// <summary>
        /// Gets all the Areas
        /// </summary>
        public List<Area> GetAllAreas()
        {
            return _persistenceManager.Query<Area>(string.Empty);
        }

        /// <summary>
        /// Gets all the UserGroupFilters asociated to the UserGroup
        /// </summary>
        public List<UserGroupFilter> GetUserGroupFiltersByUserGroup(int idUserGroup)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idUserGroup", EDataType.Int, 0, idUserGroup));

            // Returns every filter row of the group, with no Enabled check; the enabled check is
            // applied only to conditions.
            return _persistenceManager.Query<UserGroupFilter>("idUserGroup = @idUserGroup", parameters);
        }

        /// <summary>
        /// Gets all the UserGroupUsers asociated to the UserGroup
        /// </summary>
        public List<UserGroupUser> GetUserGroupUsersByUserGroup(int idUserGroup)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idUserGroup", EDataType.Int, 0, idUserGroup));

            return _persistenceManager.Query<UserGroupUser>("idUserGroup = @idUserGroup", parameters);
        }

        /// <summary>
        /// Gets all the UserGroupConditions asociated to the UserGroup and UserGroupFilter
        /// </summary>
        public List<UserGroupCondition> GetUserGroupConditionsEnabledByUserGroupAndUserGroupFilter(int idUserGroup,
                                                                                                   int idUserGroupFilter)
        {
            // Three parameters are bound, and the Boolean one is fixed to true so callers cannot
            // ask for disabled conditions.
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idUserGroup", EDataType.Int, 0, idUserGroup));
            parameters.Add(new VisionParameter("@idUserGroupFilter", EDataType.Int, 0, idUserGroupFilter));
            parameters.Add(new VisionParameter("@enabled", EDataType.Boolean, 0, true));

            // A condition is returned only when it belongs to both the group and the filter and is
            // enabled; LoadUserGroup relies on this to leave disabled conditions out of the graph.
            return
                _persistenceManager.Query<UserGroupCondition>(
                    "idUserGroupFilter = @idUserGroupFilter AND Enabled = @enabled AND idUserGroup = @idUserGroup",
                    parameters);
        }

        /// <summary>
        /// Loads a UserGroup and its related entities such as filters, UserGroupUsers and UserGroupConditions
        /// </summary>
        public UserGroup LoadUserGroup(int idUserGroup)
        {
            //Load UserGroup
            UserGroup userGroup = _persistenceManager.Load<UserGroup>(idUserGroup);

            // A missing group becomes an ApplicationException carrying the id, so callers never
            // receive a null group; for id 7 the message reads "User Group not found (Id = '7')".
            if (userGroup == null)
            {
                throw new ApplicationException(string.Format("User Group not found (Id = '{0}')", idUserGroup));
            }

            //Load UserGroupUsers
            userGroup.UserGroupUsers = GetUserGroupUsersByUserGroup(idUserGroup);

            //Load UserGroupFilters
            userGroup.UserGroupFilters = GetUserGroupFiltersByUserGroup(idUserGroup);
            // One conditions query runs per filter. A group with 3 filters therefore costs 3
            // queries beyond the group, users and filters loads, and a group with no filters costs
            // none.
            foreach (UserGroupFilter userGroupFilter in userGroup.UserGroupFilters)
            {
                userGroupFilter.UserGroupConditions =
                    GetUserGroupConditionsEnabledByUserGroupAndUserGroupFilter(idUserGroup, userGroupFilter.Id);
            }

            return userGroup;
        }

        /// <summary>
        /// Get all the localized properties
        /// </summary>
        public Dictionary<int, List<Tuple<int, string>>> GetLocalizedUserProperties(string languageName)
        {
            // Keyed by idPrirenorTable; each value holds (idSurrogateKey, label) pairs in row
            // order.
            Dictionary<int, List<Tuple<int, string>>> result = new Dictionary<int, List<Tuple<int, string>>>();

            IDataProvider provider = Vision.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider();

            // Joins metadata, per-language data and language rows, keeps only the four listed
            // table ids and the requested culture, and sorts by the first selected column so rows
            // of one table arrive together.
            string sql =
                "SELECT idPrirenorTable,idSurrogateKey,LGMETADATA.fieldName from LGMETADATA,LGMDDATA,LGLANGUAGE where idPrirenorTable IN (51,61,153,58 ) " +
                "AND LGMDDATA.idLgMetadata=LGMETADATA.idLgMetadata AND LGLANGUAGE.idLgLanguage=LGMDDATA.idLgLanguage " +
                "AND LGLANGUAGE.cultureName=@languageName ORDER BY 1";

            // The culture name is bound as a parameter rather than concatenated into the SQL; an
            // unmatched culture simply yields no rows.
            provider.AddParameter("@languageName", EDataType.NVarChar, 0, languageName);

            // Only the first table of the returned data set is read; the name passed alongside the
            // SQL is "RESULT".
            DataTable table = provider.RunQuery(sql, "RESULT").Tables[0];

            foreach (DataRow row in table.Rows)
            {
                // The label joins the table id, the upper-cased field name and the surrogate key;
                // a row with table 51, field "name" and key 12 gives "MD_51_NAME_12".
                string label = string.Format("MD_{0}_{1}_{2}", row["idPrirenorTable"], row["fieldName"].ToString().ToUpper(), row["idSurrogateKey"]);
                int identity = Convert.ToInt32(row["idPrirenorTable"]);
                int value = Convert.ToInt32(row["idSurrogateKey"]);

                // The first row for a table id creates its list, and later rows append to it. A
                // table id with no matching rows gets no key at all instead of an empty list.
                if (result.ContainsKey(identity))
                {
                    Tuple<int, string> valueLabel = new Tuple<int, string>(value, label);
                    result[identity].Add(valueLabel);
                }
                else
                {
                    List<Tuple<int, string>> list = new List<Tuple<int, string>>();
                    Tuple<int, string> valueLabel = new Tuple<int, string>(value, label);
                    list.Add(valueLabel);
                    result.Add(identity, list);
                }
            }

            // Returns an empty dictionary when no rows match the language.
            return result;
        }
    }
}
