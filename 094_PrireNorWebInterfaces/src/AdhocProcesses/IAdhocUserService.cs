using PrireNor.Defs;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.AdhocProcesses
{
    /// <summary>
    /// Contains the methods used to get the users information to include in ad hoc work items.
    /// </summary>
    public interface IAdhocUserService
    {
        /// <summary>
        /// Gets the information of the user.
        /// </summary>
        /// <param name="idUser">The user identifier.</param>
        /// <param name="includePicture">if set to <c>true</c> [include picture].</param>
        /// <returns>
        /// The information of the user
        /// </returns>
        UserInfoVO GetUserInformation(Int64 idUser, bool includePicture = false);

        /// <summary>
        /// Gets the users information based on a <see cref="UserFilterVO"/>.
        /// </summary>
        /// <param name="filter">The user filter.</param>
        /// <returns>
        /// A collection of the users information, if the filter is null, it returns the information of all users.
        /// </returns>
        IEnumerable<UserInfoVO> GetUserInformation(UserFilterVO filter);

        /// <summary>
        /// Gets the users information guid based on a  <see cref="UserFilterVO" />
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>
        /// A collection of the users information, if the filter is null, it returns the information of all users.
        /// </returns>
        IEnumerable<UserInfoGuidVO> GetUserInformationGuid(UserFilterVO filter);
    }
}
