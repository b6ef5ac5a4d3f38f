/*
 * Looks up an existing relational object for a catalog object in the relationalObjects dictionary,
 * without creating anything. The lookup key depends on type: activity extensions, validation
 * scripts and tasks are found under their parent's GUID, message flows under the GUID in their
 * sourceRef, and every other type under its own Id. One overload works on a MetadataObjectAdapter
 * with a pre-parsed IJsonObject, the other on a CatalogObject with JSON parsed from Content. A
 * missing key yields null, so the caller can create the object instead.
 */
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class RelationalObjectFinder : IRelationalObjectFinder
    {
        private readonly IReferenceMapper _referenceMapper;

        public RelationalObjectFinder(IReferenceMapper referenceMapper)
        {
            _referenceMapper = referenceMapper;
        }
        /// <summary>
        /// Find IRelationalObject
        /// </summary>
        /// <param name="metadataObjectAdapter">metadataObject Adapter</param>
        /// <param name="relationalObjects">List IRelational Objects</param>
        /// <param name="jsonObject">JsonObject</param>
        /// <returns>IRelational Objects</returns>
        public IRelationalObject FindRelationalObject(
            MetadataObjectAdapter metadataObjectAdapter,
            Dictionary<Guid, IRelationalObject> relationalObjects,
            IJsonObject jsonObject)
        {
            // Both checks run for every type, even types that use neither value, and report the
            // missing value as a NullReferenceException with a message.
            if (!metadataObjectAdapter.ParentId.HasValue)
            {
                throw new System.NullReferenceException("The ParentId can not be null");
            }

            if (!metadataObjectAdapter.Id.HasValue)
            {
                throw new System.NullReferenceException("The Id can not be null");
            }

            IRelationalObject relationalObject;

            // Children share their parent's relational object, so several catalog objects can
            // resolve to one instance.
            if (metadataObjectAdapter.Type == Prirenor.Catalog.Objects.ACTIVITYEXTENSION ||
                metadataObjectAdapter.Type == Prirenor.Catalog.Objects.VALIDATION_SCRIPT ||
                metadataObjectAdapter.Type == Prirenor.Catalog.Objects.Task)
            {
                relationalObject = GetRelationalObject(metadataObjectAdapter.ParentId.Value, relationalObjects);
            }
            else if (metadataObjectAdapter.Type == Prirenor.Catalog.Objects.MessageFlow)
            {
                // Message flows are found under the object they start from, matching how
                // MakerRelationalObject keys them by sourceRef.
                relationalObject = GetMessageFlowRelationObject(relationalObjects, jsonObject);
            }
            else
            {
                relationalObject = GetRelationalObject(metadataObjectAdapter.Id.Value, relationalObjects);
            }

            return relationalObject;
        }

        /// <summary>
        /// Find IRelationalObject
        /// </summary>
        /// <param name="catalogObject">catalog Object</param>
        /// <param name="relationalObjects">List IRelational Objects</param>
        /// <returns>IRelational Objects</returns>
        public IRelationalObject FindRelationalObject(
            CatalogObject catalogObject,
            Dictionary<Guid, IRelationalObject> relationalObjects)
        {
            // This overload has no Id check, because CatalogObject.Id is used as a plain value.
            if (!catalogObject.ParentId.HasValue)
            {
                throw new System.NullReferenceException("The ParentId can not be null");
            }

            IRelationalObject relationalObject;

            if (catalogObject.Type == Prirenor.Catalog.Objects.ACTIVITYEXTENSION ||
                catalogObject.Type == Prirenor.Catalog.Objects.VALIDATION_SCRIPT ||
                catalogObject.Type == Prirenor.Catalog.Objects.Task)
            {
                relationalObject = GetRelationalObject(catalogObject.ParentId.Value, relationalObjects);
            }
            else if (catalogObject.Type == Prirenor.Catalog.Objects.MessageFlow)
            {
                relationalObject = GetMessageFlowRelationObject(relationalObjects, catalogObject.Content);
            }
            else
            {
                relationalObject = GetRelationalObject(catalogObject.Id, relationalObjects);
            }

            return relationalObject;
        }

        private IRelationalObject GetMessageFlowRelationObject(Dictionary<Guid, IRelationalObject> relationalObjects, IJsonObject jsonObject)
        {
            // Value throws when sourceRef holds no reference, unlike the string overload, which
            // returns null.
            var sourceRefGuid = _referenceMapper.GetReferenceGuid(jsonObject, "sourceRef").Value;
            return GetRelationalObject(sourceRefGuid, relationalObjects);
        }

        private IRelationalObject GetMessageFlowRelationObject(Dictionary<Guid, IRelationalObject> relationalObjects, string content)
        {
            // Empty content or a missing sourceRef.baref.ref path gives null, so the caller falls
            // back to creating the object.
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            var jObject = JObject.Parse(content);

            var referenceGuid = jObject["sourceRef"]?["baref"]?["ref"]?.ToString();

            if (!string.IsNullOrEmpty(referenceGuid))
            {
                return GetRelationalObject(new Guid(referenceGuid), relationalObjects);
            }

            return null;
        }

        /// <summary>
        /// Plain dictionary lookup that returns null for an absent key.
        /// </summary>
        private IRelationalObject GetRelationalObject(Guid guid, Dictionary<Guid, IRelationalObject> relationalObjects)
        {
            IRelationalObject relationalObject = null;
            if (relationalObjects.ContainsKey(guid))
            {
                relationalObject = relationalObjects[guid];
            }

            return relationalObject;
        }
    }
}
