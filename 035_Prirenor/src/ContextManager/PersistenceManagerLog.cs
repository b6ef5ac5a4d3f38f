/*
 * Serves entity reads and commits for one scope on top of an inner PersistenceManagerEM. Reads are
 * passed through the scope's current history log and, when the EnableScopeEntityCache setting is
 * "1", kept in the global cache under a region per scope. A commit (apply) replays the log's
 * actions in order into a per-commit EntitiesMap, which holds CEntity objects and upload records
 * keyed "NAME@id", while a DependencyManager records the entities each action brought in. It then
 * adds, updates and deletes the mapped entities, persists the upload records, retries failed adds
 * until a pass makes no progress, and clears the caches. setGenericScope must be called before any
 * other member, because nearly all of them read scope.Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Authentication.Service;
using Prirenor.BusinessEntities.Entities;
using PrireNor.Commons.Logger.EventLogCore;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection;
using Prirenor.Interfaces.Entities;
using Prirenor.Settings;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.UtilCommon;
using PrireNor.Cache;
using PrireNor.ContentManager;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using PrireNor.PAL.XPath;
using PrireNor.PALII.PrireNor.PAL.historylog;
using PrireNor.Util;
using Newtonsoft.Json;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.ContextManager
{
    using PrireNor.ContextManager.dependecies;
    using PrireNor.EntityManager;
    using PrireNor.EntityManager.Entities;
    using PrireNor.EntityManager.EntityFacade;
    using PrireNor.EntityManager.Persistence;

    /// <summary>
    /// Hace uso de persistencia en EM.
    /// </summary>
    internal class PersistenceManagerLog : PersistenceManager
	{
        /// <summary>
        /// Together with scope.Id this prefix names the cache region for one scope: scope 42 gives
        /// region "SCOPE_ENTITY 42". The entity key inside that region is className + "@" + id.
        /// </summary>
        private const string SCOPE_ENTITY_CACHE_KEY_PREFIX = "SCOPE_ENTITY ";
        /// <summary>
        /// Separates entity name from id both in cache item keys and in EntitiesMap keys.
        /// internal_apply splits map keys on the literal '@' when it rebuilds business-key lookups,
        /// so this value and that literal must stay equal.
        /// </summary>
        private const string DIVIDE_KEY = "@";
        /// <summary>
        /// Null until setGenericScope runs. Every read, cache key and commit step dereferences it,
        /// so calling those members first raises a NullReferenceException.
        /// </summary>
        private PrireNor.PAL.IScopeable scope;
		/// <summary>
		/// Does the actual loading and saving. This class only adds history-log application,
		/// per-scope caching and the commit logic around it.
		/// </summary>
		private PersistenceManager internalPersistenceManager;
        /// <summary>
        /// Maps the EntitiesMap key of a newly created virtualized entity to the key of the entity
        /// whose action referenced it. FillParentKeyForVirtualizedEntity fills it while the map is
        /// built, and OrderEntitiesMap reads it to order retries. internal_apply clears it after
        /// the add loop, both on success and when it throws because no entity could be added.
        /// </summary>
        private Dictionary<string, string> virtualizedEntitiesParentsDictionary = new Dictionary<string, string>();

        public PersistenceManagerLog()
		{
			// Each instance owns its own inner manager, so scope state given to one wrapper is
			// never seen by another.
			internalPersistenceManager = new PersistenceManagerEM();
		}

		public void setGenericScope(object scope)
		{
			// A null argument is stored as null. A non-null object that does not implement
			// IScopeable raises InvalidCastException here rather than later.
			this.scope = (IScopeable)scope;
		}

        public PrireNor.PAL.IBaseEntity find(string className, long id)
        {
            // Scope 42 with class "Customer" and id 7 gives region "SCOPE_ENTITY 42" and item
            // "Customer@7". The class name keeps its case here, unlike EntitiesMap keys, which are
            // uppercased.
            string cacheKeyScope = SCOPE_ENTITY_CACHE_KEY_PREFIX + scope.Id;
            string entityKey = className + DIVIDE_KEY + id;
            PrireNor.PAL.IBaseEntity result = (BaseEntity)CCacheManager.GlobalCache.GetData(cacheKeyScope, entityKey);

            // The wrapper's scope is handed to the inner manager on every call, so the inner load
            // runs under the same scope even if setGenericScope was called again in between.
            internalPersistenceManager.setGenericScope(scope);
            result = internalPersistenceManager.find(className, id);
            // The entity is stamped with its class, id and the scope's current history log before
            // the log is applied, so later log operations on this object can reach that log.
            result.SetSystemAttributes(className, id, result, HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType));
            result = applyHistoryLog(result);

            // Only the exact string "1" enables caching. A missing setting or any other value,
            // such as "true", leaves the cache untouched.
            string useScopeCache = Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"];
            if (useScopeCache == "1")
            {
                // ScopeEntityCacheTime is a number of minutes and defaults to 30 when absent. For
                // example, "5" becomes TimeSpan(0, 5, 0), which is five minutes. A non-numeric
                // value makes Convert.ToInt32 throw FormatException.
                int cacheTime = Prirenor.Settings.CSettingsFactory.Settings["ScopeEntityCacheTime"] == null
                    ? 30
                    : Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["ScopeEntityCacheTime"]);

                CCacheManager.GlobalCache.Add(cacheKeyScope, entityKey, result, new TimeSpan(0, cacheTime, 0), CacheItemPriority.Normal);
            }

            return result;
        }
			
		/// <summary>
		/// Unlike find, a cache hit is returned as it is, without calling the inner manager or
		/// stamping system attributes again. No history log is applied on either path. A cached
		/// object that is not a BaseEntity makes the cast throw.
		/// </summary>
		public PrireNor.PAL.IBaseEntity addNewInstance(string className, long id)
		{
			string cacheKeyScope = SCOPE_ENTITY_CACHE_KEY_PREFIX + scope.Id;
			string entityKey = className + DIVIDE_KEY + id;
            PrireNor.PAL.IBaseEntity result = (BaseEntity)CCacheManager.GlobalCache.GetData(cacheKeyScope, entityKey);
			
			// On a miss the inner manager creates the instance, and the new object is stamped with
			// the current log so later changes to it are recorded against this scope.
			if (result == null)
			{
				result = internalPersistenceManager.addNewInstance(className, id);
                PrireNor.PAL.historylog.IHistoryLog historyLog = HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType);
                result.SetSystemAttributes(className, id, result, historyLog);
			}

			// The result is written back to the cache on a hit as well as on a miss, so later find
			// and addNewInstance calls for the same class and id see this object while the entry
			// lives.
			string useScopeCache = Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"];
			if (useScopeCache == "1")
			{
				int cacheTime = Prirenor.Settings.CSettingsFactory.Settings["ScopeEntityCacheTime"] == null
					? 30
					: Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["ScopeEntityCacheTime"]);

				CCacheManager.GlobalCache.Add(cacheKeyScope, entityKey, result, new TimeSpan(0, cacheTime, 0), CacheItemPriority.Normal);
			}

			return result;
		}

		public bool persist(PrireNor.PAL.IBaseEntity bEntity)
		{
			// The cache entry is removed after persisting so the next read reloads the stored
			// state instead of the pre-persist object. This method returns true whatever the inner
			// persist returns.
			internalPersistenceManager.persist(bEntity);

			string useScopeCache = Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"];
			if (useScopeCache == "1")
			{
				// The key is built from getClassName() and getId(). It only matches an entry
				// written by find or addNewInstance when the className passed there was spelled
				// the same way, since the key keeps case and namespace.
				CCacheManager.GlobalCache.Remove(SCOPE_ENTITY_CACHE_KEY_PREFIX + scope.Id, bEntity.getClassName() + DIVIDE_KEY + bEntity.getId());
			}

			return true;
		}

		public ArrayList getEntities(int idEnt, string filterExpression)
		{
            // Each row from the inner manager is replaced by its history-log-applied form, both in
            // the inner list and in the returned list. Every row must be a BaseEntity, or the cast
            // throws InvalidCastException.
            ArrayList results = internalPersistenceManager.getEntities(idEnt, filterExpression);
            ArrayList newResults = new ArrayList();
            for (int i = 0; i < results.Count; i++)
            {
                BaseEntity tempEntity = (BaseEntity)results[i];
                results[i] = applyHistoryLog(tempEntity);
                newResults.Add(results[i]);
            }
            return newResults;
        }

        public ArrayList getEntities(string entName, string filterExpression)
        {
            // Same per-row log application as the other overloads, but rows are cast to the
            // IBaseEntity interface. The returned list preserves the inner order.
            ArrayList results = internalPersistenceManager.getEntities(entName, filterExpression);
            ArrayList newResults = new ArrayList();

            for (int i = 0; i < results.Count; i++)
            {
                PrireNor.PAL.IBaseEntity baseEntity = (PrireNor.PAL.IBaseEntity)results[i];
                results[i] = applyHistoryLog(baseEntity);
                newResults.Add(results[i]);
            }
            return newResults;
        }

        public ArrayList getEntities(string entName, string filterExpression, int maxRows, bool ShowDisabledInstances)
        {
            // maxRows and ShowDisabledInstances are passed through unchanged, so any row limit is
            // applied before the log is applied, not after.
            ArrayList results = internalPersistenceManager.getEntities(entName, filterExpression, maxRows, ShowDisabledInstances);
            ArrayList newResults = new ArrayList();

            for (int i = 0; i < results.Count; i++)
            {
                PrireNor.PAL.IBaseEntity baseEntity = (PrireNor.PAL.IBaseEntity)results[i];
                results[i] = applyHistoryLog(baseEntity);
                newResults.Add(results[i]);
            }

            return newResults;
        }

		public void deleteEntity(PrireNor.PAL.IBaseEntity entity)
		{
			throw new NotSupportedException("Not implemented yet");
		}

        public void applyHistoryLogToFact(PrireNor.PAL.IBaseEntity entity, string factName)
        {
            // Changes for the given fact are applied to the entity object in place. The returned
            // value is not used; the same entity is what gets cached below.
            applyChangesByScopeForFact(entity, scope, factName);

            string useScopeCache = Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"];
            if (useScopeCache == "1")
            {
                int cacheTime = Prirenor.Settings.CSettingsFactory.Settings["ScopeEntityCacheTime"] == null
                    ? 30
                    : Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["ScopeEntityCacheTime"]);

                // The entity is cached under its own getClassName() and getId(). A later find with
                // the same class name and id therefore sees the fact-level changes while the entry
                // lives.
                CCacheManager.GlobalCache.Add(SCOPE_ENTITY_CACHE_KEY_PREFIX + scope.Id,
                    entity.getClassName() + DIVIDE_KEY + entity.getId(),
                    entity, new TimeSpan(0, cacheTime, 0), CacheItemPriority.Normal);
            }
        }

		public ArrayList applyHistoryLog(ArrayList lst)
		{
			// A null list is returned as null rather than as an empty list.
			if (lst == null)
			{
				return lst;
			}

			// The result keeps the input's order and length. Items that are not IBaseEntity,
			// including nulls, are copied through unchanged. For example, [entityA, "x", null]
			// becomes [applied(entityA), "x", null].
			ArrayList result = new ArrayList(lst.Count);
			foreach (object obj in lst)
			{
				object ret = obj;
				PrireNor.PAL.IBaseEntity ent = ret as PrireNor.PAL.IBaseEntity;
				if (ent != null)
				{
					ret = applyHistoryLog(ent);
				}

				result.Add(ret);
			}

			return result;
		}

        public PrireNor.PAL.IBaseEntity applyHistoryLog(PrireNor.PAL.IBaseEntity ent)
        {
            // Looks up the log for this scope's id and type, then lets it rewrite the entity. This
            // manager is passed along as the persistence argument of the log's applyHistoryLog.
            return HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType).applyHistoryLog(scope, ent, this);
        }

        private PrireNor.PAL.IBaseEntity ApplyChangesByScope(PrireNor.PAL.IBaseEntity ent, PrireNor.PAL.IScopeable scope)
        {
            // The log is looked up with the field's scope id but the parameter's scope type. The
            // entity is stamped with that log before applyChangesByScope runs, and the rewritten
            // entity is returned.
            PrireNor.PAL.historylog.IHistoryLog historyLog = PrireNor.PAL.historylog.HistoryLogManager.getCurrentLogHistory(this.scope.Id, scope.ScopeType);
            ent.SetSystemAttributes(ent.getClassName(), ent.getId(), ent, historyLog);
            return historyLog.applyChangesByScope(ent, scope);
        }

        private PrireNor.PAL.IBaseEntity applyChangesByScopeForFact(PrireNor.PAL.IBaseEntity ent, PrireNor.PAL.IScopeable scope, string factName)
        {
            // Same sequence as ApplyChangesByScope, but only changes for factName are applied.
            // applyHistoryLogToFact is the caller, passing the current scope.
            PrireNor.PAL.historylog.IHistoryLog historyLog = PrireNor.PAL.historylog.HistoryLogManager.getCurrentLogHistory(this.scope.Id, scope.ScopeType);
            ent.SetSystemAttributes(ent.getClassName(), ent.getId(), ent, historyLog);
            return historyLog.applyChangesByScope(ent, scope, factName);
        }

		public void apply(PrireNor.PAL.historylog.IHistoryLog histLog)
		{
			// Read once, so a settings change during the commit does not alter whether the failure
			// trace is written.
			bool traceOnError = (Prirenor.Settings.CSettingsFactory.Settings["TraceScopeCommitOperationOnError"] == "1");
			List<IScopeAction> actions = null;
			try
			{
				if (traceOnError)
				{
					// Clears the "SCOPE-COMMIT" buffer first, so a failure trace holds only the
					// actions of this commit.
					CCacheManager.OperationCache.ClearTemporalMessages("SCOPE-COMMIT");
				}
				// The filter compares exact runtime types. KeyValueAction instances are dropped,
				// but instances of a subclass of KeyValueAction are kept and replayed.
				actions = histLog.getActions().FindAll(delegate(IScopeAction x) { return x.GetType() != new KeyValueAction().GetType(); });
				internal_apply(actions, histLog.getIdScope());
			}
			catch
			{
				if (traceOnError)
				{
					if (actions != null)
					{
						// On failure, each kept action is written to the buffer as JSON before the
						// buffer is traced under the "CCID" value from the operation cache, which
						// becomes 0 when missing.
						foreach (ScopeAction action in actions)
						{
							CCacheManager.OperationCache.LogTemporalMessageWithLine("SCOPE-COMMIT", action.ToJSON());
						}
					}

					int idCase = Prirenor.UtilCommon.UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CCID", "0"), 0);
					string logText = CCacheManager.OperationCache.GetTemporalMessages("SCOPE-COMMIT");
					PrireNor.Defs.UtilServer.TraceCaseInformation(idCase, "SCOPE-COMMIT", logText);
				}

                // In an AdminScope the "EI" entry of the base entity is dropped from both caches,
                // so a failed commit is not followed by reads of a half-applied instance. Entity
                // 12 with surrogate key 345 gives key "12-345".
                if (scope is AdminScope)
                {
                    int idEntity = (scope as AdminScope).IdEntity;
                    long idSurrogateKey = (scope as AdminScope).getBaseEntity(true).getId();
                    string idCacheKey = idEntity.ToString() + "-" + idSurrogateKey.ToString();

                    CCacheManager.OperationCache.Remove("EI", idCacheKey);
                    CCacheManager.GlobalCache.Remove("EI", idCacheKey);
                }
                // Rethrows the original exception object with its stack, after tracing and
                // eviction.
                throw;
			}
		}

		/// <summary>
		/// Applies the specified actions against the persistent objects.
		/// </summary>
		/// <param name="actions">The actions that will be applied over the persistence objects.</param>
		/// <param name="idScope">The id generated for the current scope.</param>
		private void internal_apply(List<IScopeAction> actions, long idScope)
		{
            try
            {
                // The map is local to one commit. Every entity and upload record touched by the
                // actions is loaded into it once and then shared by all later actions.
                EntitiesMap entitiesMap = new EntitiesMap();
                // Records which actions brought new entities into the map, so deletes and relation
                // removals can drop those entities again before anything is persisted.
                DependencyManager dependencyManager = new DependencyManager();

                //Applying Changes
                foreach (ScopeAction action in actions)
                {
                    // Actions run in log order, so a later action works on the same object an
                    // earlier one loaded or created. An action that is neither an EntityAction nor
                    // an AttributeAction is skipped.
                    EntityAction entAction = action as EntityAction;
                    if (entAction != null)
                    {
                        applyEntityAction(entAction, entitiesMap, dependencyManager);
                    }
                    else
                    {
                        AttributeAction attrAction = action as AttributeAction;
                        if (attrAction != null)
                        {
                            applyPVAction(attrAction, entitiesMap, dependencyManager);
                        }
                    }
                }

                // ecmUploades maps each persisted ECM record's id to its content type.
                // notAddedEntities holds new entities whose first Add failed. entitiesToUpdate
                // holds existing entities that are not deleted. entitiesCheck holds entities added
                // so far, which get a fact-integrity check at the end.
                Dictionary<string, Nullable<Guid>> ecmUploades = new Dictionary<string, Nullable<Guid>>();
                Dictionary<string, MapEntityElement<CEntity>> notAddedEntities = new Dictionary<string, MapEntityElement<CEntity>>();
                Dictionary<string, CEntity> entitiesToUpdate = new Dictionary<string, CEntity>();
                Dictionary<string, CEntity> entitiesCheck = new Dictionary<string, CEntity>();

                // The "SCOPE"/"STARTPERSISTING" operation-cache entry is present only while
                // entities and records are being written, because the finally block removes it
                // even when a step throws.
                try
                {
                    //Notify persisting state
                    CCacheManager.OperationCache.Add("SCOPE", "STARTPERSISTING", true);

                    // This is the map's live dictionary. It is iterated through the sorted array
                    // below, and any key can be looked up in it during the loop.
                    IDictionary<string, MapEntityElement<CEntity>> collection = entitiesMap.EntitiesAsDictionaryList();

                    // Keys are sorted as strings, so the processing order is deterministic. Entity
                    // names group together, and ids compare textually: "ORDER@10" comes before
                    // "ORDER@9".
                    foreach (KeyValuePair<string, MapEntityElement<CEntity>> pair in collection
                                .OrderBy(kvp => kvp.Key).ToArray())
                    {
                        MapEntityElement<CEntity> element = pair.Value;
                        string key = pair.Key;
                        CEntity entityObject = element.getEntity();
                        bool validateBK = true;

                        // For a new, non-deleted entity of the PrireNorInternal source, the
                        // business key is checked here. Its later Add then runs with validateBK
                        // false so the check is not repeated.
                        if (element.isNew() && !element.isDeleted() && entityObject.SourceType == EntitySourceType.PrireNorInternal)
                        {
                            validateBK = false;
                            var bkvalue = entityObject.CheckIfBusinessKeyExists();
                            if (bkvalue != null)
                            {
                                // The name part of the current key is joined with the returned
                                // business-key value to look for an element of the same entity in
                                // this commit. For example, "CUSTOMER@15" with returned value 8 is
                                // looked up as "CUSTOMER@8".
                                string bkey = key.Split(new[] { '@' })[0] + "@" + bkvalue;
                                MapEntityElement<CEntity> processedEntity;

                                // If that element is part of this commit, it is deleted and
                                // dropped from entitiesCheck so it no longer blocks the new
                                // entity. Otherwise the conflict is with stored data and an
                                // IntegrityConstraintException is raised.
                                if (collection.TryGetValue(bkey, out processedEntity))
                                {
                                    var processedCentity = processedEntity.getEntity();
                                    entitiesCheck.Remove(bkey);
                                    processedCentity.Delete();
                                }
                                else
                                {
                                    // The business-key attribute names are joined with ", " both
                                    // for the message and for the attribute lookup. A single key
                                    // attribute "CODE" gives the xpath "CODE" and that attribute's
                                    // value.
                                    var xpath = string.Join(", ", entityObject.BizKeyAttributes.Select(k => k.Name));
                                    var referencedValue = string.Join(", ", entityObject.Attributes[xpath].Value);
                                    throw new IntegrityConstraintException(string.Format(CResources.GetResourceString("CEntity_IntegrityException", "Constraint {0} is being violated with value {1}"), xpath, referencedValue));
                                }
                            }
                        }

                        // Every element, new or existing, deleted or not, goes through
                        // UpdateEntity, which decides between adding, queuing for update, deleting
                        // or skipping.
                        UpdateEntity(entitiesCheck, notAddedEntities, entitiesToUpdate, key, element, entityObject, validateBK);
                    }

                    //File uploade persistent
                    foreach (MapEntityElement<IFileUploadRecord> element in entitiesMap.Records())
                    {
                        // ECM and letter records are tested before the FileUploadRecord case, so a
                        // record that passes more than one of these type tests takes the first
                        // matching branch.
                        object recordObject = element.getEntity();
                        if (recordObject is ECMFileUploadRecord)
                        {
                            //Asociar caso a la cache para la persistencia
                            ECMFileUploadRecord ecmFileUploadRecord = (ECMFileUploadRecord)recordObject;
                            // The scope's case id is set on the record before persisting, so the
                            // stored ECM record belongs to this scope's case.
                            ecmFileUploadRecord.IdCase = scope.IdCase;

                            persistECMRecord(ecmFileUploadRecord, element.isNew(), element.isDeleted());
                            if (ecmFileUploadRecord.getEcmId() != null)
                            {
                                // ecmUploades.Add throws ArgumentException if two records in one
                                // commit report the same ECM id.
                                ecmUploades.Add(ecmFileUploadRecord.getEcmId(), ecmFileUploadRecord.getIdContentType());
                            }
                        }
                        else if (recordObject is LetterUploadRecord)
                        {
                            // Letter records are persisted only when they have a parent entity and
                            // a positive attribute id. Others are left unpersisted without an
                            // error.
                            if (((LetterUploadRecord)recordObject).getParentEntity() != null &&
                                ((LetterUploadRecord)recordObject).getIdAttrib() > 0)
                            {
                                persistLetterUploadRecord((LetterUploadRecord)recordObject, element.isNew(), element.isDeleted());
                            }
                        }
                        else if (recordObject is FileUploadRecord)
                        {
                            HandlePersistFileUploadRecord(element, (FileUploadRecord)recordObject);
                        }
                    }
                }
                finally
                {
                    //Notify end of persisting state
                    CCacheManager.OperationCache.Remove("SCOPE", "STARTPERSISTING");
                }

                // The "ECMUploade" entry is published only when at least one ECM record was
                // persisted, so its absence means none were.
                if (ecmUploades.Count > 0)
                {
                    CCacheManager.OperationCache.Add("ECMUploade", "ECMUploade", ecmUploades);
                }

                //Start phyisical persistent action
                string exceptionMessage = string.Empty;
                // Ordering is done once, before the retry loop. Later passes keep the relative
                // order of the entities that still fail.
                notAddedEntities = OrderEntitiesMap(notAddedEntities);
                // Each pass tries every pending entity, and failures carry over to the next pass.
                // For example, pass one with {A, B} adds B while A throws, so pass two retries
                // only A. If A throws again, the failures equal the attempts and the loop stops
                // with an exception.
                while (notAddedEntities.Count > 0)
                {

                    // Pending entries are copied to aux so notAddedEntities can be rebuilt with
                    // only this pass's failures while aux is iterated.
                    Dictionary<string, MapEntityElement<CEntity>> aux = new Dictionary<string, MapEntityElement<CEntity>>();
                    foreach (string key in notAddedEntities.Keys)
                    {
                        var value = notAddedEntities[key];
                        aux[key] = value;
                    }

                    notAddedEntities = new Dictionary<string, MapEntityElement<CEntity>>();
                    foreach (string key in aux.Keys)
                    {
                        var tentity = aux[key];
                        var entityObject = tentity.getEntity();
                        try
                        {
                            // In an AdminScope the entity's IdWorkitem is set to 0 before every
                            // retried add.
                            if(scope != null && scope is AdminScope)
                                entityObject.IdWorkitem = 0;

                            // Retries always validate the business key, unlike the first attempt
                            // for PrireNorInternal entities.
                            entityObject.Add(true);
                            if (!entitiesCheck.ContainsKey(key))
                            {
                                // The first object added under a key is the one checked later; a
                                // later add under the same key does not replace it.
                                entitiesCheck[key] = entityObject;
                            }
                        }
                        catch (CEntityManagerException ex)
                        {
                            notAddedEntities[key] = tentity;
                            // Messages accumulate across all passes as "message - " segments, so
                            // the final exception lists every failure seen.
                            exceptionMessage += ex.Message + " - ";
                        }
                    }
                    /*
                     * Until there are not more entities to create.
                     * If entities can't be created because of contraint problems => throw exception.
                     */
                    if (notAddedEntities.Count == aux.Count)
                    {
                        this.virtualizedEntitiesParentsDictionary.Clear();
                        throw new CEntityManagerException(BaseApplicationException.ENumberError.CannotCreateEntityWithEmptyBizkeyTheVirtualizedEntitiesMustHaveNonEmptyBizkey, exceptionMessage); 
                    }
                }
                this.virtualizedEntitiesParentsDictionary.Clear();
                if (entitiesCheck != null)
                {
                    // Once every pending add has succeeded, each added entity checks its
                    // single-to-single facts, before any update runs.
                    foreach (var fent in entitiesCheck.Values)
                    {
                        if (!(fent is ECMFileUploadRecord))
                        {
                            // Check for single relationships to be modified
                            fent.CheckSingleSingleFactIntegrity();
                        }
                    }
                }
                // Updates of existing entities run only after all adds and fact checks. In an
                // AdminScope each one gets IdWorkitem 0 first, as the adds did.
                foreach (string key in entitiesToUpdate.Keys)
                {
                    if (scope != null && scope is AdminScope)
                        entitiesToUpdate[key].IdWorkitem = 0;

                    entitiesToUpdate[key].Update();
                }
                // After a successful commit the bean-utils object cache and the "LOADEDOBJECTS"
                // entry are cleared. With the scope cache enabled, the "*" key removes this
                // scope's whole region, so reads after the commit reload.
                PrireNor.PAL.BeanUtils.ObjectCacheManager.cleanUpAll();
                //Clean up all loaded objects
                CCacheManager.OperationCache.Remove("LOADEDOBJECTS", "1");
                //Remove from scope cache all entries
                if (Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"] == "1")
                {
                    CCacheManager.GlobalCache.Remove(SCOPE_ENTITY_CACHE_KEY_PREFIX + scope.Id, "*");
                }
            }
            catch (AttributeNotFoundException ex)
            {
                // Attribute lookup and attribute errors are wrapped as they are, keeping their own
                // messages.
                throw new PrireNorRuntimeException(ex);
            }
            catch (PrireNor.EntityManager.Entities.AttributeException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (Exception ex)
            {
				// Any other failure is wrapped with a message stripped of the database prefixes.
				// For example, "MSSQL: duplicate row" becomes "duplicate row". The original
				// exception stays as the inner exception.
				throw new PrireNorRuntimeException(ex.Message.Contains("MSSQL: ") || ex.Message.Contains("ORACLE: ") ? ex.Message.Replace("MSSQL: ", "").Replace("ORACLE: ", "") : ex.Message, ex);
            }
        }

        private void HandlePersistFileUploadRecord(MapEntityElement<IFileUploadRecord> element, FileUploadRecord entityObject)
        {
            // A record that already carries a parent, a positive attribute id and non-empty data
            // is persisted directly.
            if (entityObject.getParentEntity() != null && entityObject.getIdAttrib() > 0 && entityObject.getData()!=null && entityObject.getData().Length>0)
            {
                persistFileUploadRecord(entityObject, element.isNew(), element.isDeleted());
                return;
            }

            // Otherwise the parent and attribute id stored by the DeleteImageAction branch are
            // read from the "RetriveImageUpload" region. Record 77 reads "parentEntity_77" and
            // "idAttrib_77".
            var parentEnt = (IBaseEntity)CCacheManager.GlobalCache.GetData("RetriveImageUpload", "parentEntity_" + entityObject.getId());
            // Convert.ToInt16 turns a missing entry (null) into 0, which skips persisting. Values
            // above 32767 throw OverflowException.
            var idAttrib = Convert.ToInt16(CCacheManager.GlobalCache.GetData("RetriveImageUpload", "idAttrib_" + entityObject.getId()));

            // When neither source supplies a parent and a positive attribute id, the record is not
            // persisted.
            if (parentEnt != null && idAttrib > 0)
            {
                entityObject.idAttrib = idAttrib;
                entityObject.setParentEntity(parentEnt);
                persistFileUploadRecord(entityObject, element.isNew(), element.isDeleted());
            }
        }

        private void RefreshUser(int iUserId, bool bNewUser)
        {
            // For an existing user, entries for that user's instance, keyed
            // "{entityId}-{surrogateKey}", are removed, along with its per-user entries. The "*"
            // key clears whole regions that are shared across users.
            if (!bNewUser)
            {
                CEntity entUsr = CEntityManager.GetEntity("WFUSER", iUserId);
                CCacheManager.OperationCache.Remove("EI", String.Format("{0}-{1}", entUsr.Id, entUsr.SurrogateKeyValue));
                CCacheManager.GlobalCache.Remove("EIR", String.Format("{0}-{1}", entUsr.Id, entUsr.SurrogateKeyValue));
                CCacheManager.GlobalCache.Remove("EI", String.Format("{0}-{1}", entUsr.Id, entUsr.SurrogateKeyValue)); // Se usa global para que funcione el PagingQuery desde el portal
                CCacheManager.GlobalCache.Remove("UAUTH", iUserId.ToString());
                CCacheManager.GlobalCache.Remove("USR", iUserId.ToString());
                CCacheManager.GlobalCache.Remove("ACI", "*");
                CCacheManager.GlobalCache.Remove("CAT", "*");
                CCacheManager.GlobalCache.Remove("APP", "*");
                CCacheManager.GlobalCache.Remove("APPAUTH", "*");
                CCacheManager.GlobalCache.Remove("WFCLSAUTH", iUserId.ToString());
                
            }
            // These steps run for new and existing users alike: the "USGRP"/"ALL" flag is set, and
            // the domain lists and the "UserCount" entry are evicted.
            CCacheManager.GlobalCache.Add("USGRP", "ALL", "1");
            CCacheManager.GlobalCache.Remove("USRMGR", "DOMAINS");
            CCacheManager.GlobalCache.Remove("USRMGR", "ALLDOMAINS");
            CCacheManager.GlobalCache.Remove("ALLDOM", "DOMAINS"); // Se usa global para que funcione el PagingQuery desde el portal
            CCacheManager.GlobalCache.Remove("UAUTH", "UserCount");

        }

        /// <summary>
		/// Updates an entity.
		/// </summary>
        /// <param name="element">Entity added</param>
		/// <param name="entityObject">Instance to modify</param>
        private void UpdateEntity(Dictionary<string, CEntity> entitiesCheck, Dictionary<string, MapEntityElement<CEntity>> notAddedEntities, Dictionary<string, CEntity> entitiesToUpdate, string key, MapEntityElement<CEntity> element, CEntity entityObject, bool validateBK)
        {
            // element.getEntity() is the same object the caller passed as entityObject. Map-level
            // handling runs first, then the stakeholder sync, which runs even when the map step
            // skipped or deferred the entity.
            var personObject = element.getEntity();
            UpdateEntityByElement(entitiesCheck, notAddedEntities, entitiesToUpdate, key, element, entityObject, validateBK);
            UpdateStakeHolderElement(personObject);

        }

        // Check for any stake holder object to be modified accordingly the entity user
        // All of this operation must relly mirror over the database regarding the stake holer model
        private void UpdateStakeHolderElement(object ent)
        {
            // Stakeholder changes are written through their own provider. A transaction is opened
            // only if the provider is not already in one. It is committed when UpdateStakeHolder
            // reports a change and rolled back when it does not.
            bool modified = false;
            IDataProvider stakeHolderProvider = null;
            try
            {
                // The type test casts to CEntity, so a non-CEntity here throws
                // InvalidCastException, which the catch below wraps like any other failure.
                if (this.IsStakeHolderEntity(ent))
                {
                    // Check stakeholder model
                    stakeHolderProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                    bool inTranxMello = stakeHolderProvider.InTransaction;
                    if (!inTranxMello)
                        stakeHolderProvider.BeginTransaction();
                    var stakeHolder = (CEntity)ent;
                    modified = UpdateStakeHolder(stakeHolder);
                    if (!inTranxMello && modified)
                        stakeHolderProvider.Commit();
                    else if (!inTranxMello && !modified)
                        stakeHolderProvider.Rollback(true);
                }
            }
            catch (Exception ex)
            {
                // On any failure, a rollback is requested on the provider if one was created, and
                // the exception is wrapped in TXUpdateStakeHolderException. The provider is
                // disposed in every case.
                if (stakeHolderProvider != null)
                    stakeHolderProvider.Rollback(true);
                throw new TXUpdateStakeHolderException(ex.Message, ex);
            }
            finally
            {
                if (stakeHolderProvider != null)
                    stakeHolderProvider.Dispose();
            }
        }

        // Check Stakholder definition and prepares the entity for the recordset update
        private bool UpdateStakeHolder(CEntity stakeHolder)
        {
            // The associated-user rules are: no change is a no-op; removing or replacing the user
            // throws NotSupportedException; setting it for the first time adds the relation;
            // toggling Disabled enables or disables the relation.
            bool modified = false;

            // When neither the user nor Disabled changed, the method returns false, so the caller
            // rolls back the transaction it opened.
            if (stakeHolder.IdAssociatedUser == stakeHolder.PreviousAssociatedUser && stakeHolder.PreviousDisabled == stakeHolder.Disabled)
                return modified;

            // 1. New value is null, but before was not null, so is REMOVED
            if (stakeHolder.IdAssociatedUser == null && stakeHolder.PreviousAssociatedUser != null)
                throw new NotSupportedException(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(@"associated-user-cannot-be-removed", "The associated user cannot be removed from a Stakeholder definition. You can disable this record and create a new one related to the desired user"));

            // 2. New value is not null, but before was not null, so is replaced
            if (stakeHolder.IdAssociatedUser != null && stakeHolder.PreviousAssociatedUser != null && stakeHolder.IdAssociatedUser != stakeHolder.PreviousAssociatedUser)
                throw new NotSupportedException(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(@"associated-user-cannot-be-replaced", "The associated user cannot be replaced from a Stakeholder definition. You can disable this record and create a new one related to the desired user"));

            // 3. New value is not null, but before was null, so is ADD to database
            if (stakeHolder.IdAssociatedUser != null && stakeHolder.PreviousAssociatedUser == null)
            { 
                // Add stakeholder relation
                ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.AddStakeholderRelation(stakeHolder.IdAssociatedUser.Value, stakeHolder.Id, Convert.ToInt64(stakeHolder.SurrogateKeyValue), false, stakeHolder.Disabled);
                // Steps 3 and 4 can both run. For example, previous user null, new user 5, and
                // Disabled going from false to true first adds the relation with disabled=true and
                // then calls DisableStakeHolder.
                modified = true;
            }

            // 4. Check only changes over disabled
            if (stakeHolder.IdAssociatedUser != null && (stakeHolder.PreviousDisabled != stakeHolder.Disabled))
            {
                // Step 4 needs a current user. If the user is null before and after and only
                // Disabled changes, no step applies and false is returned.
                if (stakeHolder.Disabled)
                    // Disable stakeholder
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.DisableStakeHolder(stakeHolder.IdAssociatedUser.Value, stakeHolder.Id);
                else
                    // Enable stakeholder
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.EnableStakeHolder(stakeHolder.IdAssociatedUser.Value, stakeHolder.Id);

                modified = true;
            }
            return modified;
        }

        private bool IsStakeHolderEntity(object ent)
        {
            // The cast throws InvalidCastException when the object is not a CEntity, so this test
            // only works on map entities.
            var entity = (CEntity)ent;
            return (entity.Type == EntityType.StakeHolder);
        }

        /// <summary>
		/// Updates an entity.
		/// </summary>
        /// <param name="element">Entity added</param>
		/// <param name="entityObject">Instance to modify</param>
        private static void UpdateEntityByElement(Dictionary<string, CEntity> entitiesCheck, Dictionary<string, MapEntityElement<CEntity>> notAddedEntities, Dictionary<string, CEntity> entitiesToUpdate, string key, MapEntityElement<CEntity> element, CEntity entityObject, bool validateBK)
        {
            // Alias elements created by AddHierarchyKeys have doCommit false. They return here
            // before any persistence or audit, so an inherited instance is written once, under its
            // own key.
            CEntity ent = entityObject;
            if(!element.doCommit())
                return;
            EntityType entityType = ent.Type;
            bool isNew = element.isNew();
            if (isNew)
            {
                if (!element.isDeleted())
                {
                    try
                    {
                        // A new instance of a replicated or virtual parameter entity is refused
                        // unless IgnoreExceptionOnSetXpathForReplicatedEntity is "1". The refusal
                        // is only written to the event log, and the method returns before the
                        // audit event.
                        if (entityType == EntityType.Parameter && ent.IsVirtualOrReplicated && !AllowCreationOnXPathOfReplicatedEntities())
                        {
                            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>
                                .Service.WriteErrorInEventLog("Instances of Replicated Entities can not be Created. \n " +
                                "Cannot create instances of the entity '" + ent.DisplayName + "'" +
                                string.Format("\n\tIdWorkitem: '{0}'", ent.IdWorkitem) +
                                "\n\tEntity Key Source: '" + ent.EntityKeySource + "'\n\tExternal Source '" + ent.ExternalSource + "'",
                                System.Diagnostics.EventLogEntryType.Error);
                            return;
                        }
                        else
                        {
                            // validateBK is false for internal entities whose business key
                            // internal_apply already checked. The entity is recorded in
                            // entitiesCheck only when Add succeeds.
                            ent.Add(validateBK);
                            entitiesCheck[key] = ent;
                        }
                    }
                    catch (CEntityManagerException ex)
                    {
                        //Unless the bk is violated or empty and skipping is enabled,
                        //the key is kept as a new entity in the notAdded list.
                        if ((ex.codError != (int)BaseApplicationException.ENumberError.CannotCreateNewEntityWithDuplicatedUniqueKey &&
                            ex.codError != (int)BaseApplicationException.ENumberError.CannotCreateEntityWithEmptyBizkeyTheVirtualizedEntitiesMustHaveNonEmptyBizkey) ||
                            Prirenor.Settings.CSettingsFactory.Settings["SkipVirtualEntityWithEmptyBK"] != "1")
                        {
                            // The element is queued for retry unless the error is a duplicate
                            // unique key or an empty business key and SkipVirtualEntityWithEmptyBK
                            // is "1". For example, a duplicate-key error with the setting "1"
                            // drops the entity, while any other error code is queued.
                            notAddedEntities[key] = element;
                        }
                    }
                }
            }
            else
            {
                // A new element that is also deleted falls through both branches and is never
                // written. An existing deleted element is deleted immediately, while an existing
                // live element is only queued for update after the adds.
                if (element.isDeleted()) // Not new and deleted, so delete
                {
                    ent.Delete();
                }
                else
                {
                    entitiesToUpdate[key] = ent;
                }
            }

            // Reached for new and existing entities, including failed adds queued for retry, so
            // the audit event records the attempt rather than its outcome.
            LogObjectAccessEvent(entityType, isNew, entityObject.GuidEnt);
        }

        private static void LogObjectAccessEvent(EntityType entityType, bool isNew, Guid guidEnt)
        {
            // Only parameter and stakeholder entities are audited, and only when the current HTTP
            // context yields a credential. Without one, nothing is logged.
            if (entityType == EntityType.Parameter || entityType == EntityType.StakeHolder)
            {
                ICredential credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(System.Web.HttpContext.Current);

                if (credential != null)
                {
                    // Stakeholders map to CreateStakeHolder or UpdateStakeholder, and parameters
                    // to CreateParameter or UpdateParameter, depending on isNew.
                    EventSubType.ObjectAccess eventSubtyventSubtype = (entityType == EntityType.StakeHolder)
                        ? (isNew ? EventSubType.ObjectAccess.CreateStakeHolder
                            : EventSubType.ObjectAccess.UpdateStakeholder)
                        : (isNew ? EventSubType.ObjectAccess.CreateParameter
                            : EventSubType.ObjectAccess.UpdateParameter);

                    // The event payload is the JSON of an anonymous object, {"guidEnt": <the
                    // entity's guid>}, together with the credential's user name and domain.
                    ObjectAccessEvent eventProperty = new ObjectAccessEvent(
                        eventSubtyventSubtype,
                        JsonConvert.SerializeObject(new { guidEnt }),
                        credential.UserName,
                        credential.Domain);

                    ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(eventProperty);
                }
            }
        }

        private static bool AllowCreationOnXPathOfReplicatedEntities()
        {
            bool result = false;
            // Only the exact value "1" allows creation. A missing setting counts as not allowed.
            if (Prirenor.Settings.CSettingsFactory.Settings["IgnoreExceptionOnSetXpathForReplicatedEntity"] == "1")
            {
                result = true;
            }

            return result;
        }

        private string getKeyEntitiesMap(string entName, object id)
        {
            // Any namespace prefix is removed and the name uppercased, so ("Model.Customer", 15)
            // and ("CUSTOMER", 15) both give "CUSTOMER@15". Every lookup into EntitiesMap must
            // build keys this way to find the same element.
            if (entName.IndexOf(".") > -1)
                entName = entName.Substring(entName.LastIndexOf(".") + 1);

            return entName.ToUpper() + DIVIDE_KEY + id;
        }

        private string getEntityNameFromIdAttrib(int idAttrib)
        {
            IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            // The single positional parameter is bound by AddParameter. The query returns the name
            // of the entity that owns the given attribute.
            string query =
            @"SELECT ENTNAME FROM ENTITY INNER JOIN ATTRIB ON ENTITY.IDENT = ATTRIB.IDENT WHERE ATTRIB.IDATTRIB = ?";

            provider.AddParameter("IDATTRIB", EDataType.Int, 4, idAttrib);
            return provider.RunQueryScalar(query).ToString();
        }

        private LetterUploadRecord getLetterUploadUpdatableEntity(long id)
        {
            // Without a stored row, the record carries only its id. With one, it gets the
            // attribute, content type, parent instance and file name, and is marked loaded.
            LetterUploadRecord ret = new LetterUploadRecord();
            ret.setId(id);
            PrireNor.EntityManager.Entities.DA.BAFileUpload loadedBAFileUpload = PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA().findBAFileUpload(id);
            if (loadedBAFileUpload != null)
            {
                // getIdAttrib() and getIdParent() are nullable, and .Value throws
                // InvalidOperationException when the stored row has no value.
                ret.setIdAttrib(loadedBAFileUpload.getIdAttrib().Value);
                ret.setIdContentType(loadedBAFileUpload.getIdContentType());

                string parentEntityName = getEntityNameFromIdAttrib((int)loadedBAFileUpload.getIdAttrib());

                long parentId = loadedBAFileUpload.getIdParent().Value;
                IBaseEntity parent = null;
                try
                {
                    // The parent is instantiated from the entity that owns the attribute and the
                    // stored parent id. Bean-utils failures are wrapped as runtime exceptions.
                    parent = BAPropertyUtils.createEntityInstance(parentEntityName, parentId);
                }
                catch (BABeanUtilsException ex)
                {
                    throw new PrireNorRuntimeException(ex);
                }

                ret.setParentEntity(parent);
                ret.setFileName(loadedBAFileUpload.getFileName());
                ret.setLoaded(true);
            }

            return ret;
        }

        private FileUploadRecord getFileUploadUpdatableEntity(long id)
        {
            // Same loading steps as the letter variant, producing a plain FileUploadRecord.
            FileUploadRecord ret = new FileUploadRecord();
            ret.setId(id);
            PrireNor.EntityManager.Entities.DA.BAFileUpload loadedBAFileUpload = PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA().findBAFileUpload(id);
            if (loadedBAFileUpload != null)
            {
                ret.setIdAttrib(loadedBAFileUpload.getIdAttrib().Value);
                ret.setIdContentType(loadedBAFileUpload.getIdContentType());

                string parentEntityName = getEntityNameFromIdAttrib((int)loadedBAFileUpload.getIdAttrib());

                long parentId = loadedBAFileUpload.getIdParent().Value;
                IBaseEntity parent = null;
                try
                {
                    parent = BAPropertyUtils.createEntityInstance(parentEntityName, parentId);
                }
                catch (BABeanUtilsException ex)
                {
                    throw new PrireNorRuntimeException(ex);
                }

                ret.setParentEntity(parent);
                ret.setFileName(loadedBAFileUpload.getFileName());
                ret.setLoaded(true);
            }

            return ret;
        }

        private ECMFileUploadRecord getECMFileUploadUpdatableEntity(long id)
        {
            // Like the other loaders, but it also copies the ECM file id and checkout workitem,
            // and marks a loaded record with ECM status Delete.
            ECMFileUploadRecord ret = new ECMFileUploadRecord();
            ret.setId(id);
            PrireNor.EntityManager.Entities.DA.BAFileUpload loadedBAFileUpload = PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA().findBAFileUpload(id);
            if (loadedBAFileUpload != null)
            {
                ret.setEcmId(loadedBAFileUpload.getEcmFileId());
                ret.setIdContentType(loadedBAFileUpload.getIdContentType());
                ret.setIdCheckoutWorkitem(loadedBAFileUpload.getIdCheckoutWorkitem());
                ret.setFileName(loadedBAFileUpload.getFileName());
                ret.setIdAttrib(loadedBAFileUpload.getIdAttrib().Value);
                ret.setEcmStatus(CECMStatus.ECMStatus.Delete);

                string parentEntityName = getEntityNameFromIdAttrib((int)loadedBAFileUpload.getIdAttrib());

                long parentId = loadedBAFileUpload.getIdParent().Value;
                IBaseEntity parent = null;
                try
                {
                    parent = BAPropertyUtils.createEntityInstance(parentEntityName, parentId);
                }
                catch (BABeanUtilsException ex)
                {
                    throw new PrireNorRuntimeException(ex);
                }

                ret.setParentEntity(parent);
                ret.setLoaded(true);
                ret.setId(id);
            }

            return ret;
        }

        private object getCEntity(string entName, long id, bool create, EntitiesMap entitiesMap, bool entityExistsGiven = false, bool entityExists = false, ScopeAction action = null)
        {
            // Looks up an element already in the map first. On a repeat call, for example
            // getCEntity("Customer", 15, ...) twice, the second call returns the same object
            // registered under "CUSTOMER@15" without touching storage.
            string keyEntMap = getKeyEntitiesMap(entName, id);
            CEntity ent = null;
            IFileUploadRecord entRecord = null;
            if (!entitiesMap.ContainsKey(keyEntMap))
            {
                bool newEntity = false;
                // The suffix tests run from most to least specific, because "ECMFileUploadRecord"
                // also ends with "LetterUploadRecord"'s shared part "UploadRecord" and with
                // "FileUploadRecord". Records loaded this way are registered as not new.
                if (entName.EndsWith("ECMFileUploadRecord"))
                {
                    ECMFileUploadRecord tempEnt = getECMFileUploadUpdatableEntity(id);
                    newEntity = true;
                    tempEnt.setHistoryLog(HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType));
                    entRecord = tempEnt;
                }
                else if (entName.EndsWith("LetterUploadRecord"))
                {
                    LetterUploadRecord tempEnt = getLetterUploadUpdatableEntity(id);
                    newEntity = true;
                    tempEnt.setHistoryLog(HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType));
                    entRecord = tempEnt;
                }
                else if (entName.EndsWith("FileUploadRecord"))
                {
                    FileUploadRecord tempEnt = getFileUploadUpdatableEntity(id);
                    newEntity = true;
                    tempEnt.setHistoryLog(HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType));
                    entRecord = tempEnt;
                }
                else
                {
                    CEntity entF = null;
                    object entitySurrogate = id;
                    // newEntity holds the result of the existence check, so it is true when the
                    // instance already exists. The map element's isNew flag is its negation. A
                    // caller can supply the answer to skip the storage check.
                    if (!entityExistsGiven)
                    {
                        newEntity = CEntityManager.ExistsEntityInstanceFast(entName, entitySurrogate);
                    }
                    else
                    {
                        newEntity = entityExists;
                    }

                    if (!newEntity)
                    {
                        // A missing instance is created only when create is true. Otherwise
                        // EntityNotFoundException tells callers such as setFactValue that there is
                        // nothing to remove.
                        if (!create)
                        {
                            throw new EntityNotFoundException("The entity " + entName + " was not been created yet");
                        }
                        // The new instance starts from the entity definition with the requested
                        // surrogate key. Any cached instance for that key is replaced by it, so
                        // later instance-cache lookups in this commit return the object being
                        // built.
                        entF = CEntityManager.GetEntity(entName);
                        entF.SurrogateKeyValue = entitySurrogate;

                        string keyEntMapInstance = CEMUtil.GetEntityInstanceCacheKey(entF.Id, entitySurrogate);
                        CEntityManager.RemoveEntityInstanceFromCache(entF);
                        CEntityManager.AddEntityInstanceToCache(entF, keyEntMapInstance);
                    }
                    else
                    {
                        entF = CEntityManager.GetEntity(entName, entitySurrogate);
                    }

                    ent = entF;
                }

                if (ent != null) //CEntity
                {
                    // The element is registered before hierarchy aliases and the
                    // virtualized-parent link are added, because both of those read it back from
                    // the map.
                    entitiesMap.AddOrSet(keyEntMap, new MapEntityElement<CEntity>(ent, !newEntity, false));
                    AddHierarchyKeys(entitiesMap, keyEntMap, ent);
                    FillParentKeyForVirtualizedEntity(action, keyEntMap, ent, !newEntity, entitiesMap);
                    return ent;
                }
                if (entRecord != null) //IFileUploadRecord
                {
                    entitiesMap.AddOrSet(keyEntMap, new MapEntityElement<IFileUploadRecord>(entRecord, !newEntity, false));
                    // For an upload record the key exists only in the record map, so
                    // AddHierarchyKeys finds no entity under it and adds nothing.
                    AddHierarchyKeys(entitiesMap, keyEntMap, ent);
                    return entRecord;
                }

                return null;
            }
            else
            {
                return entitiesMap.GetEntityAsAny(keyEntMap);
            }
        }

        private void FillParentKeyForVirtualizedEntity(ScopeAction action, string entKey, CEntity entity, bool isNew, EntitiesMap entitiesMap)
        {
            EntityAction entAction = action as EntityAction;
            // Only a newly created virtualized entity reached through an EntityAction is linked,
            // and only when the action's own entity is already in the map. For example, an action
            // on "ORDER@3" that references new virtualized "CUSTOMER@9" stores CUSTOMER@9 →
            // ORDER@3.
            if (entAction != null && isNew && entity.IsVirtualized)
            {
                string entName = entAction.getEntityClassName();
                string parentEntKey = getKeyEntitiesMap(entName, entAction.getEntityPrimaryKey());
                if (entitiesMap.ContainsKey(parentEntKey))
                {
                    // Dictionary.Add throws ArgumentException if the same child key is linked
                    // twice in one commit.
                    virtualizedEntitiesParentsDictionary.Add(entKey, parentEntKey);
                }
            }
        }

        private void AddHierarchyKeys(EntitiesMap entitiesMap, string entKey, object targetObject)
        {
            var currentMapEntity = entitiesMap.GetAsEntityOrNull(entKey);
            CEntity currentEntity = (currentMapEntity != null) ? currentMapEntity.getEntity() : null;
            if (currentEntity != null)
            {
                // Every ancestor shares the instance's surrogate key. An instance with key 4 whose
                // entity extends another is also registered under "PARENTNAME@4".
                long surrogateKeyValue = Convert.ToInt64(currentEntity.SurrogateKeyValue);

                var entMapElement = entitiesMap.GetAsEntity(entKey);

                // Follows Extend until it reaches 0. Each ancestor key points to the same CEntity
                // with doCommit false, so lookups by any ancestor name find it but only the real
                // key persists it.
                while (currentEntity.Extend != 0)
                {
                    currentEntity = CEntityManager.GetEntity(currentEntity.Extend);
                    string newMapKey = getKeyEntitiesMap(currentEntity.Name, surrogateKeyValue);
                    entitiesMap
                        .AddOrSet(
                            newMapKey,
                            new MapEntityElement<CEntity>(entMapElement.getEntity(), false, false, false)
                        );
                }
            }
        }

        private void applyPVAction(AttributeAction attrAction, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {
            // Process values belong to the root scope, so the scope chain is walked up through
            // ParentScope first.
            PrireNor.PAL.IScopeable auxScope = this.scope;
            while (auxScope.ParentScope != null)
                auxScope = auxScope.ParentScope;

            string className;
            long id;
            bool create = false;
            // A case scope uses the application entity with the case id and never creates it. An
            // initial-process scope uses id 0. Any other root is cast to AdminScope, which throws
            // InvalidCastException for other types, and its base entity may be created.
            if (auxScope is CaseScope)
            {
                className = ((CaseScope)auxScope).Definition.getApplication();
                id = ((CaseScope)auxScope).IdCase;
            }
            else if (auxScope is InitialProcessScope)
            {
                className = ((InitialProcessScope)auxScope).Definition.getApplication();
                id = 0;
            }
            else
            {
                className = ((AdminScope)auxScope).getBaseEntity(true).getEntityName();
                id = ((AdminScope)auxScope).getBaseEntity(true).getId();
                create = true;
            }


            CEntity ent;
            try
            {
                ent = (CEntity)getCEntity(className, id, create, entitiesMap);
            }
            catch (EntityNotFoundException ex)
            {
                // A missing process-value entity is reported as an ArgumentException carrying the
                // original as its inner exception.
                throw new ArgumentException("PV was not found", ex);
            }

            applyCEntityAction(ent, attrAction, entitiesMap, dependencyManager);
        }

        private void saveFiles(ArrayList files)
        {
            // Every item must be a FileUploadRecord, and each is persisted through the data access
            // chosen by its own content type.
            foreach (FileUploadRecord entFile in files)
            {
                PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA(entFile.getIdContentType()).persistUploadRecord(entFile);
            }
        }

        private void applyCEntityAction(object ent, ScopeAction action, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {
            try
            {
                // Set actions that target "associatedUser" only record the new and previous user
                // ids, which UpdateStakeHolder checks later. Every other property goes through
                // applyEntityAttribute and then dependency validation.
                if (action is SetXPathAction)
                {
                    string propertyName = ((AttributeAction)(SetXPathAction)action).getAttributeName();
                    object value = ((AttributeAction)(SetXPathAction)action).getNewValue();
                    object oldValue = ((AttributeAction)(SetXPathAction)action).getOldValue();
                    // An ECMFileUploadRecord value is refused for set actions; ECM records enter
                    // the map only through AddRelationAction.
                    if (value is ECMFileUploadRecord)
                    {
                        throw new ArgumentException("Invalid setxpath ECMFileUploadRecord");
                    }
                    if (propertyName.Equals("associatedUser"))
                    {
                        var entity = (CEntity)ent;
                        entity.IdAssociatedUser = GetAssociatedUser(value);
                        entity.PreviousAssociatedUser = GetAssociatedUser(oldValue);
                    }
                    else
                    {
                        applyEntityAttribute(action, ent, propertyName, value, oldValue, entitiesMap, dependencyManager);
                        dependencyManager.validateDependency(action, entitiesMap);
                    }

                }
                else if (action is PropertyAction) // Condition for parametric entities disabled
                {
                    ((CEntity)ent).SetDisabled(action.isDisabled());
                }
                else if (action is AddRelationAction)
                {
                    // Resolving the destination first lets a fact refresh its child list before
                    // the relation is changed.
                    CEntity entity = (CEntity)ent;
                    string propertyName = ((AttributeAction)(AddRelationAction)action).getAttributeName();
                    long pkAdded = ((AddRelationAction)action).getEntityPkAdded();

                    object attrDestionation = getPropertyDestination(entity, propertyName);


                    if (attrDestionation is CFact)
                        ((CFact)attrDestionation).Refresh();

                    //Be sure ignore ECMFileUploads and ImageUploads.
                    if (entity.Attributes.ContainsKey(propertyName))
                    {
                        CAttribute attribute = entity.Attributes[propertyName];
                        // When the property is an attribute, only a file-upload attribute with a
                        // non-empty content type adds an ECM record. Other attribute properties
                        // are left as they are, and dependency validation still runs.
                        if (attribute.AttributeType.IsFileUpload && attribute.IdContentType != null && attribute.IdContentType != Guid.Empty)
                        {
                            ECMFileUploadRecord record = new ECMFileUploadRecord();
                            record.setEcmStatus(CECMStatus.ECMStatus.New);
                            record.setId(pkAdded);
                            // The parent instance is created from the entity name and the
                            // surrogate key parsed as a long. A non-numeric surrogate key makes
                            // long.Parse throw FormatException.
                            IBaseEntity parent = BAPropertyUtils.createEntityInstance(entity.Name, long.Parse(entity.SurrogateKeyValue.ToString()));
                            record.setParentEntity(parent);
                            record.setLoaded(false);
                            record.setIdAttrib(attribute.Id);
                            // The record passes through the history log so it is tracked in this
                            // scope, and the result is expected to still be an
                            // ECMFileUploadRecord.
                            record = (ECMFileUploadRecord)applyHistoryLog(record);
                            string keyRecordMap = getKeyEntitiesMap("ECMFileUploadRecord", pkAdded);
                            // Registered as new under "ECMFILEUPLOADRECORD@pk", the same form that
                            // RemoveFileUploadRecord looks up, so a later delete in the same
                            // commit can drop it before it is persisted.
                            entitiesMap.AddOrSet(keyRecordMap, new MapEntityElement<IFileUploadRecord>(record, true, false));
                        }
                    }
                    else
                    {
                        addRelatedEntity(action, entity, propertyName, pkAdded, entitiesMap, dependencyManager);
                    }
                    dependencyManager.validateDependency(action, entitiesMap);

                }
                else if (action is AttachCollectionItemAction)
                {
                    applyAttachCollectionItemAction((CEntity)ent, action, entitiesMap, dependencyManager);
                }
                else if (action is DeleteFileUploadAction)
                {
                    // File deletions are carried out at once by RemoveFileUploadRecord, not in the
                    // later persist phase.
                    DeleteFileUploadAction tentAction = action as DeleteFileUploadAction;
                    RemoveFileUploadRecord((CEntity)ent, tentAction.getAttributeName(),
                            tentAction.getFileName(), tentAction.getEntityPkDeleted(),
                            tentAction.getEntityPrimaryKey(), entitiesMap);
                }
                else if (action is DeleteImageAction)
                {
                    // The parent and attribute id are stored under "RetriveImageUpload", keyed by
                    // the deleted record id. HandlePersistFileUploadRecord reads them back when a
                    // record lacks its own parent or attribute id.
                    DeleteImageAction deleteImageAction = action as DeleteImageAction;
                    IBaseEntity parent = BAPropertyUtils.createEntityInstance(((CEntity)ent).Name, deleteImageAction.getEntityPrimaryKey());
                    CCacheManager.GlobalCache.Add("RetriveImageUpload", "parentEntity_" + deleteImageAction.getEntityPkDeleted(), parent);
                    CCacheManager.GlobalCache.Add("RetriveImageUpload", "idAttrib_" + deleteImageAction.getEntityPkDeleted(), deleteImageAction.GetIdAttrib());
                    RemoveFileUploadRecord((CEntity)ent, deleteImageAction.getAttributeName(),
                            deleteImageAction.GetFileName(), deleteImageAction.getEntityPkDeleted(),
                            deleteImageAction.getEntityPrimaryKey(), entitiesMap);
                }
                else if (action is DeleteRelationAction)
                {
                    // deleteEntity chooses between deleting the child and only detaching it from
                    // the relation.
                    string propertyName = ((AttributeAction)(DeleteRelationAction)action).getAttributeName();
                    long pkDeleted = ((DeleteRelationAction)action).getEntityPkDeleted();
                    bool deleteEntity = ((DeleteRelationAction)action).getDeleteEntity();

                    object attrDestionation = getPropertyDestination((CEntity)ent, propertyName);
                    if (attrDestionation is CFact)
                        ((CFact)attrDestionation).Refresh();

                    removeRelatedEntity((CEntity)ent, propertyName, pkDeleted, entitiesMap, deleteEntity, dependencyManager);
                }
                else if (action is DeleteEntityAction)
                {
                    applyDeleteEntity((CEntity)ent, entitiesMap, dependencyManager);
                }
                else
                {
                    // Any other action type raises NotSupportedException, which is not among the
                    // exceptions caught below and so reaches internal_apply's general catch.
                    throw new NotSupportedException("Not implemented yet");
                }
            }
            catch (EntityNotFoundException ex)
            {
                // Missing entities and bean-utils failures are wrapped as runtime exceptions so
                // callers see a single exception type.
                throw new PrireNorRuntimeException(ex);
            }
            catch (PrireNor.PAL.BeanUtils.BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        private void applyAttachCollectionItemAction(CEntity ent, ScopeAction action, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {
            CEntity entity = (CEntity)ent;
            string propertyName = ((AttributeAction)(AttachCollectionItemAction)action).getAttributeName();
            long pkAdded = ((AttachCollectionItemAction)action).getEntityPkAdded();

            object attrDestionation = getPropertyDestination(entity, propertyName);
            CFact fact = attrDestionation as CFact;
            if (fact != null)
                fact.Refresh();

            // Attaching requires a fact under the exact property name. An attribute or an unknown
            // name raises ArgumentException.
            if (!entity.Facts.ContainsKey(propertyName))
            {
                throw new ArgumentException("relation can not be an Attribute on AttachCollectionItem action");
            }

            attachEntityToCollection(action, entity, propertyName, pkAdded, entitiesMap, dependencyManager);
            dependencyManager.validateDependency(action, entitiesMap);
        }

        private void attachEntityToCollection(ScopeAction action, CEntity ent, string relationName, long pkAdded, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {
            try
            {
                CFact fact = ent.Facts[relationName];
                // Only single-to-multiple facts hold the parent key on the child, which is what
                // attaching sets.
                if (fact.RelationType != FactRelationType.Single_Multiple)
                {
                    throw new ArgumentException("Attach EntityCollectionItem action can only be a Single to Multiple fact");
                }
                CEntity relatedEntity = (CEntity)getCEntity(fact.RightEntity.Name, pkAdded, true, entitiesMap);
                dependencyManager.addDependency(relatedEntity.Name, pkAdded, action);
                // The child's source attribute receives the parent's surrogate key. For example,
                // attaching "LINE@8" to an order with key 3 sets that attribute on LINE@8 to 3,
                // and the fact is refreshed so its child list reflects this.
                relatedEntity.Attributes[fact.Source].Value = ent.SurrogateKeyValue;
                fact.Refresh();
            }
            catch (EntityNotFoundException ex)
            {
                throw new ArgumentException("The entity was not found and Prirenor was not able to create it.", ex);
            }
        }

        private void applyEntityAction(EntityAction entAction, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {
            string entityClassName = entAction.getEntityClassName();
            // The namespace is stripped here as well because getCEntity passes the name on to
            // CEntityManager, which expects the bare entity name.
            int indexDot = entityClassName.LastIndexOf('.');
            if (indexDot > -1)
            {
                entityClassName = entityClassName.Substring(indexDot + 1);
            }
            bool applyAction = true;
            object entObj = null;
            try
            {
                string keyEntMap = getKeyEntitiesMap(entityClassName, entAction.getEntityPrimaryKey());
                // prev is captured before loading, so a dependency is recorded only by the action
                // that first brought a new entity into the map, not by later actions on it.
                bool prev = entitiesMap.ContainsKey(keyEntMap);
                IEntityActionForExistingEntity tentAction = entAction as IEntityActionForExistingEntity;
                // An action that knows whether its entity exists passes that answer through, and
                // the storage existence check is skipped.
                if (tentAction != null && tentAction.EntityExist != null)
                {
                    //If is false, entity must be a new one.     
                    entObj = getCEntity(entityClassName, entAction.getEntityPrimaryKey(), true, entitiesMap, true, tentAction.EntityExist.Value);
                }
                else
                {
                    entObj = getCEntity(entityClassName, entAction.getEntityPrimaryKey(), true, entitiesMap);
                }
                if (!prev && entitiesMap.IsElementNew(keyEntMap))
                {
                    //is a new entity
                    dependencyManager.addDependency(entityClassName, entAction.getEntityPrimaryKey(), (ScopeAction)entAction);
                }

            }
            catch (EntityNotFoundException ex)
            {
                throw new ArgumentException("The entity was not found, and Prirenor was not able to create it", ex);
            }
            catch (CEntityManagerException ex)
            {
                //Virtual entity throws an exception because hasnt BK value.
                //It should be skip the virtual creation and follow.
                if (ex.codError == (int)BaseApplicationException.ENumberError.CannotCreateNewEntityWithDuplicatedUniqueKey ||
                    ex.idError == (int)BaseApplicationException.ENumberError.CannotCreateEntityWithEmptyBizkeyTheVirtualizedEntitiesMustHaveNonEmptyBizkey)
                {
                    if (Prirenor.Settings.CSettingsFactory.Settings["SkipVirtualEntityWithEmptyBK"] == "1")
                    {
                        applyAction = false;
                    }
                    else
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }
            }

            // The action itself runs only when loading succeeded or the failure was not skipped.
            if (applyAction)
            {
                applyCEntityAction(entObj, (ScopeAction)entAction, entitiesMap, dependencyManager);
            }
        }

        private int? GetAssociatedUser(object value)
        {
            // A BaseEntity yields its id, null yields null, and anything else goes through
            // Convert.ToInt32. For example, 12L or "12" gives 12, and values outside the int range
            // throw OverflowException.
            var relatedEntity = (value as BaseEntity);
            if (relatedEntity != null)
                return Convert.ToInt32(relatedEntity.getId());

            return value == null ? (int?)null : Convert.ToInt32(value);
        }

        private void RemoveFileUploadRecord(CEntity ent, string attributeName, string fileName, long entityPkDeleted, long entityPrimaryKey, EntitiesMap entitiesMap)
        {
            try
            {
                // The record is built from the attribute's content type and the action's ids,
                // marked loaded and not new, and deleted through the data access here, while the
                // map is still being built.
                CAttribute attr = ent.Attributes[attributeName];
                EntityManager.Entities.DA.IFileUploadDA fileDA = EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA(attr.IdContentType);
                EntityManager.Entities.FileUploadRecord fileRecord = fileDA.createFileUploadInstance();
                fileRecord.setFileName(fileName);
                fileRecord.setId(entityPkDeleted);
                fileRecord.setIdAttrib(attr.Id);
                fileRecord.setIdContentType(attr.IdContentType);
                fileRecord.setLoaded(true);
                fileRecord.setNew(false);
                IBaseEntity parent = BAPropertyUtils.createEntityInstance(ent.Name, entityPrimaryKey);
                parent.setLoaded(true);
                fileRecord.setParentEntity(parent);
                fileRecord.delete();
                fileDA.removeUploadRecord(fileRecord);

                if (fileRecord is ECMFileUploadRecord || fileRecord != null)
                {
                    string recordName = (fileRecord is ECMFileUploadRecord) ? "ECMFileUploadRecord" :
                        "FileUploadRecord";
                    // The map key uses the uppercased record type, for example
                    // "ECMFILEUPLOADRECORD@55", to find any record this commit added for the same
                    // id.
                    string recMapKey = getKeyEntitiesMap(recordName, fileRecord.getId());
                    MapEntityElement<IFileUploadRecord> mel = entitiesMap.GetAsRecord(recMapKey);
                    if (mel != null)
                    {
                        // A record added in this commit is removed from the map so it is never
                        // persisted. One that was already stored is flagged deleted, so
                        // persistECMRecord and the other persist methods skip it.
                        if (mel.isNew())
                        {
                            //Never persisted, so remove from history log
                            entitiesMap.Remove(recMapKey);
                        }
                        else
                        {
                            //It's  a delete but operated from history log
                            mel.setDeleted(true);
                        }
                    }
                }
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        private void removeRelatedEntity(CEntity ent, string relationName, long pkDeleted, EntitiesMap entitiesMap, bool deleteEntity, DependencyManager dependencyManager)
        {
            CFact fact = ent.Facts[relationName];
            fact.Refresh();

            object deletedSurrogateKey = pkDeleted;
            CEntity cEntClass = CEntityManager.GetEntity((int)fact.IdRightEntity);
            string entKeyChild = getKeyEntitiesMap(cEntClass.Name, pkDeleted);
            // The child element is marked deleted only when deleteEntity is true. A child missing
            // from both the map and storage comes back null, and the relation itself is then left
            // untouched.
            CEntity childEntity = MarkChildEntityAsDeleted(entitiesMap, deleteEntity, (int)fact.IdRightEntity, deletedSurrogateKey, entKeyChild);

            // Uploads need to be handled first since removing an entity from mxm relation will check for existence of 
            // upload file with that entity as parent
            if (deleteEntity)
            {
                RemoveDependencies(dependencyManager, entitiesMap, cEntClass.Name, pkDeleted);
                MarkAsDeletedUploadsForDeletedRecord((int)fact.IdRightEntity, pkDeleted, entitiesMap);
            }

            if (childEntity == null)
                return;

            // Many-to-many relations drop the child from the fact list. Single-to-multiple
            // relations either clear the child's many-to-many links (delete) or null its parent
            // key (detach). Other relation types do the same, but only when the child is in the
            // fact's list.
            if (fact.RelationType == FactRelationType.Multiple_Multiple)
            {
                if (fact.ChildEntities.Exists(deletedSurrogateKey) && childEntity.SurrogateKeyValue != null)
                {
                    fact.ChildEntities.Remove(deletedSurrogateKey);
                }
            }
            else if (fact.RelationType == FactRelationType.Single_Multiple)
            {
                if (deleteEntity)
                {
                    //Check if childEntity has any MxM relation
                    if (EntityHasMxMRelations(childEntity))
                    {
                        if (fact.ChildEntities.Exists(deletedSurrogateKey) && childEntity.SurrogateKeyValue != null)
                        {
                            RemoveEntityFromFactsMxM(childEntity);
                        }
                    }
                }
                else
                {
                    // Detaching without deleting sets the child's source attribute to null, so
                    // after the update the child no longer points at this parent.
                    childEntity.Attributes[fact.Source].Value = null;
                }

                fact.Refresh();
            }
            else
            {
                if (fact.ChildEntities.Exists(deletedSurrogateKey) && childEntity.SurrogateKeyValue != null)
                {
                    if (deleteEntity)
                    {
                        RemoveEntityFromFactsMxM(childEntity);
                    }
                    else
                    {
                        childEntity.Attributes[fact.Source].Value = null;
                    }

                    fact.Refresh();
                }
            }
        }

        private void MarkAsDeletedUploadsForDeletedRecord(int idParentEntity, long idSurrogateKey, EntitiesMap entitiesMap)
        {
            // Every FileUploadRecord in the map whose parent has this entity id and surrogate key
            // is flagged deleted, so it is not persisted after its parent is deleted. Records of
            // other types are not checked.
            foreach (MapEntityElement<IFileUploadRecord> element in entitiesMap.Records())
            {
                object recordObject = element.getEntity();
                if (recordObject is FileUploadRecord)
                {
                    var upload = (FileUploadRecord)recordObject;
                    int parentIdEntity = upload.getParentEntity().getIdEnt();
                    if (idParentEntity == parentIdEntity && upload.getParentEntity().getId() == idSurrogateKey)
                    {
                        element.setDeleted(true);
                    }
                }
            }
        }

        private static CEntity MarkChildEntityAsDeleted(EntitiesMap entitiesMap, bool deleteEntity, int idEntity,
            object deletedSurrogateKey, string entKeyChild)
        {
            // A child already in the map is reused, and its deleted flag changes only when
            // deleteEntity is true. A child found only in storage is added as not new with the
            // deleteEntity flag. In all other cases null is returned.
            CEntity relatedEntity = null;
            MapEntityElement<CEntity> relEntity = entitiesMap.GetAsEntity(entKeyChild);
            if (relEntity != null)
            {
                relatedEntity = relEntity.getEntity();

                if (deleteEntity)
                {
                    relEntity.setDeleted(true);
                }
            }
            else if (CEntityManager.ExistsEntityInstanceFast(idEntity, deletedSurrogateKey))
            {
                relatedEntity = CEntityManager.GetEntity(idEntity, deletedSurrogateKey);

                entitiesMap.AddOrSet(entKeyChild, new MapEntityElement<CEntity>(relatedEntity, false, deleteEntity));
            }
            return relatedEntity;
        }

        private void applyDeleteEntity(CEntity ent, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {
            // The entity's own key is rebuilt from its name and surrogate key so the same element
            // in the map is marked deleted.
            string keyChild = getKeyEntitiesMap(ent.Name, Convert.ToInt64(ent.SurrogateKeyValue));
            CEntity childEntity = MarkChildEntityAsDeleted(entitiesMap, true, ent.Id, ent.SurrogateKeyValue, keyChild);

            // Entities that this entity's actions brought into the map are removed before anything
            // is persisted.
            RemoveDependencies(dependencyManager, entitiesMap, ent.Name, Convert.ToInt64(ent.SurrogateKeyValue));

            RemoveEntityFromFactsMxM(childEntity);
        }

        private static void RemoveEntityFromFactsMxM(CEntity childEntity)
        {
            foreach (DictionaryEntry loFactEntry in childEntity.Facts)
            {
                // Only many-to-many facts are emptied; other facts keep their children.
                CFact factE = (CFact)loFactEntry.Value;
                factE.Refresh();
                if (factE.RelationType == FactRelationType.Multiple_Multiple)
                {
                    // The count is taken once and index 0 is removed each time, because every
                    // removal shifts the list. Three children give three removals from index 0,
                    // leaving the list empty.
                    for (int a = factE.ChildEntities.Count, x = 0; x < a; x++)
                    {
                        CEntity cEnt = factE.ChildEntities.GetByIndex(0);
                        factE.ChildEntities.Remove(cEnt.SurrogateKeyValue);
                        factE.Refresh();
                    }
                }
            }
        }

        private static bool EntityHasMxMRelations(CEntity entity)
        {
            // Returns on the first many-to-many fact. An entity without facts returns false.
            foreach (DictionaryEntry loFactEntry in entity.Facts)
            {
                if (((CFact)loFactEntry.Value).RelationType == FactRelationType.Multiple_Multiple)
                {
                    return true;
                }
            }
            return false;
        }

        private void RemoveDependencies(DependencyManager dependencyManager, EntitiesMap entitiesMap,
            string entityName, long entityPk)
        {
            // Each child that the dependency manager lists for this entity is removed from both
            // the entity map and the record map by its rebuilt key. An entity with no dependencies
            // is left as it is.
            Dependency dep = dependencyManager.getDependencies(entityName, entityPk);
            if (dep != null)
            {
                foreach (Dependency.ChildEntity child in dep.getChildEntities())
                {
                    string childKeyEntMap = getKeyEntitiesMap(child.entName, child.key);
                    entitiesMap.Remove(childKeyEntMap);
                }
            }
        }

        private void addRelatedEntity(ScopeAction action, CEntity ent, string relationName, long pkAdded, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {
            try
            {
                CFact fact = ent.Facts[relationName];

                // Many-to-many children are added to the fact's list only if not already present,
                // so repeating an add action does not duplicate them.
                if (fact.RelationType.Equals(FactRelationType.Multiple_Multiple))
                {
                    CEntity childEntity = (CEntity)getCEntity(fact.RightEntity.Name, pkAdded, true, entitiesMap);
                    dependencyManager.addDependency(childEntity.Name, pkAdded, action);

                    fact.Refresh();
                    if (!fact.ChildEntities.Exists(childEntity))
                    {
                        fact.ChildEntities.Add(childEntity);
                    }
                }
                else
                {
                    // Other relation types link the child by writing this entity's surrogate key
                    // into the child's source attribute.
                    CEntity childEntity = (CEntity)getCEntity(fact.RightEntity.Name, pkAdded, true, entitiesMap);
                    dependencyManager.addDependency(childEntity.Name, pkAdded, action);
                    childEntity.Attributes[fact.Source].Value = ent.SurrogateKeyValue;
                    fact.Refresh();
                }
            }
            catch (EntityNotFoundException ex)
            {
                throw new ArgumentException("The entity was not found and Prirenor was not able to create it.", ex);
            }
        }

        private object getPropertyDestination(CEntity ent, string propertyName)
        {
            // Attribute names take priority over fact names: the method-name form of the name is
            // tried first, then the attribute-name form. Only if no attribute matches are facts
            // searched. null means the property is neither.
            propertyName = BAPropertyUtils.getPropertyMethodName(propertyName);

            if (!ent.Attributes.ContainsKey(propertyName))
            {
                propertyName = BAPropertyUtils.getPropertyAttributeName(propertyName);
            }
            if (ent.Attributes.ContainsKey(propertyName))
            {
                return ent.Attributes[propertyName];
            }
            else
            {
                if (!ent.Facts.ContainsKey(propertyName))
                {
                    propertyName = BAPropertyUtils.getPropertyMethodName(propertyName);
                }
                if (ent.Facts.ContainsKey(propertyName))
                {
                    return ent.Facts[propertyName];
                }
            }
            return null;
        }

        private void setAttributeValue(CAttribute attrib, object value, object oldValue)
        {
            // Upload attributes store only whether files are attached: 1 for a non-empty
            // ArrayList, and 0 for an empty list, null or any other type.
            if (attrib.AttributeType.IsFileUpload || attrib.AttributeType.IsImageUpload)
            {
                ArrayList attachments = value as ArrayList;

                attrib.Value = (attachments != null && attachments.Count > 0) ? 1 : 0;
                return;
            }
            object oldActualValue = attrib.Value;
            // A DBNull current value is treated as null, which never raises a concurrency warning.
            if (oldActualValue is DBNull)
            {
                oldActualValue = null;
            }

            //Agregar validación por configuración para determinar si se realiza la validación de la concurrencia o no,
            //en caso de realizarse la validación, levantar alerta.
            string concurrencyOn = Prirenor.Settings.CSettingsFactory.Settings["EnableConcurrencyWarnings"];
            // A warning is written when the current value differs from the value the action
            // expected, both by Equals and by furtherCompare. The new value is set either way, so
            // the warning does not block the change.
            if (concurrencyOn != null && concurrencyOn == "1" && oldActualValue != null && (!oldActualValue.Equals(oldValue) && !furtherCompare(oldActualValue, oldValue)))
            {
                string warning = "The old value does not match with the current value, there's a concurrency error.\r\n\r\n" +
                    String.Format("Old Value: {0}\r\n", oldValue) +
                    String.Format("Expected current value:{0}\r\n", oldActualValue) +
                    String.Format("New value: {0}\r\n", value) +
                    String.Format("Entity: {0}\r\n", attrib.IdEnt) +
                    String.Format("Attrib: {0} ({1})\r\n", attrib.Name, attrib.Id) +
                    getAditionalInformation();

                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(warning, System.Diagnostics.EventLogEntryType.Warning);
            }

            attrib.Value = value;
        }

        private bool furtherCompare(object a, object b)
        {
            // Handles matches that Equals misses. Boxed numbers of different types compare as
            // doubles, so int 5 and long 5 match, as do 7 and 7.0m. An entity matches an int equal
            // to its id.
            if (a == null || b == null)
            {
                return false;
            }

            if (isNumeric(a) && isNumeric(b))
            {
                a = Convert.ToDouble(a);
                b = Convert.ToDouble(b);
                return a.Equals(b);
            }

            EntityManager.Entities.BaseEntity beA = a as EntityManager.Entities.BaseEntity;
            if (beA != null)
            {
                if (b is int)
                {
                    return (beA.getId() == (int)(b));
                }
                else if (b is int?)
                {
                    return (beA.getId() == (int?)(b));
                }
            }

            EntityManager.Entities.BaseEntity beB = b as EntityManager.Entities.BaseEntity;
            if (beB != null)
            {
                if (a is int)
                {
                    return ((int)(a) == beB.getId());
                }
                else if (a is int?)
                {
                    return ((int?)(a) == beB.getId());
                }
            }

            return false;
        }

        private bool isNumeric(object a)
        {
            // float is not in the list. A boxed double passes through the double? test.
            return (a is byte
                    || a is sbyte
                    || a is short
                    || a is ushort
                    || a is int
                    || a is uint
                    || a is long
                    || a is ulong
                    || a is ulong
                    || a is double?
                    || a is decimal);
        }

        private string getAditionalInformation()
        {
            string additionalInfo = "";
            // Each of the five operation-cache values falls back to 0 when missing or null. They
            // are labelled as case, workitem, task, user and rule ids in the warning text.
            int idCase = Prirenor.UtilCommon.UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CCID", "0"), 0);
            long idWorkitem = Prirenor.UtilCommon.UtilCommons.NullToLong(CCacheManager.OperationCache.GetData("CWI", "CWI"), 0);
            int idTask = Prirenor.UtilCommon.UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CTI", "CTI"), 0);
            int idUser = Prirenor.UtilCommon.UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CUS", "CUS"), 0);
            int idRule = Prirenor.UtilCommon.UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CRI", "CRI"), 0);

            additionalInfo += "\r\n---------Aditional Information -----------" +
                "\r\nidCase = " + idCase +
                "\r\nidWorkitem = " + idWorkitem +
                "\r\nidTask = " + idTask +
                "\r\nidUser = " + idUser +
                "\r\nidRule = " + idRule;
            return additionalInfo;
        }

        private void setFactValue(ScopeAction action, CEntity ent, CFact fact, object value, object oldValue, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {

            // Both values must be ArrayLists of BaseEntity, or the casts throw. When the new list
            // is null, nothing is added or removed.
            ArrayList attachments = (ArrayList)value;
            ArrayList oldAttachments = (ArrayList)oldValue;

            ArrayList entitiesToAdd = new ArrayList();
            ArrayList entitiesToRemove = new ArrayList();

            // The lists are compared by id. Old ids [1, 2] with new ids [2, 3] add 3 and remove 1,
            // and 2 is left unchanged.
            if (attachments != null)
            {
                foreach (EntityManager.Entities.BaseEntity newChild in attachments)
                {
                    bool contains = false;
                    if (oldAttachments != null)
                    {
                        foreach (EntityManager.Entities.BaseEntity oldChild in oldAttachments)
                        {
                            long idNewChild = newChild.getId();
                            long idOldChild = oldChild.getId();
                            if (idNewChild == idOldChild)
                            {
                                contains = true;
                                break;
                            }
                        }
                    }
                    if (!contains)
                    {
                        entitiesToAdd.Add(newChild);
                    }
                }
                if (oldAttachments != null)
                {
                    foreach (EntityManager.Entities.BaseEntity oldChild in oldAttachments)
                    {
                        bool contains = false;
                        foreach (EntityManager.Entities.BaseEntity newChild in attachments)
                        {
                            long idNewChild = newChild.getId();
                            long idOldChild = oldChild.getId();
                            if (idNewChild == idOldChild)
                            {
                                contains = true;
                                break;
                            }
                        }
                        if (!contains)
                        {
                            entitiesToRemove.Add(oldChild);
                        }
                    }
                }
            }

            foreach (object childId in entitiesToRemove)
            {
                long tentity = ((BaseEntity)childId).getId();
                try
                {
                    // Removed children are loaded without creating them, and a child that no
                    // longer exists is skipped through the catch.
                    CEntity cEntDel = (CEntity)getCEntity(fact.RightEntity.Name, tentity, false, entitiesMap);
                    if (fact.RelationType.Equals(FactRelationType.Single_Multiple))
                    {
                        // This key is built by hand and matches getKeyEntitiesMap only because
                        // entity names carry no namespace here.
                        string keyChildRemoveMap = cEntDel.Name.ToUpper() + DIVIDE_KEY + tentity;
                        MapEntityElement<CEntity> tent = entitiesMap.GetAsEntity(keyChildRemoveMap);
                        if (tent != null)
                        {
                            // For single-to-multiple relations the child itself is flagged
                            // deleted, or added to the map as an existing, deleted element.
                            tent.setDeleted(true);
                        }
                        else
                        {
                            entitiesMap.AddOrSet(keyChildRemoveMap, new MapEntityElement<CEntity>(cEntDel, false, true));
                        }
                    }
                    else
                    {
                        // For other relation types only the link in the fact's child list is
                        // removed; the child entity stays.
                        if (fact.ChildEntities.ContainsKey(cEntDel.SurrogateKeyValue))
                        {
                            fact.ChildEntities.Remove(cEntDel.SurrogateKeyValue);
                            fact.Refresh();
                        }
                    }

                }
                catch (EntityNotFoundException)
                {
                    continue;
                }
            }

            // Additions run after removals, each through addRelatedEntity, which records the
            // dependency and links the child.
            foreach (object entityId in entitiesToAdd)
            {
                long tentity = ((BaseEntity)entityId).getId();
                addRelatedEntity(action, ent, fact.Name, tentity, entitiesMap, dependencyManager);
            }
        }

        private void applyEntityAttribute(ScopeAction action, object entity, string propertyName, object value, object oldValue, EntitiesMap entitiesMap, DependencyManager dependencyManager)
        {
            // getCEntity can return an upload record instead of a CEntity. Such records take the
            // new value through SetPropertyValue, and any failure is wrapped.
            FileUploadRecord fileUploadEntity = entity as FileUploadRecord;
            if (fileUploadEntity != null)
            {
                try
                {
                    fileUploadEntity.SetPropertyValue(propertyName, value);
                }
                catch (Exception ex)
                {
                    throw new PrireNorRuntimeException(ex);
                }
            }
            else //CEntity
            {
                CEntity ent = (CEntity)entity;

                // Condition for parametric only entities disabled property
                if (!AddPropertyDisabledOnlyParametricEntity(propertyName, value, ent))
                {
                    SetEntityAttibute(action, propertyName, value, oldValue, entitiesMap, dependencyManager, ent);
                }
            }
        }

        private void SetEntityAttibute(ScopeAction action, string propertyName, object value, object oldValue,
            EntitiesMap entitiesMap, DependencyManager dependencyManager, CEntity ent)
        {

            // Action cascades values as Id on BaseEntity
            BaseEntity tent = value as BaseEntity;
            // A BaseEntity value is reduced to a key before it is stored: a LetterUploadRecord
            // gives its template id, and any other entity gives its id.
            if (tent != null)
            {
                var tentFileUploadRecord = value as LetterUploadRecord;
                if (tentFileUploadRecord != null)
                {
                    value = tentFileUploadRecord.getIdTemplate();
                }
                else
                {
                    value = tent.getId();
                }
            }

            // System attributes are set directly and skip the attribute and fact resolution below.
            if (ent.SystemAttributes.ContainsKey(propertyName))
            {
                ent.SetSystemAttributeValue(propertyName, value);
                return;
            }

            //The framework expects property begining with uppercase.

            object attrDestionation = getPropertyDestination(ent, propertyName);

            CAttribute attribute = attrDestionation as CAttribute;
            if (attribute != null)
            {
                if (value != null)
                {
                    CAttribute tattrib = attribute;
                    // For an attribute that references another entity, the referenced instance is
                    // loaded or created in the map. The action is passed along so a new
                    // virtualized instance is linked to this action's entity.
                    if (tattrib.IdRelatedEntity > 0)
                    {
                        string relatedEntityClass = tattrib.RelatedEntity.Name;
                        getCEntity(relatedEntityClass, Convert.ToInt64(value), true, entitiesMap, false, false, action);
                    }
                }
                setAttributeValue(attribute, value, oldValue);

                // The same attribute can also be held under its id, and that copy is set too so
                // lookups by name and by id agree.
                if (ent.AttributesID.ContainsKey(attribute.Id))
                {
                    setAttributeValue(ent.AttributesID[attribute.Id], value, oldValue);
                }
            }
            else if (attrDestionation is CFact)
            {
                setFactValue(action, ent, (CFact)attrDestionation, value, oldValue, entitiesMap, dependencyManager);
                ((CFact)attrDestionation).Refresh();
            }
        }

        private bool AddPropertyDisabledOnlyParametricEntity(string propertyName, object value, CEntity ent)
        {
            var hasBeenProcessed = false;
            // If the propertyName is disabled
            if (propertyName == "disabled")
            {
                // Set disabled property to false when value is empty
                // The value can be empty when you enable the attributer for parametric entity action in case the default value is disabled.
                if (value != null)
                    ent.Disabled = (bool)value;

                hasBeenProcessed = true;
            }
            return hasBeenProcessed;
        }

        private ECMFileUploadRecord updateFileUploadProperties(ECMFileUploadRecord eCMFileUploadRecord)
        {
            Dictionary<string, ECMFileUploadMetadata> metadata = eCMFileUploadRecord.getMetadata();
            if (metadata != null)
            {
                try
                {
                    // For each metadata entry with an xpath, the value is read from the scope at
                    // that xpath combined with the record's metadata context. Entries without an
                    // xpath keep their own value. The scope must implement IXPathable, or the cast
                    // throws.
                    System.Collections.IEnumerator enumerator = (System.Collections.IEnumerator)metadata.Keys.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        string key = (string)enumerator.Current;
                        ECMFileUploadMetadata metaData = metadata[key];
                        string xpath = metaData.getXpath();
                        if (!string.IsNullOrEmpty(xpath))
                        {
                            string newXpath = XPathUtil.ConcatXPath(eCMFileUploadRecord.getMetadataXPathContext(), xpath);
                            object val = ((PrireNor.PAL.IXPathable)scope).getXPath(newXpath);
                            metaData.setValue(val);
                        }
                        else
                        {
                            metaData.setValue(metaData.getValue());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading metadata, including an invalid xpath, is wrapped
                    // as a runtime exception.
                    throw new PrireNorRuntimeException(ex);
                }
            }

            return eCMFileUploadRecord;
        }

        private void persistECMRecord(ECMFileUploadRecord ecmFileUploadRecord, bool isNew, bool isDeleted)
        {
            if (!isDeleted)
            {
                PrireNor.EntityManager.Entities.DA.IFileUploadDA fileDA = PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA(ecmFileUploadRecord.getIdContentType());
                // Metadata is refreshed from the scope only for new records or records whose
                // metadata changed; other records are persisted with the values they have.
                if (isNew || ecmFileUploadRecord.isMetadataModified())
                {
                    ecmFileUploadRecord = updateFileUploadProperties(ecmFileUploadRecord);
                }
                fileDA.persistUploadRecord(ecmFileUploadRecord);
            }
        }

        private void persistFileUploadRecord(FileUploadRecord fileUploadRecord, bool isNew, bool isDeleted)
        {
            // Deleted records are not written. Plain file records use the default data access,
            // unlike ECM records, which use one chosen by content type.
            if (!isDeleted)
            {
                PrireNor.EntityManager.Entities.DA.IFileUploadDA fileDA = PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA();
                fileDA.persistUploadRecord(fileUploadRecord);
            }
        }

        private void persistLetterUploadRecord(LetterUploadRecord letterUploadRecord, bool isNew, bool isDeleted)
        {
            // Same rule as persistFileUploadRecord: letter records flagged deleted are not
            // written.
            if (!isDeleted)
            {
                PrireNor.EntityManager.Entities.DA.IFileUploadDA fileDA = PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA();
                fileDA.persistUploadRecord(letterUploadRecord);
            }
        }

        /// <summary>
        /// Order the notAddedEntities in paramater.
        /// The order is handled by virtualizedEntitiesParentsDictionary.
        /// </summary>
        private Dictionary<string, MapEntityElement<CEntity>> OrderEntitiesMap(Dictionary<string, MapEntityElement<CEntity>> notAddedEntities)
        {
            Dictionary<string, MapEntityElement<CEntity>> aux = new Dictionary<string, MapEntityElement<CEntity>>();
            List<string> keys = new List<string>();

            // A pending virtualized child is placed before its pending parent. For example,
            // pending [ORDER@3, CUSTOMER@9] with CUSTOMER@9 → ORDER@3 becomes [CUSTOMER@9,
            // ORDER@3].
            foreach (KeyValuePair<string, MapEntityElement<CEntity>> kvp in notAddedEntities)
            {
                // A key already placed as some child's parent is skipped, so each key appears in
                // the result exactly once.
                if (keys.Contains(kvp.Key)) continue;
                if (this.virtualizedEntitiesParentsDictionary.ContainsKey(kvp.Key))
                {
                    string parent = this.virtualizedEntitiesParentsDictionary[kvp.Key];
                    if (notAddedEntities.ContainsKey(parent))
                    {
                        keys.Add(kvp.Key);
                        if (keys.Contains(parent))
                        {
                            // The parent is removed and appended again, so it always ends up after
                            // the child that named it, even if it was placed earlier.
                            keys.Remove(parent);
                        }
                        keys.Add(parent);
                    }
                    else
                    {
                        keys.Add(kvp.Key);
                    }
                }
                else
                {
                    keys.Add(kvp.Key);
                }
            }

            foreach (string key in keys)
            {
                aux.Add(key, notAddedEntities[key]);
            }

            return aux;
        }

		/// <summary>
		/// Keeps entities and upload records in separate dictionaries that share one key space. A
		/// key used for one kind must not be read as the other.
		/// </summary>
		internal class EntitiesMap
		{
            /// <summary>
            /// AddOrSet replaces any existing element, which is how hierarchy aliases and
            /// re-registered records overwrite earlier entries.
            /// </summary>
            internal void AddOrSet(string key, PersistenceManagerLog.MapEntityElement<CEntity> mapEntityElement)
            {
				_entitiesMap[key] = mapEntityElement;
            }

			internal bool ContainsKey(string key)
			{
				// True when the key is in either dictionary. getCEntity relies on this so an
				// upload record is not loaded a second time as an entity.
				return _entitiesMap.ContainsKey(key) || _recordsMap.ContainsKey(key);
			}

			internal void AddOrSet(string key, PersistenceManagerLog.MapEntityElement<IFileUploadRecord> mapEntityElement)
			{
				_recordsMap[key] = mapEntityElement;
			}

            internal IEnumerable<PersistenceManagerLog.MapEntityElement<CEntity>> Entities()
            {
                return _entitiesMap.Values;
            }

			internal IEnumerable<PersistenceManagerLog.MapEntityElement<IFileUploadRecord>> Records()
			{
				return _recordsMap.Values;
			}

            /// <summary>
            /// Must exist an entity with the provided key else exception.
            /// </summary>
            internal PersistenceManagerLog.MapEntityElement<CEntity> GetAsEntity(string entKey)
            {
                // Returns null when the key is in neither dictionary, and throws only when the key
                // belongs to an upload record.
                PersistenceManagerLog.MapEntityElement<CEntity> ret;
                if (_entitiesMap.TryGetValue(entKey, out ret))
                {
                    return ret;
                }
                else
                {
                    if (_recordsMap.ContainsKey(entKey))
                    {
                        throw new Exception("Invalid Key Use - AsEntity");
                    }
                    return null;
                }
            }

            /// <summary>
            /// Must exist an record with the provided key else exception.
            /// </summary>
            internal PersistenceManagerLog.MapEntityElement<IFileUploadRecord> GetAsRecord(string recordKey)
            {
                // Returns null when the key is in neither dictionary, and throws only when the key
                // belongs to an entity.
                PersistenceManagerLog.MapEntityElement<IFileUploadRecord> ret;
                if (_recordsMap.TryGetValue(recordKey, out ret))
                {
                    return ret;
                }
                else
                {
                    if (_entitiesMap.ContainsKey(recordKey))
                    {
                        throw new Exception("Invalid Key Use - AsRecord");
                    }
                    return null;
                }
            }

            internal void Remove(string key)
            {
                // Removes the key from both dictionaries. A missing key is a no-op.
                _entitiesMap.Remove(key);
                _recordsMap.Remove(key);
            }

            internal Dictionary<string, PersistenceManagerLog.MapEntityElement<CEntity>> EntitiesAsDictionaryList()
            {
                // Returns the live dictionary, not a copy. internal_apply iterates a sorted array
                // of it so lookups into it during the loop stay valid.
                return this._entitiesMap;
            }

            private Dictionary<string, PersistenceManagerLog.MapEntityElement<CEntity>> _entitiesMap = new Dictionary<string, PersistenceManagerLog.MapEntityElement<CEntity>>();

			private Dictionary<string, PersistenceManagerLog.MapEntityElement<IFileUploadRecord>> _recordsMap = new Dictionary<string, PersistenceManagerLog.MapEntityElement<IFileUploadRecord>>();

            internal object GetEntityAsAny(string key)
            {
                PersistenceManagerLog.MapEntityElement<CEntity> entityFound;
                // Entities are checked before records. Because the key space is shared, at most
                // one of the two matches.
                if (_entitiesMap.TryGetValue(key, out entityFound))
                {
                    return entityFound.getEntity();
                }

                PersistenceManagerLog.MapEntityElement<IFileUploadRecord> recordFound;
                if (_recordsMap.TryGetValue(key, out recordFound))
                {
                    return recordFound.getEntity();
                }

                return null;
            }

            internal bool IsElementNew(string key)
            {
                PersistenceManagerLog.MapEntityElement<CEntity> entityFound;
                if (_entitiesMap.TryGetValue(key, out entityFound))
                {
                    // A key in neither dictionary counts as not new, so applyEntityAction records
                    // no dependency for it.
                    return entityFound.isNew();
                }

                PersistenceManagerLog.MapEntityElement<IFileUploadRecord> recordFound;
                if (_recordsMap.TryGetValue(key, out recordFound))
                {
                    return recordFound.isNew();
                }

                return false;
                
            }

            internal PersistenceManagerLog.MapEntityElement<CEntity> GetAsEntityOrNull(string key)
            {
                PersistenceManagerLog.MapEntityElement<CEntity> entity;
                // Unlike GetAsEntity, this never throws for a key that belongs to an upload
                // record.
                if (_entitiesMap.TryGetValue(key, out entity))
                {
                    return entity;
                }
                else
                {
                    return null;
                }
            }
		}

		/// <summary>
		/// Holds one map entry: the object plus its new, deleted and commit flags. Only the deleted
		/// flag can change after construction.
		/// </summary>
		internal class MapEntityElement<T> where T : class
		{
            public MapEntityElement(T ent, bool isNew, bool isDeleted)
            {
                // This constructor leaves doCommit at its default of true, so the element is
                // persisted.
                this.ent = ent;
                this.isnew = isNew;
                this.isdeleted = isDeleted;
            }

            //Do Commit forced
            public MapEntityElement(T ent, bool isNew, bool isDeleted, bool doCommit)
            {
                // Used with doCommit false for ancestor aliases, so UpdateEntityByElement skips
                // them and only the instance's own key is persisted.
                this.ent = ent;
                this.isnew = isNew;
                this.isdeleted = isDeleted;
                this.docommit = doCommit;
            }

			public T getEntity()
			{
				return ent;
			}

            public bool isNew()
            {
                return isnew;
            }

            public bool isDeleted()
            {
                return isdeleted;
            }

			public void setDeleted(bool deleted)
			{
				// Flagging an element deleted turns an update into a delete for existing entities.
				// For new entities and for upload records, it keeps them from being written.
				isdeleted = deleted;
			}

            internal bool doCommit()
            {
                return this.docommit;
            }

			private T ent;

            private bool isnew;

            private bool isdeleted;

            //Entity Commit control flag
            private bool docommit = true;
		}
	}
}
