/*
 * Collects, per relational group key, the Guids that a catalog object touches. The public method
 * switches on the object's type and files either its own Id or, for child types, its ParentId
 * under one or more keys. The dictionary belongs to the caller and builds up across calls without
 * duplicates. For a metadata catalog object, the task Guid is read instead from the sourceRef
 * reference inside its deserialized JSON content. Types not listed in the switch leave the
 * dictionary unchanged.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class RelationalLoader : IRelationalLoader
    {
        /// <summary>
        /// These are the keys under which Guids are grouped in the caller's dictionary. The same
        /// Guid may be filed under several of them.
        /// </summary>
        private const string TaskKey = "TASK";
        private const string FunctionalAreaKey = "FUNCTIONALAREAPOSITION";
        private const string PhaseKey = "PHASE";
        private const string WorkFlowKey = "WORKFLOW";
        private const string WFClassKey = "WFCLASS";
        private const string TransitionKey = "TRANSITION";
        private const string BaWFClassEntityKey = "BAWFCLASS_ENTITY";

        private readonly IJsonDeserializer _jsonDeserializer;
        private readonly IReferenceMapper _referenceMapper;

        public RelationalLoader(IJsonDeserializer jsonDeserializer, IReferenceMapper referenceMapper)
        {
            _jsonDeserializer = jsonDeserializer;
            _referenceMapper = referenceMapper;
        }

        public void LoadGuidFromCatalogObject(Dictionary<string, List<Guid>> relationalObjectsGuid, MetadataObjectAdapter catalogObject)
        {
            // Every case except the metadata-object one returns without change when the Id or
            // ParentId it needs is null. A partly filled object therefore adds nothing rather than
            // throwing.
            switch (catalogObject.Type)
            {
                // Connect and Artifact file the same Id under both the task key and the transition
                // key, so either group holds it.
                case Objects.Connect:
                case Objects.Artifact:
                {
                    if (!catalogObject.Id.HasValue) return;

                    AddGuidToDictionary(relationalObjectsGuid, TaskKey, (catalogObject.Id.Value));
                    AddGuidToDictionary(relationalObjectsGuid, TransitionKey, (catalogObject.Id.Value));
                    
                    break;
                }
                case Objects.OrgStructNode:
                    {
                        if (!catalogObject.Id.HasValue) return;
                        AddGuidToDictionary(relationalObjectsGuid, FunctionalAreaKey, (catalogObject.Id.Value));

                        break;
                    }
                case Objects.Phase:
                    {
                        if (!catalogObject.Id.HasValue) return;
                        AddGuidToDictionary(relationalObjectsGuid, PhaseKey, (catalogObject.Id.Value));

                        break;
                    }
                case Objects.Workflow:
                    {
                        if (!catalogObject.Id.HasValue) return;
                        AddGuidToDictionary(relationalObjectsGuid, WorkFlowKey, (catalogObject.Id.Value));

                        break;
                    }
                case Objects.WfClass:
                    {
                        if (!catalogObject.Id.HasValue) return;
                        AddGuidToDictionary(relationalObjectsGuid, WFClassKey, (catalogObject.Id.Value));

                        break;
                    }
                // Child types use ParentId rather than Id. An embedded subprocess files its parent
                // under the workflow key, and an activity files its parent under the task key.
                case Objects.EmbeddedSubProcessWorkflow:
                    {
                        if (!catalogObject.ParentId.HasValue) return;
                        AddGuidToDictionary(relationalObjectsGuid, WorkFlowKey, (catalogObject.ParentId.Value));

                        break;
                    }
                case Objects.Activity:
                    {
                        if (!catalogObject.ParentId.HasValue) return;
                        AddGuidToDictionary(relationalObjectsGuid, TaskKey, (catalogObject.ParentId.Value));

                        break;
                    }
                // An event's ParentId goes under four keys at once. For example, ParentId P is
                // added to the TASK, PHASE, FUNCTIONALAREAPOSITION and TRANSITION lists, each only
                // if P is not already there.
                case Objects.Event:
                    {
                        if (!catalogObject.ParentId.HasValue) return;
                        AddGuidToDictionary(relationalObjectsGuid, TaskKey, (catalogObject.ParentId.Value));
                        AddGuidToDictionary(relationalObjectsGuid, PhaseKey, (catalogObject.ParentId.Value));
                        AddGuidToDictionary(relationalObjectsGuid, FunctionalAreaKey, (catalogObject.ParentId.Value));
                        AddGuidToDictionary(relationalObjectsGuid, TransitionKey, (catalogObject.ParentId.Value));

                        break;
                    }
                case Objects.BAWFClassEntities:
                    {
                        if (!catalogObject.Id.HasValue) return;
                        AddGuidToDictionary(relationalObjectsGuid, BaWFClassEntityKey, (catalogObject.Id.Value));

                        break;
                    }
                case Objects.MetadataCatalogObject:
                {
                    // Only a MetaDataCatalogObject instance is handled here. Any other object
                    // reporting this type returns without change.
                    if (!(catalogObject is MetaDataCatalogObject objet)) return;
                    
                    // The deserialized content is cast to IJsonObject. A result of some other type
                    // throws InvalidCastException at this point.
                    var asociation = (IJsonObject)_jsonDeserializer.Deserialize(objet.Content);
                    var taskReference = _referenceMapper.GetReferenceGuid(asociation, "sourceRef");
                    // Unlike the Id checks above, a missing sourceRef is treated as an error and
                    // throws NullReferenceException instead of being skipped.
                    if (!taskReference.HasValue)
                        throw new NullReferenceException("sourceRef cannot be a nullable value");

                    AddGuidToDictionary(relationalObjectsGuid, TaskKey, (Guid)taskReference);

                    break;
                }
            }
        }

        /// <summary>
        /// Creates the list for a key on first use and appends the Guid only if it is absent, so
        /// filing the same object twice changes nothing. Contains scans the list linearly, so each
        /// insert costs the list's current length.
        /// </summary>
        private void AddGuidToDictionary(Dictionary<string, List<Guid>> relationalObjectsGuid, string key, Guid value)
        {
            if (!relationalObjectsGuid.ContainsKey(key)) { relationalObjectsGuid.Add(key, new List<Guid>()); }
            if (!relationalObjectsGuid[key].Contains(value)) { relationalObjectsGuid[key].Add(value); }
        }
    }
}
