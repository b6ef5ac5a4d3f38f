using Prirenor.Interfaces.UserDelegate;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace PrireNor.Organization.UserDelegate
{
    /// <summary>
    /// Stores, validates and queries delegations, each identified by an idDelegation.
    /// </summary>
    public interface UserDelegatesService
    {

        /// <summary>
        /// Gets the list user delegates.
        /// </summary>
        /// <param name="idUser">Id of the user.</param>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <param name="orderType">Type of the order.</param>
        /// <param name="orderField">The order field.</param>
        /// <returns></returns>
        List<UserDelegateInfo> GetListUserDelegates(int idUser, PaginationInfo paginationInfo, string orderType, string orderField);

        /// <summary>
        /// Inserts the user delegates.
        /// </summary>
        /// <returns></returns>
        bool InsertUserDelegates(int idUser, int idDelegate, int idProcess, DateTime startDate, DateTime endDate, int enableSub);

        /// <summary>
        /// Inserts the user delegates.
        /// </summary>
        /// <returns></returns>
        bool InsertUserMultiplesDelegates(int idUser, int idDelegate, string[] idsProcess, DateTime startDate, DateTime endDate, int enableSub);

        /// <summary>
        /// Deletes the user delegate.
        /// </summary>
        /// <param name="idDelegation">The id delegation.</param>
        /// <returns></returns>
        bool DeleteUserDelegates(int idDelegation);

        /// <summary>
        /// Updates the user delegate.
        /// </summary>
        /// <param name="idDelegation">The id delegation.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns></returns>
        bool UpdateUserDelegates(int idDelegation, DateTime endDate, int enableSub);

        /// <summary>
        /// Validates the insert range.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idProcess">The id process.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns></returns>
        bool ValidateInsertRange(int idUser, int idProcess, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Validates if there are delegations in the date range for all selected processes.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idProcess">list of processes.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns></returns>
        List<UserDelegateInfo> ValidateInsertRangeMultipleProcess(int idUser, string[] idProcess, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Validates the update range.
        /// </summary>
        /// <param name="idDelegation">The id delegation.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns></returns>
        bool ValidateUpdateRange(int idDelegation, DateTime endDate);

        /// <summary>
        /// Gets the delegation.
        /// </summary>
        /// <param name="idDelegation">The id delegation.</param>
        /// <returns></returns>
        UserDelegateInfo GetDelegation(int idDelegation);
    }
}
