/*
 * Fills a workflow row from a process catalog entry and its JSON, which nests a runtime object
 * that in turn holds a version object. The relation id service turns catalog GUIDs into
 * table-specific integer ids, the reference mapper resolves form references, and the version
 * finder supplies the modeler version. Three further workflow fields are filled by
 * ProcessOverridablePropertiesToRelationalMapper.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Process
{
    [DefaultInterfaceImplementation(
        LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ProcessToRelationalMapper : IProcessToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IReferenceMapper _referenceMapper;
        private readonly IProcessModelerVersionFinder _processModelerVersionFinder;

        public ProcessToRelationalMapper(IRelationGuidId relationGuidId, IReferenceMapper referenceMapper, IProcessModelerVersionFinder processModelerVersionFinder)
        {
            _relationGuidId = relationGuidId;
            _referenceMapper = referenceMapper;
            _processModelerVersionFinder = processModelerVersionFinder;
        }

        public void BuildCatalogObjectToRelational(WorkflowRelational workflowRelational, ProcessCatalog processCatalog, IJsonObject jsonObject)
        {
            workflowRelational = workflowRelational ?? new WorkflowRelational();
            MapJObjectToWorkflowRelational(processCatalog, jsonObject, workflowRelational);
        }

        private void MapJObjectToWorkflowRelational(MetaDataCatalogObject processCatalog, IJsonObject processJsonObject, WorkflowRelational workflowRelational)
        {
            // Properties come from two levels. The runtime object supplies the creation date,
            // scope support, render and forms versions, form references and case access type. The
            // runtime.version object supplies the active flag, the version number and the
            // tolerance limits.
            var runtime = processJsonObject.GetObjectProperty("runtime");
            var version = runtime.GetObjectProperty("version");
            // Id and ParentId must both hold values. The parent GUID is looked up as a WfClass id,
            // which ties the workflow to its process class row.
            workflowRelational.idWorkflow = _relationGuidId.GetId(processCatalog.Id.Value, TableType.Workflow);
            workflowRelational.idWFClass = _relationGuidId.GetId(processCatalog.ParentId.Value, TableType.WfClass);
            workflowRelational.wfActive = version.GetPropertyValue<bool>("isActive");
            workflowRelational.wfVersion = version.GetPropertyValue<string>("numberVersion");
            // DateTime.Parse throws when versionCreationDate is missing or is not a recognizable
            // date. It reads the text using the current culture.
            workflowRelational.wfCreationDate = DateTime.Parse(runtime.GetPropertyValue<string>("versionCreationDate"));
            workflowRelational.guidWorkflow = processCatalog.Id.Value;
            workflowRelational.wfHighTolerance = version.GetPropertyValue<int?>("upperLimit");
            workflowRelational.wfLowTolerance = version.GetPropertyValue<int?>("lowerLimit");
            workflowRelational.wfSupportsScopes = runtime.GetPropertyValue<bool>("supportsScopes");
            workflowRelational.wfRenderVersion = runtime.GetPropertyValue<int?>("renderVersion");
            workflowRelational.formsVersion = runtime.GetPropertyValue<int?>("formsVersion");
            workflowRelational.idGlobalForm = _referenceMapper.GetReferenceGuid(runtime, "globalFormRef");
            workflowRelational.idSummaryForm = _referenceMapper.GetReferenceGuid(runtime, "summaryFormRef");
            // A missing metadata state is stored as 0.
            workflowRelational.dplyWorkflow = processCatalog.MetadataState ?? 0;
            // The finder is called once, so the current and the creation modeler version fields
            // get the same value.
            var modelerVersion = _processModelerVersionFinder.GetProcessModelerVersion();
            workflowRelational.wfModelerVersion = modelerVersion;
            workflowRelational.wfModelerCreationVersion = modelerVersion;
            
            var accessType = runtime.GetPropertyValue<string>("caseAccessType");
            // wfCaseAccessType is left untouched when caseAccessType is null or empty. Otherwise
            // the text must name a WorkflowSecurityType member, because Enum.Parse is
            // case-sensitive here and throws on unknown names; the member's integer value is
            // stored.
            if (!string.IsNullOrEmpty(accessType))
            {
                var accessTypeValue = (int)(WorkflowSecurityType)Enum.Parse(typeof(WorkflowSecurityType), accessType);
                workflowRelational.wfCaseAccessType = accessTypeValue;
            }
        }
    }
}
