using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog.Server.SystemMetadata.Converter;
using Prirenor.Catalog.Server.SystemMetadata.Entities;
using Prirenor.Catalog.Server.SystemMetadata.Entities.Relacional;
using Prirenor.Catalog.Server.SystemMetadata.LoaderResources;
using Prirenor.Catalog.Server.SystemMetadata.Persister;
using Prirenor.Injection.Attributes;

namespace Prirenor.Catalog.Server.SystemMetadata
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SystemMetadataLoader : ISystemMetadataLoader
    {
        #region Constructors

        public SystemMetadataLoader(ISystemMetadaResourcesLoader systemMetadaResourcesLoader,
            IFilesToCatalogObjectsConverter filesToCatalogObjectsConverter, ISystemMetadataPersister systemMetadataPersister)
        {
            _systemMetadaResourcesLoader = systemMetadaResourcesLoader;
            _filestoCatalogObjectsConverter = filesToCatalogObjectsConverter;
            _systemMetadataPersister = systemMetadataPersister;
        }

        #endregion

        #region Fields

        private readonly ISystemMetadaResourcesLoader _systemMetadaResourcesLoader;
        private readonly IFilesToCatalogObjectsConverter _filestoCatalogObjectsConverter;
        private readonly ISystemMetadataPersister _systemMetadataPersister;
        private List<SystemMetadataResource> _systemMetadaResources;
        private List<CatalogConfigFile> _catalogConfigFilesCurrent;

        #endregion

        public void Execute()
        {
            // When a caller already holds a transaction, this method joins it and leaves commit
            // and rollback to that caller. It only ends a transaction it began itself.
            var inTransaction = _systemMetadataPersister.IsInTransaction();

            if(!inTransaction)
                _systemMetadataPersister.BeginTransaction();

            try
            {
                // The order matters. Changed types are deleted before Save writes them again, so
                // old and new rows never exist together. The stored hashes are written last, so a
                // failure rolls back with the old hashes still in place, and the next run retries
                // the same files.
                Inicialize();
                RemoveFilesSystemMetadaToBeUpdated();
                RemoveFilesSystemMetadataOld();
                Save();
                UpdateConfigFileCatalogs();
                if(!inTransaction)
                    _systemMetadataPersister.Commit();
            }
            catch (Exception)
            {
                if(!inTransaction)
                    _systemMetadataPersister.Rollback();
                // The exception is rethrown even after a rollback, so a failed sync is never
                // silent.
                throw;
            }
        }

        /// <summary>
        /// Nothing in this class sets this flag.
        /// </summary>
        public bool Executed { get; set; }

        private void Inicialize()
        {
            // Both lists must be loaded before any comparison, since every query below reads these
            // two fields.
            SetCatalogConfigFilesCurrent();
            SetSystemMetadaResources();
            GetConfigFilesCatalog();
        }

        private void SetSystemMetadaResources()
        {
            _systemMetadaResources = _systemMetadaResourcesLoader.LoadResources();
        }

        private void SetCatalogConfigFilesCurrent()
        {
            _catalogConfigFilesCurrent = _systemMetadataPersister.GetCatalogConfigFiles();
        }

        /// <summary>
        /// Devuelve los recursos entregados por RecursosCatalogo que han sido actualizados o adicionados
        /// </summary>
        /// <returns>Una lista con los recursos actualizados o nuevos.</returns>
        private List<SystemMetadataResource> GetResourcesUpdatedAndNew()
        {
            // Changed resources are those whose name matches a stored file but whose hash differs.
            // Union also drops duplicate entries between the changed and new lists.
            return
                _catalogConfigFilesCurrent.Join(_systemMetadaResources, configFile => configFile.fileObject,
                    resource => resource.nameResource, (configFile, resource) => new { configFile, resource })
                    .Where(i => !EqualsHash(i.resource.Hash, i.configFile.fileHash)).Select(i => i.resource)
                    .Union(GetNewResources()).ToList();
        }

        /// <summary>
        /// Method that compares if two hashes are equals
        /// </summary>
        /// <param name="hashFile">The hash of a system metadata's file </param>
        /// <param name="configFileHash">The hash of a config file</param>
        /// <returns>True if them are equals, otherwise false.</returns>
        private bool EqualsHash(string hashFile, string configFileHash)
        {
            // This is an ordinal, case-sensitive comparison. A null resource hash throws a
            // NullReferenceException here.
            return hashFile.Equals(configFileHash);
        }

        /// <summary>
        /// Metodo para la eliminacion de los archivos que estan en el repositorio y no están presentes en RecursosCatalogo
        /// </summary>
        private void RemoveFilesSystemMetadataOld()
        {
            // This deletes every system catalog whose type is not among the stored files that
            // still have a resource. When none of them match, the deletion is skipped entirely
            // rather than wiping everything.
            var configFilesCatalogNotOld = GetConfigFilesCatalogNotOld();

            if (configFilesCatalogNotOld.Any())
                _systemMetadataPersister.DeleteAllSystemCatalogExceptTheseTypes(GetValuesTypeObjects(configFilesCatalogNotOld));
        }

        private List<CatalogConfigFile> GetConfigFilesCatalog()
        {
            return _systemMetadaResources.Select(resource => new CatalogConfigFile
                {
                    fileObject = resource.nameResource,
                    fileHash = resource.Hash
                }).ToList();
        }

        /// <summary>
        /// Metodo para eliminar los archivos que estan repetidos
        /// </summary>
        private void RemoveFilesSystemMetadaToBeUpdated()
        {
            var configFileCatalogsToBeUpdated = GetCatalogConfigFilesToBeUpdated();

            if (configFileCatalogsToBeUpdated.Any())
                _systemMetadataPersister.DeleteSystemCatalogByObjectType(GetValuesTypeObjects(configFileCatalogsToBeUpdated));
        }

        /// <summary>
        /// The result holds one entry per stored file, so duplicate file names give duplicate type
        /// values.
        /// </summary>
        private string[] GetValuesTypeObjects(List<CatalogConfigFile> configFileCatalogsToBeUpdated)
        {
            return configFileCatalogsToBeUpdated.Select(catalog => GetValueObjectType(catalog.fileObject)).ToArray();
        }

        private string GetValueObjectType(string objectTypeName)
        {
            // The name must be a member of Objects, matched case-sensitively, or Enum.Parse throws
            // an ArgumentException. The result is the member's numeric value as text, for example
            // a member valued 3 gives "3".
            return  Convert.ToInt32(Enum.Parse(typeof(Objects),objectTypeName)).ToString();
        }

        /// <summary>
        /// Devuelve los archivos del repositorio que siguen presentes en RecursosCatalogo
        /// </summary>
        /// <returns></returns>
        private List<CatalogConfigFile> GetConfigFilesCatalogNotOld()
        {
            // This is a left join filtered to non-null matches, which is in effect an inner join.
            // A stored file whose name matches two resources appears twice.
            return
                _catalogConfigFilesCurrent.GroupJoin(_systemMetadaResources, configFile => configFile.fileObject,
                    resource => resource.nameResource, (configFile, gj) => new { configFile, gj })
                    .SelectMany(i => i.gj.DefaultIfEmpty(), (groupData, oldResources) => new { groupData, oldResources })
                    .Where(i => i.oldResources != null)
                    .Select(i => i.groupData.configFile).ToList();
        }

        /// <summary>
        /// Returns a list that contains the SystemMetadataResources that is new.  
        /// </summary>
        /// <returns></returns>
        private List<SystemMetadataResource> GetNewResources()
        {
            // New resources are those with no stored file of the same name.
            return
                _systemMetadaResources.GroupJoin(_catalogConfigFilesCurrent,
                    systemMetadataResource => systemMetadataResource.nameResource,
                    configFileCatalogCurrent => configFileCatalogCurrent.fileObject,
                    (systemMetadataResource, gj) => new { systemMetadataResource, gj })
                    .SelectMany(i => i.gj.DefaultIfEmpty(), (resourceData, groupData) => new { resourceData, groupData })
                    .Where(i => i.groupData == null)
                    .Select(i => i.resourceData.systemMetadataResource).ToList();

        }


        /// <summary>
        /// Devuelve los archivos a actualziar y los repetidos
        /// </summary>
        /// <returns></returns>
        private List<CatalogConfigFile> GetCatalogConfigFilesToBeUpdated()
        {
            // Only stored files with a matching resource and a different hash are returned. Files
            // that are unchanged or no longer shipped are handled elsewhere.
            return
                _catalogConfigFilesCurrent.GroupJoin(_systemMetadaResources, configFile => configFile.fileObject,
                    resource => resource.nameResource, (configFile, gj) => new { configFile, gj })
                    .SelectMany(i => i.gj, (groupData, agrup) => new { groupData, agrup })
                    .Where(i => !EqualsHash(i.agrup.Hash, i.groupData.configFile.fileHash))
                    .Select(i => i.groupData.configFile).ToList();
        }

        /// <summary>
        ///     Converts the system metada entities in catalog objects.
        /// </summary>
        /// <returns>
        ///     A list with the result of conversion. 
        /// </returns>
        private List<CatalogObject> ConvertSystemMetadaEntitiesOnCatalogObjects()
        {
            // Only new or changed resources are converted. Unchanged ones keep their stored
            // catalog objects.
            var systemMetadaWithPrioritized = GetResourcesUpdatedAndNew();

            var result = new List<CatalogObject>();

            // The workspace GUID is read once and shared by every conversion.
            var workspaceGuid = _systemMetadataPersister.GetWorkSpaceGuid();

            foreach (var systemMetadaResource in systemMetadaWithPrioritized)
            {
                var catalogObjects = _filestoCatalogObjectsConverter.Convert(systemMetadaResource, workspaceGuid);

                if (ValidateSystemMetadata(catalogObjects))
                {
                    result.AddRange(catalogObjects);
                }
                else
                {
                    // A resource that yields several object types, or none at all, aborts the
                    // whole sync through the catch in Execute.
                    throw new ApplicationException(string.Format(Properties.Resources.StringMessageExceptionSystemMetadatacontentMultipleDataTypes, systemMetadaResource.nameResource));
                }
            }

            return result;
        }


        /// <summary>
        /// Metodo que valida la consistencia de configFiles que se va a cargar. 
        /// </summary>
        /// <param name="catalogObjects">List of catalog objects</param>
        /// <returns>
        ///  <c>True</c> if data are valids, otherwise <c>False</c>
        /// </returns>
        private bool ValidateSystemMetadata(List<CatalogObject> catalogObjects)
        {
            // Each resource must map to exactly one catalog object type. An empty list has zero
            // groups and fails the check.
            var countTypesObjects = catalogObjects.GroupBy(info => info.Type)
                .Select(data => new { data.Key, size = data.Count() });

            return countTypesObjects.Count().Equals(1);
        }

        /// <summary>
        /// Metodo para registrar los CatalogObjects en el repositorio
        /// </summary>
        private void Save()
        {
            var catalogObjects = ConvertSystemMetadaEntitiesOnCatalogObjects();
            // When nothing is new or changed, the persister is not called.
            if (catalogObjects.Any())
            {
                _systemMetadataPersister.SaveSystemCatalogs(catalogObjects);    
            }
        }
        
        
        /// <summary>
        /// Metodo para actualizar la tabla CatalogConfigFile con la informacion de los archivos en RecursosCatalgo
        /// </summary>
        private void UpdateConfigFileCatalogs()
        {
            // The stored file list is replaced with every shipped resource and its current hash,
            // including unchanged ones.
            var configFileCatalogsUpdated = GetConfigFilesCatalog();

            _systemMetadataPersister.UpdateConfigFileCatalogs(configFileCatalogsUpdated);
        }
    }

}
