/*
 * Computes the key under which a relational object is stored in the shared dictionary, using the
 * same rules as the lookup. Message flows use the GUID in sourceRef, activity extensions,
 * validation scripts and tasks use their parent's GUID, and all other types use their own Id. One
 * overload reads a MetadataObjectAdapter with a pre-parsed IJsonObject, the other parses a
 * CatalogObject's Content directly.
 */
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;
using Newtonsoft.Json.Linq;
using System;

namespace Prirenor.Metadata.Adapter.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class RelationalObjectGuidFinder : IRelationalObjectGuidFinder
    {
        private readonly IReferenceMapper _referenceMapper;

        public RelationalObjectGuidFinder(IReferenceMapper referenceMapper)
        {
            _referenceMapper = referenceMapper;
        }

        /// <summary>
        /// Get RelationalObject Guid
        /// </summary>
        /// <param name="catalogObject">MetaData Catalog Object</param>
        /// <param name="jsonObject">json Object</param>
        /// <returns>Guid option Father IRelational In case of ActivityExtension, Validation Script and Guid Object other case parameter</returns>
        public Guid GetRelationalObjectGuid(MetaDataCatalogObject catalogObject, IJsonObject jsonObject)
        {
            Guid guid;

            // Message flows must carry a source reference; a missing one is reported as a
            // NullReferenceException instead of producing a default GUID.
            if (((MetadataObjectAdapter)catalogObject).Type == Objects.MessageFlow)
            {
                var referenceGuid = _referenceMapper.GetReferenceGuid(jsonObject, "sourceRef");
                if (referenceGuid.HasValue)
                {
                    guid = referenceGuid.Value;
                }
                else
                {
                    throw new System.NullReferenceException("Source reference Guid cannot be a null value");
                }
            }
            else if (((MetadataObjectAdapter)catalogObject).Type == Objects.ACTIVITYEXTENSION ||
                ((MetadataObjectAdapter)catalogObject).Type == Objects.VALIDATION_SCRIPT ||
                ((MetadataObjectAdapter)catalogObject).Type == Objects.Task)
            {
                // Keying children by ParentId makes them share the parent's entry; for example, a
                // task whose ParentId is P is stored under P.
                guid = ((MetadataObjectAdapter)catalogObject).ParentId.Value;
            }
            else
            {
                guid = ((MetadataObjectAdapter)catalogObject).Id.Value;
            }

            return guid;
        }

        /// <summary>
        /// Get RelationalObject Guid
        /// </summary>
        /// <param name="catalogObject">Catalog Object</param>
        /// <returns>Guid option Father IRelational In case of ActivityExtension, Validation Script and Guid Object other case parameter</returns>
        public Guid GetRelationalObjectGuid(CatalogObject catalogObject)
        {
            Guid guid;

            if (catalogObject.Type == Objects.MessageFlow)
            {
                // This path has no guards: null content, a missing sourceRef or baref, or a value
                // that is not a GUID makes Parse, the indexer or new Guid throw.
                var guidString = JObject.Parse(catalogObject.Content)["sourceRef"]["baref"]["ref"]?.ToString();
                guid = new Guid(guidString);
            }
            else if (catalogObject.Type == Objects.ACTIVITYEXTENSION ||
                catalogObject.Type == Objects.VALIDATION_SCRIPT ||
                catalogObject.Type == Objects.Task)
            {
                // ParentId.Value throws if no parent is set; in ProcessAdapter the finder has
                // already checked this for the same object.
                guid = catalogObject.ParentId.Value;
            }
            else
            {
                guid = catalogObject.Id;
            }

            return guid;
        }
    }
}
