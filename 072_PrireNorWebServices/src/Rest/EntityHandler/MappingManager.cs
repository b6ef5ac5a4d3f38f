using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Rest.EntityActions;

namespace PrireNor.Web.Services.Rest.EntityHandler
{
    /// <summary>
    /// Maps the accumulated context of an entity action (the instances the user came through) onto the
    /// entity the action works on (072's entity facade): a context instance of the entity itself maps
    /// to the context XPath, one of a related entity to each attribute of the entity that relates to
    /// it, so the action's form starts on those instances.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class MappingManager : IMappingManager
    {
        private readonly IMetadataManager _metadataManager;

        public MappingManager(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
        }

        public List<Mapping> GetMappedActions(ICredential credential, Guid guidEntity, AccumulatedContext accumulatedContext, string xpathContext)
        {
            var mappings = new List<Mapping>();
            if (accumulatedContext == null || accumulatedContext.Context.Count == 0)
            {
                return mappings;
            }

            var attributes = _metadataManager.GetByParentId<Attrib>(guidEntity, LoadType.FullLoad);
            foreach (var context in accumulatedContext.Context)
            {
                if (context.EntityGuid == guidEntity)
                {
                    mappings.Add(new Mapping { Xpath = xpathContext ?? string.Empty, SurrogateKey = context.SurrogateKey });
                }

                mappings.AddRange(attributes.Where(a => a.RelatedEntity == context.EntityGuid).Select(a => new Mapping
                {
                    Xpath = string.IsNullOrEmpty(xpathContext) ? a.CatalogName : xpathContext + "." + a.CatalogName,
                    SurrogateKey = context.SurrogateKey
                }));
            }

            return mappings;
        }
    }
}
