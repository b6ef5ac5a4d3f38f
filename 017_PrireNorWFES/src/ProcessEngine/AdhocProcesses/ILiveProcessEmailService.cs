using System;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using LanguageExt;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    /// <summary>Defines operations associated with email in the live process scope</summary>
    public interface ILiveProcessEmailService
    {
        /// <summary>Returns the email associated with the process</summary>
        /// <param name="parentId">Process identifier</param>
        /// <returns>An email definition</returns>
        Option<AdhocEmailDefinition> GetByParentId(Guid parentId);

        /// <summary>Saves the event</summary>
        /// <param name="emailVO">Event to save</param>
        void Save(AdhocEmailDefinitionVO emailVO);

        /// <summary>Delete an event, upon deleting a (task or process)</summary>
        /// <param name="parentId">Identifier of the referenced process or task</param>
        void DeleteByParentWithOperationalChangeSet(Guid parentId);
    }
}
