using PrireNor.Defs;
using PrireNor.Web.Services.Rest.UserDelegateHandler.Model.ValueObject;
using Prirenor.Interfaces.UserDelegate;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserDelegateHandler.Facade
{
    /// <summary>
    /// Delegation dates are passed as DateTime values, and validation failures come back as a list
    /// of error messages, not as exceptions.
    /// </summary>
    public interface IUserDelegatesHandlerFacade
    {
        /// <summary>
        /// Gets the list user delegates.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        UserDelegatesPageInfo GetListUserDelegates(int idUser, PaginationInfo pagInfo, string orderType, string orderField);

        /// <summary>
        /// Deletes the user delegates.
        /// </summary>
        /// <param name="idDelegation">The id delegation.</param>
        bool DeleteUserDelegates(int idDelegation);

        /// <summary>
        /// Inserts the user delegates.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idDelegate">The id delegate.</param>
        /// <param name="idProcess">The id process.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="enableSub">The wfdelegate.</param>
        List<ErrorMessageVO> InsertUserDelegates(int idUser, int idDelegate, int idProcess, DateTime startDate, DateTime endDate, int enableSub);
        
        /// <summary>
        /// Method to insert more than one delegate
        /// </summary>
        /// <param name="idUser">Idusuario origen</param>
        /// <param name="idDelegate">Idusuario destino</param>
        /// <param name="idsProcess">Idprocess</param>
        /// <param name="startDate">startdate</param>
        /// <param name="endDate">enddate</param>
        /// <param name="enableSub">Permite la herencia para subprocesos</param>
        List<ErrorMessageVO> InsertUserMultiplesDelegates(int idUser, int idDelegate, string[] idsProcess, DateTime startDate, DateTime endDate, int enableSub);

        /// <summary>
        /// Updates the user delegates.
        /// </summary>
        /// <param name="idDelegation">The id delegation.</param>
        /// <param name="endDate">The end date.</param>
        List<ErrorMessageVO> UpdateUserDelegates(int idDelegation,  DateTime endDate, int enableSub);
    }
}
