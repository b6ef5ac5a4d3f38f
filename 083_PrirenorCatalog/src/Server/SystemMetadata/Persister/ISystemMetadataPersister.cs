/*
 * Persists system catalog metadata. It saves catalog objects, deletes entries by object type or
 * all except the given types, reads and updates config-file catalogs, and returns workspace ids.
 * BeginTransaction, Commit, Rollback and IsInTransaction let callers group these calls.
 */
using System;
using System.Collections.Generic;

using Prirenor.Catalog.Server.SystemMetadata.Entities.Relacional;

namespace Prirenor.Catalog.Server.SystemMetadata.Persister
{
    public interface ISystemMetadataPersister
    {
         void SaveSystemCatalogs(List<CatalogObject> catalogObjects);

         void DeleteSystemCatalogByObjectType(string[] objectTypes);

         void DeleteAllSystemCatalogExceptTheseTypes(string[] objectTypes);

         List<CatalogConfigFile> GetCatalogConfigFiles();

         void UpdateConfigFileCatalogs(List<CatalogConfigFile> configFileCatalogs);

         Guid GetWorkSpaceGuid();

         Guid? GetWorkSpaceForCatalogConfig();

         void BeginTransaction();

         void Commit();

         void Rollback();

         bool IsInTransaction();
    }
}
