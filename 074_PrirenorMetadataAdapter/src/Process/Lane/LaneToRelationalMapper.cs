/*
 * Fills a lane's functional area position row from its catalog and JSON. The functional area is
 * built first through ILaneCatalogToFunctionalAreaMapper. The position then takes that area's id,
 * an id and guid from the lane's own Id, and a workflow id from the lane's ParentId.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Lane
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LaneToRelationalMapper : ILaneToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly ILaneCatalogToFunctionalAreaMapper _laneCatalogToFunctionalArea;

        public LaneToRelationalMapper(
            IRelationGuidId relationGuidId,
            ILaneCatalogToFunctionalAreaMapper laneCatalogToFunctionalArea)
        {
            _relationGuidId = relationGuidId;
            _laneCatalogToFunctionalArea = laneCatalogToFunctionalArea;
        }

        public void BuildCatalogObjectToRelational(FunctionalAreaPositionRelational laneRelational, LaneCatalog laneCatalog, IJsonObject jsonObject)
        {
            laneRelational = laneRelational ?? new FunctionalAreaPositionRelational();
            BuildFunctionalAreaPositionObject(laneRelational, laneCatalog, jsonObject);
        }

        private void BuildFunctionalAreaPositionObject(FunctionalAreaPositionRelational functionalAreaPositionRelational, LaneCatalog laneCatalog, IJsonObject jsonObject)
        {
            // Must run before idFunctionalArea is copied below, because it may create the area and
            // assign its id.
            functionalAreaPositionRelational.FunctionalArea =
                _laneCatalogToFunctionalArea.BuildLaneCatalogObjectToFunctionalAreaRelational(functionalAreaPositionRelational.FunctionalArea, laneCatalog, jsonObject);
            // Id.Value throws if the lane has no Id, and the same holds for ParentId below.
            functionalAreaPositionRelational.idFunctionalAreaPosition = _relationGuidId.GetId(laneCatalog.Id.Value, TableType.FunctionalAreaPosition);
            functionalAreaPositionRelational.guidFunctionalAreaPosition = laneCatalog.Id.Value;
            functionalAreaPositionRelational.idFunctionalArea = functionalAreaPositionRelational.FunctionalArea.idFunctionalArea;
            // The parent is looked up as a WfClass row.
            functionalAreaPositionRelational.idWorkflow = _relationGuidId.GetId(laneCatalog.ParentId.Value, TableType.WfClass);
            functionalAreaPositionRelational.dplyFunctionalAreaPosition = laneCatalog.MetadataState ?? 0;
        }
    }
}
