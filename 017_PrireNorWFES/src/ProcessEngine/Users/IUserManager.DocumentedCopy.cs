using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Organization;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.Users
{
    /// <summary>
    /// Loads users and resolves user-property assignation rules into SQL fragments.
    /// </summary>
    public interface IUserManager
    {
        /// <summary>
        /// Loads users information
        /// </summary>
        /// <param name="assignedIds">Identifiers list of users to query for</param>
        /// <returns>Users Information</returns>
        List<CUser> GetUsers(List<int> assignedIds);

        /// <summary>
        /// Loads a user
        /// </summary>
        /// <param name="userId">User identifier</param>
        /// <returns>User</returns>
        CUser GetUser(int userId);

        /// <summary>
        /// Gets a list of users filtered by defined conditions in a assignation type definition
        /// </summary>
        /// <param name="tables">Tables needed to join</param>
        /// <param name="join">Join clause</param>
        /// <param name="filter">Filter clause</param>
        /// <param name="tempTablesCreationQuery">sentences that creates temp tables</param>
        /// <param name="tempTablesDeletedQuery">sentences that drops temp tables</param>
        List<int> GetUserIds(
            string tables,
            string join,
            string outerJoin,
            string filter,
            string tempTablesCreationQuery,
            string tempTablesDeletedQuery,
            List<IParameter> parameters);

        /// <summary>
        /// Return User Admon System from the Database
        /// </summary>
        int GetDomainAdmonSystemUserId();

        /// <summary>
        /// Returns the ids of the users in the given group.
        /// </summary>
        List<int> GetIdUsersByGroup(Guid idGroup);

        /// <summary>
        /// Reports whether the installation runs with more than one organization.
        /// </summary>
        bool IsMultiOrganization();

        #region User Assignation

        /// <summary>
        /// Validates user assignation
        /// </summary>
        bool ValidateEntityProperty(CUserProperty userProperty);

        /// <summary>
        /// Get DataType in User Property
        /// </summary>
        EUserPropertyDataType GetUserPropertyDataType(CUserProperty userProperty);

        /// <summary>
        /// Get Atttibute from the Users Entity
        /// </summary>
        string GetSourceAttribute(CUserProperty userProperty);

        /// <summary>
        /// Gets the related entity.
        /// </summary>
        string GetSourceRelatedEntity(CUserProperty userProperty);

        /// <summary>
        /// Returns the source of the given user property.
        /// </summary>
        string GetUserPropertySource(CUserProperty userProperty);

        /// <summary>
        /// Gets the source right entity related fact.
        /// </summary>
        string GetSourceRightEntityRelatedFact(CUserProperty userProperty);

        /// <summary>
        /// Gets the source related fact.
        /// </summary>
        string GetSourceRelatedFact(CUserProperty userProperty);

        /// <summary>
        /// Get the Relation Type
        /// </summary>
        FactRelationType GetRelationType(CUserProperty useProperty);

        /// <summary>
        /// totalParameters is the count of parameters already added, so the SQL built here can
        /// number its own parameters after them.
        /// </summary>
        string GetSQLToFIndIdEntityValue(CUserProperty userProperty, int totalParameters);

        CAttribute GetAttribute(CUserProperty userProperty);

        #endregion User Assignation
    }
}
