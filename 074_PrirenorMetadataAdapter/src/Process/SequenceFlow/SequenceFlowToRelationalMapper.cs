/*
 * Fills a TransitionRelational from one sequence flow's catalog object and JSON by calling
 * specialised mappers in turn: transition type, source task, basic information, and finally the
 * condition. The condition step runs only when a source task id was found. Its mapper is chosen
 * from a factory by the conditionType value in the JSON.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SequenceFlowToRelationalMapper : ISequenceFlowToRelationalMapper
    {
        private readonly ISequenceFlowBasicInfoMapper _sequenceFlowBasicInfoMapper;
        private readonly ISequenceFlowConditionTypeMapperFactory _sequenceFlowConditionTypeMapperFactory;
        private readonly ISequenceFlowSourceReferenceMapper _sequenceFlowSourceReferenceMapper;
        private readonly ISequenceFlowTransitionTypeMapper _sequenceFlowTransitionTypeMapper;

        public SequenceFlowToRelationalMapper(ISequenceFlowConditionTypeMapperFactory sequenceFlowConditionTypeMapperFactory,
            ISequenceFlowSourceReferenceMapper sequenceFlowSourceReferenceMapper,
            ISequenceFlowBasicInfoMapper sequenceFlowBasicInfoMapper,
            ISequenceFlowTransitionTypeMapper sequenceFlowTransitionTypeMapper)
        {
            _sequenceFlowConditionTypeMapperFactory = sequenceFlowConditionTypeMapperFactory;
            _sequenceFlowSourceReferenceMapper = sequenceFlowSourceReferenceMapper;
            _sequenceFlowBasicInfoMapper = sequenceFlowBasicInfoMapper;
            _sequenceFlowTransitionTypeMapper = sequenceFlowTransitionTypeMapper;
        }

        public void BuildCatalogObjectToRelational(TransitionRelational transitionRelational,
            MetaDataCatalogObject flowElementCatalog, IJsonObject jsonObject,
            Dictionary<Guid, MetaDataCatalogObject> flowElementsCatalogObjects)
        {
            _sequenceFlowTransitionTypeMapper.MapTransitionType(transitionRelational, flowElementCatalog, jsonObject,
                flowElementsCatalogObjects);

            // The source step sets idTaskFrom, which the check below reads, so it has to run
            // before that check.
            _sequenceFlowSourceReferenceMapper.MapSourceReference(transitionRelational, flowElementCatalog, jsonObject,
                flowElementsCatalogObjects);

            _sequenceFlowBasicInfoMapper.BuildCatalogObjectToRelational(flowElementCatalog, jsonObject,
                transitionRelational);

            // A transition with no source task id gets no condition fields from this method.
            if (transitionRelational.idTaskFrom != null)
            {
                MapTransitionCondition(transitionRelational, flowElementCatalog, jsonObject, flowElementsCatalogObjects);
            }
        }

        private void MapTransitionCondition(TransitionRelational transitionRelational,
            MetaDataCatalogObject flowElementCatalog, IJsonObject jsonObject,
            Dictionary<Guid, MetaDataCatalogObject> flowElementsCatalogObjects)
        {
            // A missing conditionType is treated as "None".
            var conditionType = jsonObject.GetPropertyValue<string>("conditionType") ?? "None";
            // Parsing ignores case, so any casing of a member name works. A name that is not in
            // TransitionConditionType, or an empty string, makes Enum.Parse throw
            // ArgumentException; the default "None" likewise has to name a member.
            var transitionCondition = (TransitionConditionType)System.Enum.Parse(typeof(TransitionConditionType), conditionType, true);
            // The mapper for the parsed condition type writes the condition-specific fields.
            var mapper = _sequenceFlowConditionTypeMapperFactory.GetInstance(transitionCondition);
            mapper.BuildCatalogObjectToRelational(transitionRelational, flowElementCatalog, jsonObject);
        }
    }
}
