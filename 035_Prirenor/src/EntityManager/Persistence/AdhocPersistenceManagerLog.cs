/*
 * Persists ad hoc case data and the entity instances it references, storing each as JSON through
 * the ad hoc data-access layer. Reads go through GetCaseData, GetEntities and GetEntityInstance.
 * Each deserializes JSON into a GenericBaseEntity (or a GenericFileUploadRecord) marked as loaded
 * and not new. Writes happen in apply: when the history log contains an AdhocAttributeAction, it
 * gathers every referenced instance from the scope's root entity, saves the case JSON and then
 * each instance, and deletes file uploads queued for removal. setGenericScope must run before
 * apply, GetEntityInstance or instance building, since those read the scope's Id, ScopeType,
 * IdCase and root entity.
 */
using System;
using System.Collections;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL.historylog;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.EntityManager.EntityManager;
using PrireNor.EntityManager.EntityManager.Entities;
using Prirenor.Metadata.Process.AdHoc;
using System.Collections.Generic;
using PrireNor.EntityManager.DA;
using Newtonsoft.Json;

namespace PrireNor.EntityManager.Persistence
{
    /// <summary>
    /// Registered as the default implementation with a lifetime-scoped lifetime.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class AdhocPersistenceManagerLog : IAdhocPersistenceManager
    {
        #region Attributes

        private IAdhocPersistenceManagerDA _persistencemanagerDA;
        
        /// <summary>
        /// Receives the same scope in setGenericScope and is exposed as InternalPersistenceManager.
        /// </summary>
        private PersistenceManager _internalPersistenceManager;
        public PersistenceManager InternalPersistenceManager { get { return _internalPersistenceManager; } }
        private IScopeable _scope;

        #endregion

        #region Builders

        public AdhocPersistenceManagerLog()
        {
            _persistencemanagerDA = new AdhocPersistenceManagerDA(null);
            _internalPersistenceManager = new PrireNor.ContextManager.PersistenceManagerLog();
        }

        #endregion

        public void apply(IHistoryLog historyLog)
        {
            // Nothing is written unless at least one logged action is an AdhocAttributeAction.
            if (historyLog.getActions().FindAll(a => a is AdhocAttributeAction).Count > 0)
            {
                // Requires the scope's root entity to be a GenericBaseEntity; otherwise gbe is
                // null and the loop below throws.
                var gbe = _scope.getBaseEntity() as GenericBaseEntity;
                var instances = new Dictionary<Guid, GenericBaseEntity>();
                var instancesToDelete = new Dictionary<Guid, GenericBaseEntity>();
                foreach (var prop in gbe.Data.Values)
                {
                    var reference = prop as BaseEntityReference;
                    // Single references are collected only when their type is ADHOC or FILEUPLOAD.
                    if (reference != null && (reference.Type.Equals(EntityReferenceType.ADHOC) || reference.Type.Equals(EntityReferenceType.FILEUPLOAD)))
                    {
                        // EntityId is the entity-definition GUID passed as entityGuid, with
                        // Guid.Empty when it is absent. The instance key is BusinessKey, which
                        // must parse as a GUID or Guid.Parse throws FormatException.
                        var id = reference.EntityId.HasValue ? reference.EntityId : Guid.Empty;
                        // The indexer overwrites, so a business key referenced twice is loaded
                        // twice but saved once.
                        instances[Guid.Parse(reference.BusinessKey.ToString())] =
                            (GenericBaseEntity)GetEntityInstance(id.Value, Guid.Parse(reference.BusinessKey.ToString()),
                                reference.Type.Equals(EntityReferenceType.FILEUPLOAD));
                    }
                    if (prop is ArrayList)
                    {
                        // Every element is collected whatever its reference type; an element that
                        // is not a BaseEntityReference throws InvalidCastException.
                        foreach (var item in ((ArrayList)prop).Cast<BaseEntityReference>().ToList())
                        {
                            var id = item.EntityId.HasValue ? item.EntityId : Guid.Empty;
                            instances[Guid.Parse(item.BusinessKey.ToString())] = (GenericBaseEntity)GetEntityInstance(id.Value, Guid.Parse(item.BusinessKey.ToString()), item.Type.Equals(EntityReferenceType.FILEUPLOAD));
                        }
                    }
                }
                // Attached FileUploads to remove
                if (gbe.ActionsToDelete != null)
                {
                    // Add throws ArgumentException if two actions share a RecordId, unlike the
                    // overwriting indexer used above.
                    foreach (DeleteAdhocFileUploadAction action in gbe.ActionsToDelete)
                    {
                        instancesToDelete.Add(Guid.Parse(action.RecordId), (GenericBaseEntity)GetEntityInstance(Guid.Empty, Guid.Parse(action.RecordId), true));
                    }
                }

                // Case JSON is saved before any instance is saved or deleted.
                persistCaseData(gbe);
                if (instances.Count > 0 || instancesToDelete.Count > 0)
                {
                    persistInstances(instances, instancesToDelete);
                }
            }
        }

        public void setGenericScope(object scope)
        {
            // The inner PersistenceManagerLog gets the same scope, so both managers work against
            // the one history log.
            _scope = (IScopeable)scope;
            _internalPersistenceManager.setGenericScope(_scope);
        }


        #region IAdhocPersistenceManager Members

        public virtual IBaseEntity find(string className, long id)
        {
            throw new NotImplementedException();
        }
        public bool persist(IBaseEntity entity)
        {
            throw new NotImplementedException();
        }
        public ArrayList getEntities(int idEnt, string filterExpression)
        {
            throw new NotImplementedException();
        }
        public ArrayList getEntities(string entName, string filterExpression)
        {
            throw new NotImplementedException();
        }
        public ArrayList getEntities(string entName, string filterExpression, int maxRows, bool ShowDisabledInstances)
        {
            throw new NotImplementedException();
        }
        public void deleteEntity(IBaseEntity entity)
        {
            throw new NotImplementedException();
        }
        public void applyHistoryLogToFact(IBaseEntity entity, string factName)
        {
            throw new NotImplementedException();
        }
        public IBaseEntity applyHistoryLog(IBaseEntity entity)
        {
            throw new NotImplementedException();
        }
        public ArrayList applyHistoryLog(ArrayList lst)
        {
            throw new NotImplementedException();
        }
        public IBaseEntity addNewInstance(string className, long id)
        {
            throw new NotImplementedException();
        }

        public IBaseEntity GetCaseData(long caseId)
        {
            var data = _persistencemanagerDA.GetCaseData(caseId);
            IBaseEntity entity = null;
            // With no stored data, the result is a fresh entity carrying only the case id. Unlike
            // the JSON path, it never goes through setNew(false).
            if (data == null)
            {
                entity = new GenericBaseEntity();
                entity.setId(caseId);
                return entity;
            }
            entity = buildBaseEntity(data);
            entity.setId(caseId);
            return entity;
        }

        public ArrayList GetEntities(Guid entityGuid, string filterExpression)
        {
            // Disabled instances are skipped, and each one kept is built as a plain,
            // non-file-upload entity.
            var instances = _persistencemanagerDA.GetEntityInstances(entityGuid, false);
            var baseEntities = new ArrayList();
            foreach (var instance in instances)
            {
                if (!instance.Disabled)
                {
                    baseEntities.Add(buildBaseEntity(entityGuid, instance, false));
                }
            }
            return baseEntities;
        }

        public IBaseEntity GetEntityInstance(Guid entityGuid, Guid id, bool isFileUpload = false)
        {
            // Looks the instance up by id alone; entityGuid and isFileUpload only shape the entity
            // that is built or created.
            var instance = _persistencemanagerDA.GetEntityInstance(id);
            // Create a new entity if not exists
            if (instance == null)
            {
                IBaseEntity entity = null;
                if (isFileUpload)
                {
                    // A missing file upload becomes an empty record whose GUID is the requested
                    // id.
                    entity = new GenericFileUploadRecord();
                    entity.SetGuid(id);
                }
                else
                {
                    entity = BAPropertyUtils.createEntityInstance(entityGuid, id, false);
                }
                // New entities get the same binding and log replay as loaded ones in
                // buildBaseEntity.
                entity.setHistoryLog(HistoryLogManager.getCurrentLogHistory(_scope.Id, _scope.ScopeType));
                entity.setPersistenceManager(this);
                entity.applyChanges(entity.getHistoryLog());
                return entity;
            }

            return buildBaseEntity(entityGuid, instance, isFileUpload);
        }

        public IBaseEntity GetPredefinedValue(Guid processId, Guid instanceId, string property)
        {
            return BAPropertyUtils.createPredefinedEntityInstance(processId, instanceId, property);
        }
        #endregion

        /// <summary>
        /// Unlike the instance overload, this one attaches no history log or persistence manager;
        /// AdhocCaseScope.getBaseEntity adds them after GetCaseData returns.
        /// </summary>
        private GenericBaseEntity buildBaseEntity(string data)
        {
            if (data == null)
            {
                return null;
            }

            var serializationSettings = new JsonSerializerSettings()
            {
                Converters = new[] { new DictionaryConverter() }
            };

            var entity = new GenericBaseEntity
            {
                Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(data, serializationSettings)
            };
            entity.setLoaded(true);
            entity.setRetrieved(true);
            entity.setNew(false);
            
            return entity;
        }

        private GenericBaseEntity buildBaseEntity(Guid entityGuid, AdhocEntityInstance instance, bool isFileUpload)
        {
            var serializationSettings = new JsonSerializerSettings()
            {
                Converters = new[] { new DictionaryConverter() }
            };
            // GenericFileUploadRecord is assignable to GenericBaseEntity, so a single variable
            // covers both kinds.
            GenericBaseEntity entity = isFileUpload ? new GenericFileUploadRecord() : new GenericBaseEntity();
            entity.SetGuid(instance.Id);
            entity.SetGuidEnt(entityGuid);
            entity.Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(instance.Data, serializationSettings);


            entity.setLoaded(true);
            entity.setRetrieved(true);
            entity.setNew(false);

            entity.setHistoryLog(HistoryLogManager.getCurrentLogHistory(_scope.Id, _scope.ScopeType));
            entity.setPersistenceManager(this);
            entity.applyChanges(entity.getHistoryLog());
            return entity;
        }

        private void persistCaseData(GenericBaseEntity entity)
        {
            // Serializes with default settings, without the DictionaryConverter used when reading.
            var caseData = JsonConvert.SerializeObject(entity.Data);
            // The entity's isNew flag goes to the DA along with the scope's IdCase.
            _persistencemanagerDA.SaveCaseData(_scope.IdCase, caseData, entity.isNew());
        }

        private void persistInstances(Dictionary<Guid, GenericBaseEntity> instances, Dictionary<Guid, GenericBaseEntity> instancesToDelete)
        {
            // Resolved once per call and shared by the save and delete loops.
            var fileUploadDA = FileUploadDAFactory.getFileUploadDAForLiveProcess();

            foreach (var guid in instances.Keys)
            {
                var instance = new AdhocEntityInstance
                {
                    Id = guid,
                    Data = JsonConvert.SerializeObject(instances[guid].Data)
                };
                // Each instance is saved under its own entity-definition GUID with its isNew flag.
                _persistencemanagerDA.SaveEntityInstance(instances[guid].getGuidEnt(), instance, instances[guid].isNew());
                // File content is persisted only for file-upload records, and only when the DA is
                // FileUploadDASQL.
                if (instances[guid] is GenericFileUploadRecord && fileUploadDA is PrireNor.EntityManager.Entities.DA.FileUploadDASQL)
                {
                    // Data["data"] may hold a Guid or a value whose ToString() parses as one;
                    // anything else throws FormatException.
                    var fileEntityId = instances[guid].Data["data"] is Guid ? (Guid)instances[guid].Data["data"] : Guid.Parse(instances[guid].Data["data"].ToString());
                    fileUploadDA.PersistContentFile(fileEntityId, null, false);
                }
            }
            // Remove instances
            if (instancesToDelete.Count > 0)
            {
                foreach (var guid in instancesToDelete.Keys)
                {
                    // The instance row is deleted first. For file-upload records the file is then
                    // deleted regardless of the DA type, unlike the save path.
                    _persistencemanagerDA.DeleteEntityInstance(guid);
                    if (instancesToDelete[guid] is GenericFileUploadRecord)
                    {
                        var fileEntityId = instancesToDelete[guid].Data["data"] is Guid ? (Guid)instancesToDelete[guid].Data["data"] : Guid.Parse(instancesToDelete[guid].Data["data"].ToString());
                        fileUploadDA.DeleteFile(fileEntityId);
                    }
                }
            }

        }
    }
}
