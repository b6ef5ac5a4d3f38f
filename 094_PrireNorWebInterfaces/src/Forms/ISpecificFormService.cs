using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.WFES.Query.Facade;
using LanguageExt;

namespace PrireNor.Web.Interfaces.Forms
{
    /// <summary>
    /// Service to manage and return the sepecific-user form
    /// </summary>
    public interface ISpecificFormService
    {
        /// <summary>
        /// Gets the form identifier filtering by type.
        /// </summary>
        /// <param name="parentFormId">The parent form identifier.</param>
        /// <param name="formType"></param>
        /// <param name="hardwareCode"></param>
        /// <param name="IsStartForm"></param>
        /// <returns>The id form filtered by type</returns>
        Guid GetFormIdByType(Guid parentFormId, Option<string> formType, Option<string> hardwareCode, bool IsStartForm);
        /// <summary>
        /// Gets the form identifier filtering by type.
        /// </summary>
        /// <param name="parentFormId">The parent form identifier.</param>
        /// <returns>The id form filtered by type</returns>
        /// <param name="formType"></param>
        /// <param name="hardwareCode"></param>
        /// <param name="IsStartForm"></param>
        /// <param name="hasFoundForm"></param>
        Guid GetOffLineFormIdByType(Guid parentFormId, Option<string> formType, Option<string> hardwareCode, bool IsStartForm, out bool hasFoundForm);
        /// <summary>
        /// Determines whether the parent form has an offline form
        /// </summary>
        /// <param name="idForm"> Prirenor parent form id, only possible to write</param>
        /// <returns>True if an offline form exists, otherwise false</returns>
        /// <param name="isStartForm"></param>
        bool HasOfflineForm(Guid idForm, bool isStartForm);

        /// <summary>Whether the offline form is forced (the ForceOffline setting, for callers already offline; 031 implements it, 017 calls it).</summary>
        bool GetForceOffline(bool isOffline);

        /// <summary>
        /// Counts actions for one result row. The row arrives as untyped values paired with its
        /// column metadata, together with the caller's credential, rather than as a case id.
        /// </summary>
        int GetActionsCountFromWorkItemHistoryLog(ICredential credential, List<ResultColumnMetadata> columns, List<object> row);

        /// <summary>The same count for one work item of a case (031 implements it; 031's builders and 072 call it).</summary>
        int? GetActionsCountFromWorkItemHistoryLog(ICredential credential, int idProcess, int idworkitem);
    }
}
