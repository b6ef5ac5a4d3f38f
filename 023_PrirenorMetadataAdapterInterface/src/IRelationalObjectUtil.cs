/*
 * Declares the helper passed to IRelationalObject.MapFromCatalog. It offers Guid-to-id lookups per
 * TableType next to the IRelationGuidId returned by GetRelations. It also holds settable
 * dictionaries for the catalog, business keys, entity keys and entity extensions, along with the
 * relational set and the provider type. Queues of multi-instance properties, groups and points to
 * delete sit beside string and data-type conversion helpers.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.DA.Defs;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    public interface IRelationalObjectUtil
    {
        /// <summary>
        /// The two GetRelationGuidId methods take the same Guid and TableType inputs as the
        /// IRelationGuidId methods, and the IfExists form returns a nullable id.
        /// </summary>
        IRelationGuidId GetRelations();
        int GetRelationGuidId(Guid guid, TableType tableType);
        int? GetRelationGuidIdIfExists(Guid guid, TableType tableType);
        string GetModelerVersion();
        int GetFunctionalAreaId(Guid guidFunctionalAreaPosition);
        void AddMultiInstancePropertyToDelete(Guid guidMultiInstanceProperty);
        void AddMultiInstanceGroupsToDelete(IEnumerable<Guid> multiInstanceGroups);
        void AddPointsToDelete(IEnumerable<Guid> pointsToDelete);
        Dictionary<Guid, CatalogObject> GetCatalogDictionary();
        void SetCatalogDictionary(Dictionary<Guid, CatalogObject> catalog);
        void SetProviderType(EProviderType providerType);
        EProviderType GetProviderType();
        void SetBusinessKeysDictionary(Dictionary<int, Dictionary<int, Guid>> businessKeysDictionary);
        Dictionary<int, Dictionary<int, Guid>> GetBusinessKeysDictionary();
        void SetEntityKeysDictionary(Dictionary<int, Dictionary<int, Guid>> entityKeysDictionary);
        Dictionary<int, Dictionary<int, Guid>> GetEntityKeysDictionary();
        void SetEntityExDictionary(Dictionary<int, Guid> entityExDictionary);
        Dictionary<int, Guid> GetEntityExDictionary();
        string GetShortCatalogName(string name);
        int StringToInt(string value);
        string FormatDescription(string description);
        IDictionary<Guid, IRelationalObject> GetRelationalSet();
        void SetRelationalSet(IDictionary<Guid, IRelationalObject> relationalSetAdapter);
        Guid GetRuleGuid(string name);
        string GetDataTypeFromEnumAttribType(int attribTypeInt);
        
        /// <summary>
        /// Area-position entries map a position Guid to an area Guid and are added one pair at a
        /// time.
        /// </summary>
        Dictionary<Guid, Guid> GetAreaPositionToAreaDictionary();
        void AddToAreaPositionToAreaDictionary(Guid areaPosition, Guid area);
        void CleanToAreaPositionDictionary();
        string RemoveGuidFromName(string name);
    }
}
