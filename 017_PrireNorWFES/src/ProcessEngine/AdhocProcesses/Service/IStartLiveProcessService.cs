using PrireNor.Defs;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using System;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service {
    /// <summary>An interface that defines all operations associated
    /// to process start</summary>
    public interface IStartLiveProcessService
    {
        /// <summary>Starts a process by its identifier</summary>
        /// <param name="processId">Process identifier</param>
        /// <param name="credential">Credential associated with the authenticated user</param>
        AdhocProcessInfo Start(Guid processId, ICredential credential);
    }
}
