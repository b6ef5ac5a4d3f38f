/*
 * Declares RPA bot calls against a scope, where the application entity Guid may be null.
 * ExecuteRpaBot returns nothing, while ExecuteRpaBotAsync and ExecuteAAEBotDeploy return string
 * dictionaries. CheckAndMappingResultsRpaBot and the deploy call both take a step-code dictionary
 * of that same shape.
 */
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Rpa.Model;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Rpa
{
    public interface IRpaFacade
    {
        void ExecuteRpaBot(IScopeable scope, System.Guid taskGuid, System.Guid? appEntityGuid, long idWorkItem);

        ResponseRpaCheck CheckAndMappingResultsRpaBot(Dictionary<string, string> stepCode, IScopeable scope, System.Guid? appEntityGuid);

        Dictionary<string, string> ExecuteRpaBotAsync(IScopeable scope, System.Guid taskGuid, System.Guid? appEntityGuid, long idWorkItem);
        Dictionary<string, string> ExecuteAAEBotDeploy(IScopeable scope, System.Guid? appEntityGuid, long idWorkItem, Dictionary<string, string> stepCode);
    }
}
