using PrireNor.Defs;
using PrireNor.PAL;
using System;
using System.Collections.Generic;

namespace PrireNor.Interop.Rpa
{
    /// <summary>
    /// Interface IRpaManager
    /// </summary>
    public interface IRpaManager
    {
        /// <summary>
        /// Executes the rpa bot.
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="appEntityGuid"></param>
        /// <param name="idProcessInstance"></param>
        /// <param name="idWorkItem"></param>
        void ExecuteRpaBot(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, Int64 idWorkItem);

        /// <summary>
        /// Method for validation and execution process by platform
        /// </summary>
        /// <param name="stepCode">Step Code</param>
        /// <param name="scope">Scope</param>
        /// <param name="appEntityGuid">Entity guid </param>
        /// <returns>stepCode</returns>
        Web.Interfaces.Rpa.Model.ResponseRpaCheck CheckAndMappingResultsRpaBot(Dictionary<string, string> stepCode, IScopeable scope, Guid? appEntityGuid);

        /// <summary>
        /// Executes the rpa bot.
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="appEntityGuid"></param>
        /// <param name="idProcessInstance"></param>
        /// <param name="idWorkItem"></param>
        /// <param name="stepCode"></param>
        Dictionary<string, string> ExecuteRpaBotAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, Int64 idWorkItem, Dictionary<string, string> stepCode = null);


        /// <summary>
        /// Processes the callback.
        /// </summary>
        /// <param name="credentials">Crednetials</param>
        /// <param name="scope">Scope</param>
        /// <param name="processInfo">Process info</param>
        /// <param name="payload">Payload</param>
        void ProcessCallback(ICredential credentials, IScopeable scope, Dictionary<string, object> processInfo, Dictionary<string, object> payload);
    }
}
