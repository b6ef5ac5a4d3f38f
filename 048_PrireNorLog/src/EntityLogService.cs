using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.Interfaces.EntityLog;
using System;

namespace PrireNor.Log
{
	/// <summary>
	/// Service Layer to handle the Entity Log in the platform
	/// </summary>
	#region EntityLogOperation

	/// <summary>
	/// Entity log operations
	/// </summary>
	public enum EntityLogOperation
	{
		/// <summary>
		/// The entity log _ insert
		/// </summary>
		Write = 1,

		/// <summary>
		/// The entity log _ delete
		/// </summary>
		Delete = 2
	}
	#endregion

	/// <summary>
	/// Entity Log Service
	/// </summary>
	public interface EntityLogService : ILoggerService
	{
		/// <summary>
		/// Adds to entity log.
		/// </summary>
		/// <param name="idEnt">The id ent.</param>
		/// <param name="oKeyValue">The o key value.</param>
		/// <param name="idWorkItem">The id work item.</param>
		/// <param name="idUser">The id user.</param>
		/// <param name="eEntLogType">Type of the e ent log.</param>
		/// <param name="bDisabledChange">if set to <c>true</c> [b disabled change].</param>
		/// <param name="bNewDisabled">if set to <c>true</c> [b new disabled].</param>
		/// <returns></returns>
		object addToEntityLog(int idEnt, object oKeyValue, long idWorkItem, int idUser, EntityLogType eEntLogType, bool bDisabledChange, bool bNewDisabled);

		/// <summary>
		/// Gets the entity detail log entry.
		/// </summary>
		/// <param name="idEnt">The id ent.</param>
		/// <param name="idCase">The id case.</param>
		/// <param name="userFullName">Full name of the user.</param>
		/// <param name="attribDisplayName">Display name of the attrib.</param>
		/// <param name="idSurrogateKey">The id surrogate key.</param>
		/// <returns></returns>
		List<UserLogDetailInfo> GetEntityDetailLogEntry(int idEnt, int idCase, string userFullName, string attribDisplayName, Func<object, object> attributeDecryptionFunction, long? idSurrogateKey = null);

		/// <summary>
		/// Gets the activity detail log
		/// </summary>
		/// <param name="idCase">Case Identifier</param>
		/// <param name="idWorkItemFrom">WorkItem Identifier</param>
		/// <param name="attributeDecryptionFunction">The attribute decryption function.</param>
		/// <returns></returns>		
		List<CaseActivityDetailLog> GetActivityDetailLogEntry(int idCase, long idWorkItemFrom, Func<object, object> attributeDecryptionFunction);

		/// <summary>
		/// Gets the user log entries recorded for the given case.
		/// </summary>
		List<UserLogDetailInfo> GetUserLogEntry(int idCase);

		/// <summary>
		/// Gets the user log information result.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="idUser">The id user.</param>
		/// <param name="entDisplayName">Display name of the ent.</param>
		/// <param name="attribDisplayName">Display name of the attrib.</param>
		/// <param name="attributeDecryptionFunction">The attribute decryption function.</param>
		/// <returns></returns>
		List<UserLogDetailInfo> GetUserLogInfoResult(int idCase, int idUser, string entDisplayName, string attribDisplayName, Func<object, object> attributeDecryptionFunction);

		/// <summary>
		/// Gets the entity log information result.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <returns></returns>		
		List<EntityLogInfo> GetEntityLogInfoResult(int idCase);

		/// <summary>
		/// Gets the entity log query result.
		/// </summary>
		/// <returns></returns>
		List<EntityLogInfo> GetEntityLogQueryResult();
			
        /// <summary>
		/// Gets the attribute log query result.
		/// </summary>
		/// <returns></returns>
		List<AttribLogInfo> GetAllAttribLogRecords();
	}
}
