/*
 * Maps the graphics info of a sequence flow onto a transition. For the ElementGraphicsInfo key, it
 * narrows the catalog object and hands it, together with the JSON, to the sequence flow graphics
 * info mapper.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Transition
{
    internal class TransitionElementGraphicsInfoMapper : ITransitionConcreteMapper
    {
        private readonly ISequenceFlowGraphicsInfoToRelationalMapper _sequenceFlowGraphicsInfoToRelationalMapper;

        public TransitionElementGraphicsInfoMapper(ISequenceFlowGraphicsInfoToRelationalMapper sequenceFlowGraphicsInfoToRelationalMapper)
        {
            _sequenceFlowGraphicsInfoToRelationalMapper = sequenceFlowGraphicsInfoToRelationalMapper;
        }

        public void Map(TransitionRelational transitionRelational, MetaDataCatalogObject metadataCatalogObject, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // Throws InvalidCastException for a catalog object that is not an
            // ElementGraphicsInfoCatalog. processesCatalogObjects is part of the Map signature but
            // is not passed on, because the graphics mapper call takes only three arguments.
            var sequenceFlowElementGraphicsInfoCatalog = (ElementGraphicsInfoCatalog)metadataCatalogObject;

            _sequenceFlowGraphicsInfoToRelationalMapper.BuildCatalogObjectToRelational(transitionRelational, sequenceFlowElementGraphicsInfoCatalog, jsonObject);
        }
    }
}
