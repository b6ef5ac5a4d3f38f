using System;
using System.Collections.Generic;

using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.ProfileHandler.Facade
{
    /// <summary>
    /// Profile membership and organization lookups.
    /// </summary>
    public interface IProfileHandlerFacade
    {
        /// <summary>
        /// Adds the user to profile.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="idCurrentUser">idUser Principal</param>
        /// <param name="idUser">idUser to add</param>
        /// <param name="idProfile">The profile identifier.</param>
        /// <returns></returns>
        bool AddUserToProfile(string profileType, int idCurrentUser, int idUser, Guid idProfile);

        /// <summary>
        /// Gets the profiles.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="profileName">Name of the profile.</param>
        /// <param name="orgId">The Org identifier</param>
        /// <returns></returns>
        List<KeyValueGuid> GetProfiles(string profileType, string profileName, string orgId);

        /// <summary>
        /// Gets the profile types.
        /// </summary>
        /// <returns></returns>
        List<KeyValueVO> GetProfileTypes();

        /// <summary>
        /// Removes the user from profile.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="idCurrent">Principal user</param>
        /// <param name="idUser">idUser to delete</param>
        /// <param name="idProfile">The profile identifier.</param>
        /// <returns></returns>
        bool RemoveUserFromProfile(string profileType, int idCurrent, int idUser, string idProfile);

        /// <summary>
        /// Get all organization
        /// </summary>
        /// <returns></returns>
        List<KeyValueVO> GetOrganizations();

        /// <summary>
        /// Get all organizations by current user
        /// </summary>
        /// <returns></returns>
        List<KeyValueVO> GetOrganizationsByUser(System.Web.HttpContext httpContext);
    }
}
