using System;
using System.Collections.Generic;
using PrireNor.EntityManager;
using PrireNor.Organization;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using PrireNor.Defs;

namespace PrireNor.WFES.ProcessEngine.Users
{
    public interface IUserManager
    {
        #region Methods

        /// <summary>
        /// Gets a lis of employees from a list (old api compatibility)
        /// </summary>
        /// <param name="assignedIds">Employees ids</param>
        /// <returns>List of users</returns>
        List<CUser> GetUsers(List<int> assignedIds);

        /// <summary>
        /// Gets the domain admon system user id
        /// </summary>
        /// <returns>System user id</returns>
        int GetDomainAdmonSystemUserId();

        /// <summary>
        /// Gets the user with Id
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns></returns>
        CUser GetUser(int userId);

        /// <summary>
        /// Gets all users ids
        /// </summary>
        /// <param name="tables">Tables to do joins</param>
        /// <param name="join">Joins statement</param>
        /// <param name="outerJoin">Outer joins statement</param>
        /// <param name="filter">Filters using sql statements</param>
        /// <param name="tempTablesCreationQuery">Temporal tables creation query</param>
        /// <param name="tempTablesDeletedQuery">Tepmpral tables deleted query</param>
        /// <param name="parameters">Parameters to do the sql query</param>
        /// <returns>List of Users Ids</returns>
        List<int> GetUserIds(string tables, string join, string outerJoin,
            string filter, string tempTablesCreationQuery, string tempTablesDeletedQuery, 
            List<IParameter> parameters);

        /// <summary>
        /// Gets the user group.
        /// </summary>
        /// <param name="guidGroup">The guid group.</param>
        /// <returns>Users</returns>
        List<int> GetIdUsersByGroup(Guid guidGroup);

        /// <summary>
        /// Determines whether the solution is multi organization based
        /// </summary>
        /// <returns>True if is multi-organizational</returns>
        bool IsMultiOrganization();

        /// <summary>
        /// Validates that a userProperty is a entity property
        /// </summary>
        /// <param name="userProperty"></param>
        /// <returns></returns>
        bool ValidateEntityProperty(CUserProperty userProperty);

        /// <summary>
        /// Returns the relation type of the property's related fact.
        /// </summary>
        FactRelationType GetRelationType(CUserProperty useProperty);

        /// <summary>
        /// Returns the source of the entity related to the property's attribute, or an empty string
        /// when it has none.
        /// </summary>
        string GetSourceAttribute(CUserProperty userProperty);

        string GetSourceRelatedEntity(CUserProperty userProperty);

        string GetUserPropertySource(CUserProperty userProperty);

        string GetSourceRightEntityRelatedFact(CUserProperty userProperty);

        string GetSourceRelatedFact(CUserProperty userProperty);

        EUserPropertyDataType GetUserPropertyDataType(CUserProperty userProperty);

        /// <summary>
        /// Get the SQL statement to find the id of an entity
        /// </summary>
        /// <param name="userProperty">User Property</param>
        /// <param name="totalParameters">Total number of parameters</param>
        /// <returns>Returns the SQL statment</returns>
        string GetSQLToFIndIdEntityValue(CUserProperty userProperty, int totalParameters);

        /// <summary>
        /// Returns null when the property has no attribute id greater than zero.
        /// </summary>
        CAttribute GetAttribute(CUserProperty userProperty);
        #endregion
    }
}
