/*
 * Converts vocabulary contexts between the metadata ContextVocabularyJson and the legacy
 * VocabularyContext, using the metadata adapter to load stored items by Guid. GetContextVO carries
 * only Guids, sets every integer id to 0, and loads the parent to find out whether it is itself a
 * context. GetContextBE copies the name, parent, description and display name from the legacy
 * object, but takes XPath and related entity from the stored copy.
 */
using System;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IVocabularyContextMapper
    {
        VocabularyContext GetContextVO(ContextVocabularyJson context);

        ContextVocabularyJson GetContextBE(VocabularyContext legacyContext);
    }

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class VocabularyContextMapper : IVocabularyContextMapper
    {
        #region Variables

        private IERResolver _erResolver;
        private IMetadataAdapterService _metadataAdapter;

        #endregion

        #region Constructors

        public VocabularyContextMapper(IERResolver erResolver, IMetadataAdapterService metadataAdapter)
        {
            _erResolver = erResolver;
            _metadataAdapter = metadataAdapter;
        }

        #endregion

        /// <summary>
        /// Requires Id and RelatedEntity to have values, because Nullable.Value throws
        /// InvalidOperationException otherwise. A missing XPath becomes an empty string.
        /// </summary>
        public VocabularyContext GetContextVO(ContextVocabularyJson context)
        {
            var idContext = 0;
            var idParent = 0;
            var idEntity = 0;
            var xPathExpression = context.XPath?.Xpath != null ? context.XPath?.Xpath : string.Empty;
            var legacyContext = new VocabularyContext(idContext, context.CatalogName, idEntity, xPathExpression, idParent);
            legacyContext.Guid = context.Id.Value;
            legacyContext.GuidEntity = context.RelatedEntity.Value;
            // ParentId is copied to GuidParent and, when present, to GuidVocabulary as well.
            legacyContext.GuidParent = context.ParentId;
            if (context.ParentId.HasValue)
            {
                legacyContext.GuidVocabulary = context.ParentId.Value;
            }
            // The parent is kept only if it loads as a ContextVocabularyJson. A context parent
            // gives its Id to GuidParentVocabularyContext; any other parent makes the as-cast
            // yield null, and the field becomes Guid.Empty.
            var parentVocabContext = context.ParentId.HasValue ? _metadataAdapter.GetById(context.ParentId.Value, Metadata.LoadType.FullLoad) as ContextVocabularyJson : null;
            legacyContext.GuidParentVocabularyContext = parentVocabContext != null ? parentVocabContext.Id.Value : Guid.Empty;
            if (context.RelatedEntity.HasValue)
            {
                legacyContext.GuidContextEntity = context.RelatedEntity.Value;
            }

            return legacyContext;
        }

        public ContextVocabularyJson GetContextBE(VocabularyContext legacyContext)
        {
            var context = new ContextVocabularyJson();
            context.Id = legacyContext.Guid;
            context.CatalogName = legacyContext.Name;
            context.ParentId = legacyContext.GuidParent;
            context.XPath = new Prirenor.MD.Persistence.BaXpath();
            
            // XPath and RelatedEntity come from the stored context with this Guid, so the legacy
            // object's own XPath and entity do not reach the result. The Guid must name a stored
            // ContextVocabularyJson, or the null from the as-cast throws on the next line.
            var metadataContext = _metadataAdapter.GetById(legacyContext.Guid, Metadata.LoadType.FullLoad) as ContextVocabularyJson;
            context.XPath = metadataContext.XPath;
            context.Description = legacyContext.Description;
            context.DisplayName = legacyContext.DisplayName;
            context.RelatedEntity = metadataContext.RelatedEntity;

            return context;
        }
    }
}
