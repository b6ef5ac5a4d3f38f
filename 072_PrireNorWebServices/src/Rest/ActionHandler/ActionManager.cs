using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Actions;
using Prirenor.Metadata.Interfaces;
using PrireNor.BL.Entity;
using PrireNor.Defs;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.BusinessRules;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.WFES.ProcessEngine;
using EntityUtil = PrireNor.Web.Services.Rest.EntityHandler.Util.Util;

namespace PrireNor.Web.Services.Rest.ActionHandler
{
    /// <summary>
    /// The entity actions of the metadata catalog (035's EntityActions/ExecuteAction XPath functions,
    /// 017's launched actions, 072's action facade): an entity's enabled actions offered to the user's
    /// stakeholders and in the case's process (the filters of 072's EntityHandler Util), and their
    /// execution by the executor of their kind, as ActionHandlerFacade.ExecuteRule runs one.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ActionManager : IActionManager
    {
        private readonly IMetadataManager _metadataManager;
        private readonly IActionExecutorFactory _actionFactory;
        private readonly IStakeHoldeManager _stakeholders;
        private readonly IProcessEngineManager _processEngine;
        private readonly IRuleManager _ruleManager;
        private readonly IScopeManager _scopeManager;
        private readonly EntityUtil _util = new EntityUtil();

        public ActionManager(IMetadataManager metadataManager, IActionExecutorFactory actionFactory, IStakeHoldeManager stakeholders,
            IProcessEngineManager processEngine, IRuleManager ruleManager, IScopeManager scopeManager)
        {
            _metadataManager = metadataManager;
            _actionFactory = actionFactory;
            _stakeholders = stakeholders;
            _processEngine = processEngine;
            _ruleManager = ruleManager;
            _scopeManager = scopeManager;
        }

        public IEnumerable<EntityAction> GetActions(Guid entityId, long surrogateKey, ICredential credential)
        {
            return GetActions(entityId, surrogateKey, credential, 0);
        }

        public IEnumerable<EntityAction> GetActions(Guid entityId, long surrogateKey, ICredential credential, int idCase, List<string> tags = null)
        {
            return GetActions(entityId, surrogateKey, credential, null, idCase, tags);
        }

        /// <summary>
        /// The enabled actions of the entity with one of the tags (any when none is given), for the
        /// user's stakeholders and the case's process. What an action XPath narrows to is not shown
        /// by the tree: it is not applied.
        /// </summary>
        public IEnumerable<EntityAction> GetActions(Guid entityId, long surrogateKey, ICredential credential, IScopeable scope, int idCase, List<string> tags = null, string actionXpath = "")
        {
            var actions = GetAvailableActionsNotFilteredByExpression(entityId, credential).ToList();
            if (tags != null && tags.Count > 0)
            {
                actions = actions.Where(a => a.Tags != null && a.Tags.Intersect(tags, StringComparer.OrdinalIgnoreCase).Any()).ToList();
            }

            var stakeholders = _stakeholders.GetStakeHolderAssociatedUser(credential.UserId)
                .Select(s => new PrireNor.Defs.EntityManager.Entities.StakeholderAssociatedUser(s.IdUser, s.IdEntity, s.IdStakeHolder, s.EntityName, s.GuidEntity, s.GuidUser)).ToList();
            actions = _util.FilterEntityActionsByStakeholder(actions, stakeholders);
            return _util.FilterEntityActionsByProcess(actions, idCase, idCase > 0 ? _processEngine.GetGuidWfClass(idCase) : (Guid?)null);
        }

        public IEnumerable<EntityAction> GetAvailableActionsNotFilteredByExpression(Guid entityId, ICredential credential)
        {
            return _metadataManager.GetByParentId<EntityAction>(entityId).Where(a => a.Enabled).Select(Complete);
        }

        public EntityAction GetCollectionAction(Guid parentId, Guid collectionId, ICredential credential, long surrogateKey)
        {
            return GetActions(parentId, surrogateKey, credential)
                .FirstOrDefault(a => a.Multiplicity == MultiplicityType.Collection && a.Collection == collectionId);
        }

        public ActionExecuteResponseVO ExecuteRule(Guid ruleId, Guid entityId, Dictionary<string, string> parameters, ICredential credential, IScopeable scope)
        {
            return new ActionExecuteResponseVO(_ruleManager.EvalRule(ruleId, scope, string.Empty, credential, null, 0));
        }

        public void Execute(Guid actionGuid, Dictionary<string, string> actionParameters, ICredential credential, IScopeable scope)
        {
            var action = _metadataManager.GetById<EntityAction>(actionGuid);
            _actionFactory.GetInstance(action.Action.Type).Execute(action.Action.Reference, scope, null, credential, actionParameters);
        }

        /// <summary>
        /// Runs the action with the parameters (a JSON object) in the admin scope of the entity's
        /// instance they name by "surrogateKey" (a new instance without it); answers its result.
        /// </summary>
        public List<ActionExecuteResponseVO> Execute(Guid action, Guid entity, string parameters, ICredential credential)
        {
            var actionParameters = string.IsNullOrEmpty(parameters) ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(parameters);
            long? surrogateKey = actionParameters.TryGetValue("surrogateKey", out var key) ? Convert.ToInt64(key) : (long?)null;
            Execute(action, actionParameters, credential, _scopeManager.createAdminScope(entity, surrogateKey));
            return new List<ActionExecuteResponseVO> { new ActionExecuteResponseVO(surrogateKey, true) };
        }

        public bool ValidateExpressions(IEnumerable<Guid> expressions, IXPathable ruleContext, ICredential credential)
        {
            return expressions.All(expression => Convert.ToBoolean(_ruleManager.ProcessRuleForXPathableContext(expression, ruleContext, credential, null)));
        }

        /// <summary>Lists the catalog leaves empty answer as empty, so the filters can read them.</summary>
        private static EntityAction Complete(EntityAction action)
        {
            action.Who = action.Who ?? new WhoEntityAction();
            action.Who.Stakeholders = action.Who.Stakeholders ?? new List<Guid>();
            action.When = action.When ?? new WhenEntityAction();
            action.When.Processes = action.When.Processes ?? new List<Guid>();
            return action;
        }
    }
}
