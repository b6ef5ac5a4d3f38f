using System;
using System.Collections.Generic;
using Prirenor.Metadata.Entities.Actions;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities.Model;

namespace PrireNor.Web.Interfaces.Entities
{
    /// <summary>
    /// Define the logic of the action manager that is a subset of the operations that the entity manager performs.
    /// </summary>
    public interface IActionManager
    {
        /// <summary>
        /// Gets the available actions on a specify entity.
        /// </summary>
        /// <param name="entityId">The entity identifier.</param>
        /// <param name="surrogateKey">The surrogate key.</param>
        /// <param name="credential">The credential.</param>
        /// <returns>An structure containing the available entity actions</returns>
        IEnumerable<EntityAction> GetActions(Guid entityId, Int64 surrogateKey, ICredential credential);
        /// <summary>
        /// Adds case context and optional tags for filtering the actions.
        /// </summary>
        IEnumerable<EntityAction> GetActions(Guid entityId, Int64 surrogateKey, ICredential credential, int idCase, List<string> tags = null);
        /// <summary>
        /// Evaluates against an explicit scope; an empty action XPath means no narrowing.
        /// </summary>
        IEnumerable<EntityAction> GetActions(Guid entityId, Int64 surrogateKey, ICredential credential, IScopeable scope, int idCase, List<string> tags = null, string actionXpath = "");

        /// <summary>
        /// Gets the available actions on a specify entity without filters.
        /// </summary>
        /// <param name="entityId">The entity identifier.</param>
        /// <param name="credential">The credential.</param>
        /// <returns>
        /// An structure containing the available entity actions
        /// </returns>
        IEnumerable<EntityAction> GetAvailableActionsNotFilteredByExpression(Guid entityId, ICredential credential);

        /// <summary>
        /// Gets the available collection action.
        /// </summary>
        /// <param name="parentId">The parent identifier.</param>
        /// <param name="collectionId">The collection identifier.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="surrogateKey">The surrogate key.</param>
        /// <returns>
        /// An structure containing the available entity action collection
        /// </returns>
        EntityAction GetCollectionAction(Guid parentId, Guid collectionId, ICredential credential, Int64 surrogateKey);

        /// <summary>
        /// Executes the specified rule action
        /// </summary>
        /// <param name="ruleId">Identifier of the action</param>
        /// <param name="entityId">Entity identifier</param>
        /// <param name="parameters">Action parameters</param>
        /// <param name="credential">The credential.</param>
        /// <param name="scope">The scope.</param>
        ActionExecuteResponseVO ExecuteRule(Guid ruleId, Guid entityId, Dictionary<string, string> parameters, ICredential credential, IScopeable scope);

        /// <summary>
        /// Executes the specified action
        /// </summary>
        /// <param name="actionGuid">Identifier of the action</param>
        /// <param name="actionParameters">Action parameters</param>
        /// <param name="credential">The credential.</param>
        /// <param name="scope">The scope.</param>
        /// <exception cref="FaultedModelException">When the action was unsuccessfully</exception>
        void Execute(Guid actionGuid, Dictionary<string, string> actionParameters, ICredential credential, IScopeable scope);

        /// <summary>
        /// Executes the specified action on the entity.
        /// </summary>
        /// <param name="action">Identifier of the action</param>
        /// <param name="entity">Entity identifier</param>
        /// <param name="parameters">Action parameters</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        List<ActionExecuteResponseVO> Execute(Guid action, Guid entity, string parameters, ICredential credential);

        /// <summary>
        /// True when the expressions hold for the context.
        /// </summary>
        bool ValidateExpressions(IEnumerable<Guid> expressions, IXPathable ruleContext, ICredential credential);
    }
}
