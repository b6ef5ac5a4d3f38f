/*
 * Fills a TaskRelational row from an artifact catalog object and its JSON description. The task
 * and workflow ids come from guid-to-id lookups, and phase and functional area come from the swim
 * lane references. The task type and text fields depend on the JSON elementType. Only the Group
 * and TextAnnotation element types set a task type here.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using System;

namespace Prirenor.Metadata.Adapter.Process.Artifact
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class ArtifactToRelationalMapper : IArtifactToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly ISwimLanesMapper _swimLanesMapper;
        public ArtifactToRelationalMapper(IRelationGuidId relationGuidId, ISwimLanesMapper swimLanesMapper)
        {
            _relationGuidId = relationGuidId;
            _swimLanesMapper = swimLanesMapper;
        }

        public void BuildCatalogObjectToRelational(TaskRelational taskRelational,
                                                    ArtifactCatalog artifactCatalog, IJsonObject jsonObject)
        {
            taskRelational = taskRelational ?? new TaskRelational();

            // Id and ParentId must both have values; .Value throws InvalidOperationException when
            // either is null.
            taskRelational.idTask = _relationGuidId.GetId(artifactCatalog.Id.Value, TableType.Task);
            taskRelational.guidTask = artifactCatalog.Id.Value;
            taskRelational.tskName = artifactCatalog.CatalogName;
            taskRelational.idWorkflow = _relationGuidId.GetId(artifactCatalog.ParentId.Value, TableType.Workflow);
            // Both swim lane lookups throw when the JSON lacks a milestoneRef or laneRef
            // reference, so such an artifact fails here before any type is set.
            _swimLanesMapper.GetIdPhase(taskRelational, jsonObject);
            _swimLanesMapper.GetIdFunctionalArea(taskRelational, jsonObject);
            // Both subprocess mapping type ids are fixed to 1 for every artifact.
            taskRelational.idSubProcMappingTypeI = 1;
            taskRelational.idSubProcMappingTypeO = 1;

            var elementType = jsonObject.GetPropertyValue<string>("elementType");

            // The comparison ignores case under the invariant culture, so "group" and "GROUP"
            // match. A null elementType compares as nonzero, so it matches neither branch and
            // leaves idTaskType unchanged.
            if (0 == string.Compare(elementType, "Group", StringComparison.InvariantCultureIgnoreCase))
            {
                taskRelational.tskDisplayName = jsonObject.GetPropertyValue<string>("displayName");
                taskRelational.idTaskType = (int)TaskType.Group;

            }
            if (0 == string.Compare(elementType, "TextAnnotation", StringComparison.InvariantCultureIgnoreCase))
            {
                // Annotation text sits under "content" in a nested "text" object. Without that
                // object the description is left as it was, but the type is still set to
                // Annotation.
                var jsonObjectText = jsonObject.GetObjectProperty("text");
                if(jsonObjectText!=null)
                {
                    taskRelational.tskDescription = jsonObjectText.GetPropertyValue<string>("content");
                }
                taskRelational.idTaskType = (int)TaskType.Annotation;
                
            }
        }

    }
}
