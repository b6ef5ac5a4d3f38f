/*
 * Turns a milestone catalog object and its JSON into a phase relational row. The ids for the phase
 * and its parent workflow come from the relation-id service, keyed by catalog Guids. Names come
 * from the catalog object, text fields come from the JSON root and its runtime object, and the
 * phase type is translated from a string by the phase-type mapper.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.Milestone
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class MilestoneToRelationalMapper : IMilestoneToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IPhaseTypeMapper _phaseTypeMapper;

        public MilestoneToRelationalMapper(IRelationGuidId relationGuidId, IPhaseTypeMapper phaseTypeMapper)
        {
            _relationGuidId = relationGuidId;
            _phaseTypeMapper = phaseTypeMapper;
        }

        public void BuildCatalogObjectToRelational(PhaseRelational phaseRelational, MilestoneCatalog milestoneCatalog, IJsonObject jsonObject)
        {
            phaseRelational = phaseRelational ?? new PhaseRelational();
            mapJObjectToPhaseRelational(milestoneCatalog, jsonObject, phaseRelational);
        }

        private void mapJObjectToPhaseRelational(MetaDataCatalogObject milestoneCatalog, IJsonObject jsonObject, PhaseRelational phaseRelational)
        {
            // helpText and milestoneType are read from the nested runtime object, while
            // displayName and description come from the top level of the JSON.
            var milestoneJsonObject = jsonObject.GetObjectProperty("runtime");

            phaseRelational.idPhase = _relationGuidId.GetId(milestoneCatalog.Id.Value, TableType.Phase);
            phaseRelational.phaseName = milestoneCatalog.CatalogName;
            phaseRelational.phaseDisplayName = jsonObject.GetPropertyValue<string>("displayName");
            phaseRelational.phaseDescription = jsonObject.GetPropertyValue<string>("description");
            phaseRelational.phaseHelpText = milestoneJsonObject.GetPropertyValue<string>("helpText");
            // An unrecognised milestoneType makes the mapper return null, which is stored as 0;
            // CaseCreation gives 1 and Process gives 2.
            phaseRelational.idPhaseType = _phaseTypeMapper.GetPhaseTypeFromString(milestoneJsonObject.GetPropertyValue<string>("milestoneType")) ?? 0;
            // The catalog object's parent is resolved in the Workflow table space, so its ParentId
            // must be a workflow Guid.
            phaseRelational.idWorkflow = _relationGuidId.GetId(milestoneCatalog.ParentId.Value, TableType.Workflow);
            phaseRelational.guidPhase = milestoneCatalog.Id.Value;
            // A missing MetadataState is stored as 0.
            phaseRelational.dplyPhase = milestoneCatalog.MetadataState ?? 0;
        }
    }
}
