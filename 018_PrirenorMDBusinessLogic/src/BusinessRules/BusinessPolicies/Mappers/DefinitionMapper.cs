/*
 * Converts business-rule definitions between the catalog's DefinitionJson, the policy-side
 * DefinitionVO and VocabularyDefinition. LoadDefinitionVO and GetVocabularyDefinitionVO go from
 * catalog JSON to view objects, and use the injected resolver to turn related-entity Guids into
 * integer ids. GetDefinitionBE and GetVocabularyDefinitionBE go the other way: they fill the
 * JSON's Id and ParentId, and for vocabulary definitions an XPath built by the private xpath
 * helpers. The metadata adapter reloads a definition by Id or finds one by catalog name within its
 * vocabulary. No state is kept between calls apart from the two injected services.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.MD.Persistence;
using Prirenor.Injection.Attributes;
using System;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class DefinitionMapper : IDefinitionMapper
    {
        /// <summary>
        /// Translates in both directions between integer entity or definition ids and their catalog
        /// Guids: GetEntityId gives an int for a Guid, and GetDefinitionId gives a Guid for an int.
        /// </summary>
        private IERResolver _erResolver;
        /// <summary>
        /// Catalog access that fetches definitions by Id or by name; each result is cast to
        /// DefinitionJson.
        /// </summary>
        private IMetadataAdapterService _metadataAdapter;

        public DefinitionMapper(IERResolver erResolver, IMetadataAdapterService metadataAdapter)
        {
            _erResolver = erResolver;
            _metadataAdapter = metadataAdapter;
        }

        #region Load Methods

        /// <summary>
        /// Every returned value comes from the copy reloaded by Id, so only the input's Id decides
        /// the result. The VO's integer id is always 0, its Guid is the catalog Id and its
        /// Vocabulary is the ParentId. The related entity becomes the resolver's integer id, or 0
        /// when RelatedEntity is null or Guid.Empty.
        /// </summary>
        public DefinitionVO LoadDefinitionVO(DefinitionJson definitionBE)
        {
            int idRelatedEntity = definitionBE.RelatedEntity.HasValue && definitionBE.RelatedEntity != Guid.Empty ? _erResolver.GetEntityId(definitionBE.RelatedEntity) : 0;
            // The input's Id must be non-null, because the cast to Guid throws on a null Guid?.
            // The catalog must also hand back a DefinitionJson, or the cast fails.
            definitionBE = (DefinitionJson)_metadataAdapter.GetById((Guid)definitionBE.Id);//Load to get Id
            // Resolved again from the reloaded copy. A null or empty RelatedEntity gives 0 without
            // calling the resolver.
            idRelatedEntity = definitionBE.RelatedEntity.HasValue && definitionBE.RelatedEntity != Guid.Empty ? _erResolver.GetEntityId(definitionBE.RelatedEntity) : 0;

            if (!string.IsNullOrEmpty(definitionBE.DisplayName))
            {
                definitionBE.DisplayName.ToString();
            }

            if (!string.IsNullOrEmpty(definitionBE.Description))
            {
                definitionBE.Description.ToString();
            }

            // DataType, Use and ParentId are unwrapped with .Value or a cast, so a definition
            // missing any of them throws here. A null HasOverride is read as false. Use is
            // converted between the two EDestinationUse enums by numeric value.
            return new DefinitionVO(0,
                                definitionBE.CatalogName,
                                definitionBE.DisplayName,
                                definitionBE.Description,
                                definitionBE.DataType.Value,
                                (Prirenor.BusinessEntities.Rules.Policies.EDestinationUse)definitionBE.Use.Value,
                                idRelatedEntity)
            {
                Guid = (Guid)definitionBE.Id,
                InOverride = (bool)(definitionBE.HasOverride == null ? false : definitionBE.HasOverride),
                Vocabulary = (Guid)definitionBE.ParentId,
            };
        }

        #endregion

        #region Get methods
        /// <summary>
        /// Returns null for a null VO, and otherwise always builds an Attribute-type definition.
        /// The Id is chosen in this order: the VO's Guid when it is set; otherwise the resolver's
        /// Guid for a positive integer Id; otherwise a catalog lookup by Name within the
        /// Vocabulary. For example, a VO with an empty Guid and Id 12 gets whatever
        /// GetDefinitionId(12) returns.
        /// </summary>
        public DefinitionJson GetDefinitionBE(DefinitionVO definitionVO)
        {
            if (definitionVO == null)
                return null;

            DefinitionJson definitionBE = new DefinitionJson();
            definitionBE.DefinitionType = Prirenor.Metadata.BusinessRules.Vocabularies.EDefinitionType.Attribute;
            definitionBE.DisplayName = definitionVO.DisplayName;
            definitionBE.Description = definitionVO.Description;
            definitionBE.Use = (Prirenor.Metadata.BusinessRules.Vocabularies.EDestinationUse)definitionVO.Use;
            definitionBE.RelatedEntity = definitionVO.GuidRelatedEntity;
            definitionBE.DataType = definitionVO.DataType;
            definitionBE.CatalogName = definitionVO.Name;
            definitionBE.ParentId = definitionVO.Vocabulary;

            if (definitionVO.Guid != Guid.Empty)
            {
                definitionBE.Id = definitionVO.Guid;
            }
            else if (definitionVO.Id > 0)
            {
                Guid? id = _erResolver.GetDefinitionId(definitionVO.Id);
                definitionBE.Id = id;
            }
            else if (definitionVO.Guid == Guid.Empty)
            {
                // Reached when the Guid is empty and Id is zero or negative. If GetByName gives
                // back null, reading its Id throws.
                DefinitionJson tempDefinition = (DefinitionJson)_metadataAdapter.GetByName(Prirenor.Catalog.Objects.Definition, definitionVO.Name, definitionVO.Vocabulary);
                definitionBE.Id = tempDefinition.Id;
            }

            return definitionBE;
        }

        /// <summary>
        /// Keeps the source's own DefinitionType and copies its Guid to Id unconditionally. Unlike
        /// GetDefinitionBE, it makes no resolver or catalog lookups; the only outside call is
        /// UtilMapper, which turns the integer context entity into a Guid for the XPath.
        /// </summary>
        public DefinitionJson GetVocabularyDefinitionBE(VocabularyDefinition vocabularyDefinition)
        {
            DefinitionJson definitionBE = new DefinitionJson();

            definitionBE.DisplayName = vocabularyDefinition.DisplayName;
            definitionBE.Description = vocabularyDefinition.Description;
            definitionBE.Use = (Prirenor.Metadata.BusinessRules.Vocabularies.EDestinationUse)vocabularyDefinition.Use;
            definitionBE.DefinitionType = (Prirenor.Metadata.BusinessRules.Vocabularies.EDefinitionType)vocabularyDefinition.DefinitionType;


            // RelatedEntity is written when the integer id is positive or the Guid is set, and the
            // value written is always GuidEntity. So an IdRelatedEntity of 7 with an empty
            // GuidEntity still sets RelatedEntity, to Guid.Empty.
            if (vocabularyDefinition.IdRelatedEntity > 0 || vocabularyDefinition.GuidEntity != Guid.Empty)
            {
                definitionBE.RelatedEntity = vocabularyDefinition.GuidEntity;
            }

            definitionBE.DataType = vocabularyDefinition.DataType;
            definitionBE.CatalogName = vocabularyDefinition.Name;

            // DateTime constants are stored as text in the yyyy-MM-ddTHH:mm:sszzz pattern, which
            // carries the UTC offset. ConstantValue must then be a boxed DateTime, or the cast
            // throws. Constants of other data types are copied as they are.
            definitionBE.Constant = vocabularyDefinition.DataType.Equals(DA.Defs.EDataType.DateTime) ? ((DateTime)vocabularyDefinition.ConstantValue).ToString("yyyy-MM-ddTHH:mm:sszzz") : vocabularyDefinition.ConstantValue;
            definitionBE.Id = vocabularyDefinition.Guid;
            definitionBE.CatalogName = vocabularyDefinition.Name;

            // ParentId prefers the vocabulary context Guid over the vocabulary Guid. When
            // GuidVocabularyContext is empty and GuidVocabulary is null or empty, ParentId stays
            // at its default.
            if (vocabularyDefinition.GuidVocabularyContext != Guid.Empty)
            {
                definitionBE.ParentId = vocabularyDefinition.GuidVocabularyContext;
            }
            else if (vocabularyDefinition.GuidVocabulary != null && vocabularyDefinition.GuidVocabulary != Guid.Empty)
            {
                definitionBE.ParentId = vocabularyDefinition.GuidVocabulary;
            }

            definitionBE.XPath = GetDefinitionXpath(vocabularyDefinition);
            return definitionBE;
        }

        #endregion Get methods

        #region generate xpath

        /// <summary>
        /// Gets the xpath definition of the definition
        /// </summary>
        /// <param name="vocabularyDefinition"></param>
        /// <returns></returns>
        private BaXpath GetDefinitionXpath(VocabularyDefinition vocabularyDefinition)
        {
            return BuildDefaultXpathDefinition(vocabularyDefinition);
        }

        /// <summary>
        /// Transform a possible null xpath in an empy string xpath
        /// </summary>
        /// <param name="xPathExpression"></param>
        /// <returns></returns>
        private string GetXpathXpression(string xPathExpression)
        {
            if (string.IsNullOrEmpty(xPathExpression))
                return string.Empty;

            return xPathExpression;
        }

        /// <summary>
        /// Creates the xpath definition for the definition
        /// </summary>
        /// <param name="vocabularyDefinition"></param>
        /// <returns></returns>
        private BaXpath BuildDefaultXpathDefinition(VocabularyDefinition vocabularyDefinition)
        {
            string xpathExpression = GetXpathXpression(vocabularyDefinition.XPathExpression);
            Guid contextEntity = GetContextEntityFrom(vocabularyDefinition);

            // ScopeDefinition is always Guid.Empty. The XPath text is never null, and the context
            // entity is empty unless a positive IdEntityContext exists.
            BaXpath baXpath = new BaXpath()
            {
                Xpath = xpathExpression,
                ContextEntity = contextEntity,
                ScopeDefinition = Guid.Empty
            };

            return baXpath;
        }


        private Guid GetContextEntityFrom(VocabularyDefinition vocabularyDefinition)
        {
            // A zero or negative context id means no context entity; only positive ids are passed
            // to UtilMapper.
            if (vocabularyDefinition.IdEntityContext <= 0)
                return Guid.Empty;

            return UtilMapper.GetGuidEntity(vocabularyDefinition.IdEntityContext);
        }

        #endregion generate xpath

        #region GetVoc

        /// <summary>
        /// Reverse of GetVocabularyDefinitionBE. Every integer id is passed in as -1, so the VO
        /// carries Guids only, apart from IdRelatedEntity, which is resolved afterwards when
        /// RelatedEntity is set. DefinitionType, DataType, Use and Id must all be present, since
        /// each is unwrapped or cast.
        /// </summary>
        public VocabularyDefinition GetVocabularyDefinitionVO(DefinitionJson vocabularyDefinition)
        {
            int id = -1;
            int idRelated = -1;
            int idEntity = -1;
            int idEntityContext = -1;
            int idDefinitionContext = -1;
            string constant = string.Empty;

            // A null or empty constant leaves an empty string. DateTime constants are normalised
            // through GetTimeValue, and any other type uses ToString.
            if (vocabularyDefinition.Constant != null && !string.IsNullOrEmpty(vocabularyDefinition.Constant.ToString()))
            {
                constant = vocabularyDefinition.DataType == DA.Defs.EDataType.DateTime ? GetTimeValue(vocabularyDefinition.Constant) : vocabularyDefinition.Constant.ToString();
            }

            VocabularyDefinition vocabularyDefinitionVO = new VocabularyDefinition(id,
                                                                               idRelated,
                                                                               (Prirenor.BusinessEntities.Rules.Policies.EDefinitionType)vocabularyDefinition.DefinitionType.Value,
                                                                               vocabularyDefinition.CatalogName,
                                                                               vocabularyDefinition.DisplayName,
                                                                               vocabularyDefinition.Description,
                                                                               vocabularyDefinition.XPath?.Xpath,
                                                                               constant,
                                                                               vocabularyDefinition.DataType.Value,
                                                                               (Prirenor.BusinessEntities.Rules.Policies.EDestinationUse)vocabularyDefinition.Use.Value,
                                                                               idEntity,
                                                                               idEntityContext,
                                                                               idDefinitionContext);

            // A missing HasOverride reads as false.
            vocabularyDefinitionVO.InOverride = (bool)(vocabularyDefinition.HasOverride == null ? false : vocabularyDefinition.HasOverride);

            // The integer id replaces the -1 passed to the constructor only when RelatedEntity
            // holds a non-empty Guid.
            if (vocabularyDefinition.RelatedEntity != null && vocabularyDefinition.RelatedEntity != Guid.Empty)
                vocabularyDefinitionVO.IdRelatedEntity = _erResolver.GetEntityId((Guid)vocabularyDefinition.RelatedEntity);

            vocabularyDefinitionVO.Guid = (Guid)vocabularyDefinition.Id;
            vocabularyDefinitionVO.GuidVocabulary = vocabularyDefinition.ParentId;

            if (vocabularyDefinition.RelatedEntity != null && vocabularyDefinition.RelatedEntity != Guid.Empty)
            {
                vocabularyDefinitionVO.GuidEntity = (Guid)vocabularyDefinition.RelatedEntity;
            }

            return vocabularyDefinitionVO;
        }

        #endregion GetVoc

        #region Aux

        /// <summary>
        /// Accepts either a DateTime or a string in the yyyy#MM#dd#HH#mm#ss layout, parsed with the
        /// current UI culture. It returns the same offset-bearing pattern that
        /// GetVocabularyDefinitionBE writes. A string without '#' goes straight to the DateTime
        /// cast and throws InvalidCastException.
        /// </summary>
        private string GetTimeValue(object constant)
        {
            ///when  get date in "#"
            string datetimeFormat = "yyyy#MM#dd#HH#mm#ss";
            if (constant.ToString().Contains("#"))
            {
                constant = DateTime.ParseExact(constant.ToString(), datetimeFormat, System.Threading.Thread.CurrentThread.CurrentUICulture);
            }

            return ((DateTime)constant).ToString("yyyy-MM-ddTHH:mm:sszzz");
        }
        #endregion Aux
    }
}
