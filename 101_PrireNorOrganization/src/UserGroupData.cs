/*
 * Builds lists of user ids for a user group. GetUserList runs the stored query of each matching
 * filter and gathers the idUser column from every result. GetForcedUserList adds the users
 * explicitly linked to the group through the data context. The configuration is injected once and
 * used to create a data provider for each query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.BusinessEntities.Organization;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Organization;
using Prirenor.Trace;
using Prirenor.DataServices;

namespace PrireNor.Organization
{
    /// <summary>
    /// This class is used to load a list of Users according to a user group
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class UserGroupData : IUserGroupData
    {


        private readonly CConfiguration _configuration;

        public UserGroupData(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <returns>returns the list.</returns>
        public List<int> GetUserList(List<FilterData> filtersList, bool status)
        {
            // When status is true, filters that are not excluded are selected; when it is false,
            // the excluded filters are selected instead.
            var filterByStatus = filtersList.Where(f => !f.Excluded == status);
            var userIds = new List<int>();

            if (filterByStatus.Any())
            {
                foreach (FilterData filter in filterByStatus)
                {
                    // Each filter's Sentence is run as its own query on a new provider, and the
                    // result table is named WFUSER. Ids found by several filters stay duplicated
                    // in the returned list.
                    DataTable wfUser = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration).RunQuery(filter.Sentence, "WFUSER").Tables["WFUSER"];
                    userIds.AddRange(GetList(wfUser));
                }
            }

            return userIds;
        }

        public List<int> GetForcedUserList(Guid idUserGroup, List<int> users, bool status)
        {
	        var getUserGroupUsersByUserGroup = DataContext
		        .GetCustomDataContext()
		        .Organization.GetUserGroupUsersByUserGroup(idUserGroup);
	        // Only links whose Include flag equals status are taken, and they are appended to the
	        // list the caller passed in, which changes that list.
	        var userList = getUserGroupUsersByUserGroup.Where(r => r.Include == status).Select(user => user.IdUser).ToList();
            users.AddRange(userList);

            // Duplicates are removed only in the returned copy. For example, users [4, 5] plus
            // group users [5, 6] returns [4, 5, 6].
            return users.Distinct().ToList();
        }

	    private List<int> GetList(DataTable dataTable)
        {
            var usersIds = new List<int>();
            foreach (DataRow row in dataTable.Rows)
            {
                // Every row needs an idUser value that converts to int; a DBNull value makes
                // Convert.ToInt32 throw.
                int userId = Convert.ToInt32(row["idUser"]);
                usersIds.Add(userId);
            }

            return usersIds;
        }
    }
}
