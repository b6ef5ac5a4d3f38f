/*
 * Runs a metadata-defined entity action against one record under an admin scope and reports
 * success as a boolean. ExecuteRule parses both GUID strings, builds the scope from the entity
 * GUID and surrogate key, loads the EntityAction by id, and hands the action's reference to the
 * executor chosen by the action's type. Any exception along the way becomes false.
 */
using System;
using System.Collections.Generic;
using PrireNor.BL.Entity;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Entities.Actions;
using Prirenor.Metadata.Interfaces;
using PrireNor.PAL;
using Prirenor.Trace;

namespace PrireNor.Web.Services.Rest.ActionHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ActionHandlerFacade : IActionHandlerFacade
    {
        private readonly IActionExecutorFactory _actionFactory;
        private readonly IMetadataManager _metadataManager;
        private readonly IActionManager _actionManager;
        private readonly IScopeManager _scopeManager;

        public ActionHandlerFacade(IActionExecutorFactory actionFactory,
            IMetadataManager metadataManager,
            IActionManager actionManager,
            IScopeManager scopeManager)
        {
            _actionFactory = actionFactory;
            _metadataManager = metadataManager;
            _actionManager = actionManager;
            _scopeManager = scopeManager;
        }

        public bool ExecuteRule(ICredential credential, int surrogateKey, string guidEntity, string guidAction)
        {
            try
            {
                // Guid.Parse throws on a malformed string, so a bad guidEntity or guidAction
                // yields false before any action is loaded.
                var scopeable = _scopeManager.createAdminScope(Guid.Parse(guidEntity), surrogateKey);
                var action = _metadataManager.GetById<EntityAction>(Guid.Parse(guidAction));
                // The executor gets null as its third argument and a fresh, empty string
                // dictionary as its last.
                _actionFactory.GetInstance(action.Action.Type).Execute(action.Action.Reference, scopeable, null, credential, new Dictionary<string, string>());

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
