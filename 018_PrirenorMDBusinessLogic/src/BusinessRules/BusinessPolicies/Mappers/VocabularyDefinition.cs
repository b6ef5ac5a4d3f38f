/*
 * Converts vocabulary definitions between the metadata DefinitionJson and the legacy
 * VocabularyDefinition. GetDefinitionVO resolves the related-entity Guid to its integer id through
 * the resolver and rewrites date constants in one output format. It also loads the parent through
 * the metadata adapter to tell a context parent from a vocabulary parent. GetDefinitionBE reverses
 * this: it picks the context Guid as parent when one is set and resolves a positive entity id back
 * to a Guid.
 */
using System;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IVocabularyDefinitionMapper
    {
        DefinitionJson GetDefinitionBE(VocabularyDefinition legacyDefinition);

        VocabularyDefinition GetDefinitionVO(DefinitionJson definition);
    }

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class VocabularyDefinitionMapper : IVocabularyDefinitionMapper
    {
        #region Variables

        private IERResolver _erResolver;
        private IMetadataAdapterService _metadataAdapter;

        #endregion

        #region Constants & Enums

        /// <summary>
        /// DATETIME_FORMAT uses '#' as its only separator, and that is the character
        /// GetConstantValue tests for. DATETIME_FORMAT_DEFAULT is the fallback input layout, and
        /// DATE_FORMAT_UTC is the output layout.
        /// </summary>
        public const string DATE_FORMAT_UTC = "yyyy-MM-ddTHH:mm:sszzz";
        public const string DATETIME_FORMAT = "yyyy#MM#dd#HH#mm#ss";
        public const string DATETIME_FORMAT_DEFAULT = "MM/dd/yyyy hh:mm tt";

        #endregion

        #region Constructors

        public VocabularyDefinitionMapper(IERResolver erResolver, IMetadataAdapterService metadataAdapter)
        {
            _erResolver = erResolver;
            _metadataAdapter = metadataAdapter;
        }

        #endregion

        public VocabularyDefinition GetDefinitionVO(DefinitionJson definition)
        {
            var itemId = -1;
            var @origin = 0;
            // A missing RelatedEntity gives idRelatedEntity 0. GetDefinitionBE treats that as no
            // entity, because it resolves only ids above 0.
            var idRelatedEntity = definition.RelatedEntity.HasValue ? _erResolver.GetEntityId(definition.RelatedEntity) : 0;
            var idVersion = 0;
            var idVocabulary = 0;
            // The enum casts convert by underlying number, so the legacy and metadata
            // EDefinitionType and EDestinationUse members must share values. An XPath that is null
            // or empty becomes null.
            VocabularyDefinition legacyDefinition = new VocabularyDefinition(itemId, @origin, (Prirenor.BusinessEntities.Rules.Policies.EDefinitionType)definition.DefinitionType.Value, name: definition.CatalogName,
                                                                             displayName: definition.DisplayName, description: definition.Description,
                                                                             xPathExpression: (definition.XPath != null && definition.XPath.Xpath != null && definition.XPath.Xpath != string.Empty) ? definition.XPath.Xpath : null,
                                                                             constantValue: GetConstantValue(definition),
                                                                             dataType: definition.DataType.Value,
                                                                             use: (Prirenor.BusinessEntities.Rules.Policies.EDestinationUse)definition.Use.Value,
                                                                             idRelatedEntity: idRelatedEntity, idVocabularyContext: idVersion, idEntityContext: idVocabulary);

            if (definition.RelatedEntity.HasValue)
            {
                legacyDefinition.GuidEntity = definition.RelatedEntity.Value;
            }
            legacyDefinition.Guid = definition.Id.Value;
            // GuidVocabulary takes the parent Guid whatever its kind, and ParentId must have a
            // value. GuidVocabularyContext is filled only when the loaded parent is a
            // ContextVocabularyJson; otherwise it is Guid.Empty.
            legacyDefinition.GuidVocabulary = definition.ParentId.Value;
            var vocabContext = _metadataAdapter.GetById(definition.ParentId.Value, Metadata.LoadType.FullLoad) as ContextVocabularyJson;
            legacyDefinition.GuidVocabularyContext = vocabContext != null ? vocabContext.Id.Value : Guid.Empty;

            return legacyDefinition;
        }

        /// <summary>
        /// Returns null when there is no constant. For DateTime and SmallDateTime definitions,
        /// checked by comparing enum names as strings, a non-empty constant is parsed and rewritten
        /// with DATE_FORMAT_UTC. Other types, and an empty date constant, return the constant's
        /// ToString.
        /// </summary>
        private static string GetConstantValue(DefinitionJson definition)
        {
            if (definition.Constant != null)
            {
                if (definition.DataType.ToString().Equals(Prirenor.DA.Defs.EDataType.SmallDateTime.ToString()) || definition.DataType.ToString().Equals(Prirenor.DA.Defs.EDataType.DateTime.ToString()))
                {
                    if (!string.IsNullOrEmpty(definition.Constant.ToString()))
                    {
                        DateTime dateValue = System.DateTime.Now;
                        // Tried in order: text containing '#' is read with DATETIME_FORMAT, then
                        // other strings with DATETIME_FORMAT_DEFAULT and, failing that,
                        // DateTime.Parse, all under the current thread culture. Any non-string
                        // value must be a boxed DateTime, or the cast throws InvalidCastException.
                        if (definition.Constant.ToString().Contains("#"))
                        {
                            dateValue = DateTime.ParseExact(definition.Constant.ToString(), DATETIME_FORMAT, System.Threading.Thread.CurrentThread.CurrentCulture);
                        }
                        else if (definition.Constant is System.String)
                        {
                            try
                            {
                                dateValue = DateTime.ParseExact(definition.Constant.ToString(), DATETIME_FORMAT_DEFAULT, System.Threading.Thread.CurrentThread.CurrentCulture);
                            }
                            catch (FormatException)
                            {
                                dateValue = DateTime.Parse(definition.Constant.ToString());
                            }
                        }
                        else
                        {
                            dateValue = (DateTime) definition.Constant;
                        }

                        // The zzz specifier appends a UTC offset, which for a parsed value is the
                        // local machine's offset.
                        var jsonFormat = dateValue.ToString(DATE_FORMAT_UTC);

                        return jsonFormat;
                    }
                }
                return definition.Constant.ToString();
            }

            return null;
        }

        public DefinitionJson GetDefinitionBE(VocabularyDefinition legacyDefinition)
        {
            var vocabularyDefinition = new DefinitionJson();
            // A non-empty GuidVocabularyContext wins as parent; otherwise the definition goes back
            // under GuidVocabulary. This mirrors how GetDefinitionVO splits ParentId.
            vocabularyDefinition.ParentId = legacyDefinition.GuidVocabularyContext != Guid.Empty ? legacyDefinition.GuidVocabularyContext : legacyDefinition.GuidVocabulary;
            vocabularyDefinition.DisplayName = legacyDefinition.DisplayName;
            vocabularyDefinition.Description = legacyDefinition.Description;
            vocabularyDefinition.Use = (Metadata.BusinessRules.Vocabularies.EDestinationUse)legacyDefinition.Use;
            vocabularyDefinition.DefinitionType = (Metadata.BusinessRules.Vocabularies.EDefinitionType)legacyDefinition.DefinitionType;
            vocabularyDefinition.DataType = legacyDefinition.DataType;
            vocabularyDefinition.CatalogName = legacyDefinition.Name;
            vocabularyDefinition.XPath = new Prirenor.MD.Persistence.BaXpath();
            vocabularyDefinition.XPath.Xpath = legacyDefinition.XPathExpression;
            if (legacyDefinition.ConstantValue != null)
            {
                vocabularyDefinition.Constant = legacyDefinition.ConstantValue.ToString();
            }

            vocabularyDefinition.Id = legacyDefinition.Guid;

            // Ids of 0 or below leave RelatedEntity unset, so the resolver is reached only with a
            // positive id.
            if (legacyDefinition.IdRelatedEntity > 0)
            {
                vocabularyDefinition.RelatedEntity = _erResolver.GetEntityId(legacyDefinition.IdRelatedEntity);
            }

            return vocabularyDefinition;
        }
    }
}
