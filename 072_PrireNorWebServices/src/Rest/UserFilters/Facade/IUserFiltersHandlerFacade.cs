using PrireNor.Defs;
using PrireNor.Web.Services.Rest.UserFilters.Model.ValueObject;
using Prirenor.Interfaces.UserDelegate;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserFilters.Facade
{
    /// <summary>
    /// Provides the different views of a user's saved filters, plus a paged user search.
    /// </summary>
    public interface IUserFiltersHandlerFacade
    {
        /// <summary>
        /// Gets the user preferences filters.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <returns>List user filters</returns>
        List<UserFiltersInfo> GetPreferencesUserFilters(int idUser);

        /// <summary>
        /// Gets the all user filters.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <returns>List user filters</returns>
        List<UserFiltersInfo> GetAllUserFilters(int idUser);

        /// <summary>
        /// Gets the user filters.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <returns>List user filters</returns>
        List<UserFiltersInfo> GetUserFilters(int idUser);

        /// <summary>
        /// Gets the user process filters.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <returns>User filters</returns>
        UserFiltersInfo GetUserProcessFilters(int idUser);

        /// <summary>
        /// Gets the search users.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <param name="pagInfo">The pag info.</param>
        /// <returns>List user filters</returns>
        List<UserInfo> GetSearchUsers(UserParamters filters, PaginationInfo pagInfo);
    }
}
