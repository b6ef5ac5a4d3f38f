using PrireNor.Defs;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using Prirenor.Metadata.Forms;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using LanguageExt;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    /// <summary>Defines live process operations</summary>
    public interface ILiveProcessService
    {
        /// <summary> Gets all AdHoc processes </summary>
        /// <returns>Returns all processes</returns>
        IList<AdhocProcess> GetAllProcesses();

        /// <summary>Search live processes based the provided information</summary>
        /// <param name="credential">Credential object</param>
        /// <param name="paginationInfo">Paging information object(start page, total pages)</param>
        /// <param name="state">Filter by process state</param>
        /// <param name="category">Filtery by process category</param>
        /// <returns>Enumerable list that contains AdHoc processes</returns>
        IEnumerable<AdhocProcess> SearchProcesses(ICredential credential, AdhocPaginationInfo paginationInfo, string state, Guid? category);

        /// <summary>Gets the data schema from process</summary>
        /// <param name="processId">Process identifier associated</param>
        /// <returns>Returns AdHoc data schema </returns>
        AdhocDataSchema GetAdhocDataSchema(Guid processId);

        /// <summary> Creates a new process </summary>
        /// <param name="credential">Credential object</param>
        /// <param name="displayName">Display name to set up for the new process</param>
        /// <returns>Returns AdHoc process</returns>
        AdhocProcess CreateProcess(ICredential credential, string displayName);

        /// <summary>Gets an AdHoc process</summary>
        /// <param name="processId">AdHoc process id</param>
        /// <returns>Returns AdHoc process</returns>
        AdhocProcess GetProcess(Guid processId);

        /// <summary>Updates an AdHoc process</summary>
        /// <param name="credential">Credential object</param>
        /// <param name="rawProcess">AdHoc process value object</param>
        void UpdateProcess(ICredential credential, AdhocProcessVO rawProcess);

        /// <summary>Deletes an AdHoc process</summary>
        /// <param name="credential">Credential object</param>
        /// <param name="processId">AdHoc process id</param>
        List<Tuple<string, bool>> DeleteProcess(ICredential credential, Guid processId);

        /// <summary>Copy an AdHoc process</summary>
        /// <param name="credential">Credential object</param>
        /// <param name="processId">AdHoc process id</param>
        /// <returns>Returns an AdHoc process</returns>
        AdhocProcess CopyProcess(ICredential credential, Guid processId);

        /// <summary>Moves a process from currents states to draft state</summary>
        /// <param name="changeStateVO">Change state value object</param>
        void MoveToDraft(ChangeStateVO changeStateVO);

        /// <summary>Moves a process from current state to pilot state</summary>
        /// <param name="changeStateVO">Change state value object</param>
        void MoveToPilot(ChangeStateVO changeStateVO);

        /// <summary>Moves a process from current state to published state</summary>
        /// <param name="changeStateVO">Change state value object</param>
        void MoveToPublished(ChangeStateVO changeStateVO);

        /// <summary>
        /// Creates a new version of the process described by the change-state object and returns
        /// it.
        /// </summary>
        AdhocProcess NewVersionOfProcess(ChangeStateVO changeStateVO);

        /// <summary>
        /// Gets the next case number for the process identified by value, for use by the given work
        /// item.
        /// </summary>
        string GetNextCaseNumber(Guid value, ICAPIWorkItem apiWorkItem);

        /// <summary>Returns the process authorization</summary>
        /// <param name="idProcess">Process identifier that holds the authorization</param>
        /// <returns>An adhoc-process authorization</returns>
        AdhocAuthorization GetAuthorization(Guid idProcess);

        /// <summary>Save the authorization associated with a process</summary>
        /// <param name="credential">Credential associated with the authenticated user</param>
        /// <param name="processId">Process identifier that holds the authorization</param>
        /// <param name="auth">Authorization to save</param>
        void SaveAuthorization(ICredential credential, Guid processId, AdhocAuthorization auth);

        /// <summary>Get the display information assigned to the process summary-form</summary>
        /// <param name="processId">Process identifier where the summary-form is required</param>
        /// <returns>A form or Null if the process hasn't a summary-form</returns>
        Form GetSummaryForm(Guid processId);

        /// <summary>Executes a validation for a particular action, if the action refers</summary>
        /// <param name="credential">Credential associated with the authenticated user</param>
        /// <param name="processId">The process that executes the action</param>
        /// <param name="action">Action to execute</param>
        /// <returns>The process</returns>
        AdhocProcess ValidateAction(ICredential credential, Guid processId, LiveProcessAction action);

        /// <summary>Disables the possibility to create cases for the specified process</summary>
        /// <param name="idProcess">Process identifier to enable/disable</param>
        /// <param name="disable">Mark as disabled/enabled the process</param>
        void DisableToCreateCases(ICredential credential, Guid idProcess, bool disable);

        /// <summary>
        /// Gathers the places where an attribute of the process data schema is used: in the
        /// diagram, the parent forms, the tasks, the task forms and the task assignations. Callers
        /// pass these collections in already loaded, so the method does not read them itself.
        /// </summary>
        AdhocAttibutesDependencesVO GetAttributeDependences(Guid processId, String attribute, AdhocDataSchema schemaLP, AdhocDiagram adhocDiagram, List<Form> formsParent, IList<AdhocTask> adhocTasks, List<Form> formsByTask, List<Prirenor.Metadata.ProcessEngine.Assignations.Assignations> assignationsByTask);

        /// <summary>Removes the authorization associated with a process</summary>
        /// <param name="processId">Process identifier that holds the authorization</param>
        void DeleteAuthorization(Guid processId);

        /// <summary>
        /// Tells whether the related entity is the workflow user entity; a null id is accepted.
        /// </summary>
        bool IsWfUserEntity(Guid? relatedEntity);

        /// <summary>Gets the summary form content of the process</summary>
        /// <param name="credential">Credential associated with the authenticated user</param>
        /// <param name="taskId">Task Unique Identifier</param>
        /// <returns>json JObject with form content</returns>
        Option<JObject> GetFormContent(ICredential credential, Guid taskId);
    }
}
