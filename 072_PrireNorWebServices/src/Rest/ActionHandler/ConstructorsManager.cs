using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Constructors;
using Prirenor.Metadata.Interfaces;
using PrireNor.BL.Entity;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Rest.EntityConstructors;

namespace PrireNor.Web.Services.Rest.ActionHandler
{
    /// <summary>
    /// The entity constructors of the metadata catalog (035's EntityConstructors/ExecuteConstructor
    /// XPath functions, 017's launched constructors): the constructors stored under an entity, and
    /// their execution, which creates an instance through the create executor with the constructor's
    /// creator (its form) as reference, as an entity action of kind Create runs.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ConstructorsManager : IConstructorsManager
    {
        private readonly IMetadataManager _metadataManager;
        private readonly IActionExecutorFactory _actionFactory;

        public ConstructorsManager(IMetadataManager metadataManager, IActionExecutorFactory actionFactory)
        {
            _metadataManager = metadataManager;
            _actionFactory = actionFactory;
        }

        /// <summary>
        /// The entity's constructors. Constructors carry no tags, and what the additional XPaths add is
        /// not shown by the tree: neither narrows the list.
        /// </summary>
        public List<EntityConstructor> GetConstructors(ICredential credential, Guid entityGuid, int idCase, List<string> tags = null, List<string> additionalXpath = null)
        {
            return _metadataManager.GetByParentId<EntityConstructor>(entityGuid);
        }

        public void Execute(Guid constructorGuid, Dictionary<string, string> actionParameters, ICredential credential, IScopeable scope)
        {
            var constructor = _metadataManager.GetById<EntityConstructor>(constructorGuid);
            _actionFactory.GetInstance(EnumEntityActionType.Create).Execute(constructor.Creator.Reference, scope, null, credential, actionParameters);
        }
    }
}
