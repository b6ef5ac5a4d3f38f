/*
 * Keeps entity instances in an external source reached through custom provider classes, alongside
 * a local row that holds the surrogate key, business key, instance cache date and virtual status.
 * Adds, updates and deletes go to the external source first through a transactional provider and a
 * virtualization DA. The returned columns are then merged and mapped back into attribute changes,
 * which the entity DA facade applies to the local row. Reads come from the local instance cache
 * while it is fresh; otherwise they come from the external source, falling back to stored values
 * when the external read reports the row missing. A flag in the operation cache decides whether
 * each call commits or rolls back its own external transaction or leaves that to an enclosing
 * global transaction.
 */
using Prirenor.Injection;
using Prirenor.Interfaces.Entities;
using Prirenor.Metadata.Provider;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Implementation;
using PrireNor.EntityManager.Implementation.Adapters;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using PrireNor.EntityManager.SharedMD;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using Prirenor.Metadata.Assembly;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Overrides the base entity's read, write and key hooks. m_eVirtualStatus, BusinessKey and
    /// m_bNewClassInstanceCache are shared by the methods below, and each write or read path
    /// updates some of them before returning.
    /// </summary>
    internal sealed class CEntityClassInterface : EntityClassInterfaceMetadataBase
    {
        /// <summary>
        /// Initialize the object using the Identificator of the target entity
        /// </summary>
        /// <param name="idEntity">Identificator of the target Entity</param>
        internal CEntityClassInterface(int idEntity)
            : base(idEntity)
        {
            // Built once per instance from the key attribute metadata and mapping. AddEntity and
            // the read paths pass this metadata to the key builder, so it must exist before any of
            // them run.
            this.BusinessKeyMetadata = _keyFacadeBuilder.Value.BuildMetadata(((IMetadataEntity)this).KeyAttributesMetadata, this.BusinessKeyMapping);
        }

        /// <summary>
        /// Static, so one lock is shared by every instance. It serializes only the get-or-add of
        /// the deployment state in the global cache. The rebuild itself is guarded by a lock on
        /// that state object.
        /// </summary>
        static readonly object LockObject = new object();

        /// <summary>
        /// Checks if a instance exists using virtualized methods, and caches the result
        /// </summary>
        public override bool ExistsEntityInstanceFast(object surrogateKeyValue)
        {
            // Delegates entirely to the DA facade, passing this entity so the facade can read its
            // virtualization metadata.
            return _entityDAFacade.Value.ExistsEntityInstanceVirtual(this, surrogateKeyValue);
        }

        public override DataTable GetIndices(string sEntIndex, string sSource)
        {
            // Pure pass-through to the DA facade; both arguments are forwarded unchanged.
            return _entityDAFacade.Value.GetIndices(sEntIndex, sSource);
        }

        internal override bool IsVirtualized
        {
            // A replicated entity is never treated as virtualized, and any entity that is not
            // replicated always is.
            get { return !this.Replicated; }
        }

        /// <summary>
        /// Formats and Validates before remove a record
        /// </summary>
        /// <returns>true if the records has been deleted.</returns>
        protected override bool DeleteEntity()
        {
            //Checks external source
            bool bResult = false;
            ITransactionalProvider<ICustomProviderDA> provider = null;
            try
            {
                // The external delete runs only when the instance is known to exist in the
                // external source. In any other state only the local row is removed below, bResult
                // stays false, and the method returns false even though the local delete ran.
                if (this.m_eVirtualStatus == InstanceVirtualStatus.FoundInExtSrc)
                {
                    // Overwritten through the ref parameter. The provider factory reports whether
                    // it had to create a new provider.
                    bool bJustCreated = true;
                    provider = GetTransactionalCustomProvider(
                        this.AssemblyProviderName,
                        this.ClassProviderName,
                        this.GuidAssemblyClass,
                        this.ProviderName,
                        this.GuidProvider,
                        ref bJustCreated);

                    // Called here before any transaction is opened. If this call or the next one
                    // throws, the finally block still disposes the provider.
                    var customProviderDA = provider.Provider;

                    ICustomVirtualizationDA customEntityDA = CEntityAssemblyManager.GetCustomVirtualizationDAClass(customProviderDA
                        , new Assembly()
                        {
                            CatalogName = this.AssemblyEntityName
                        }, this.ClassEntityName, this.FullClassEntityName, this.EntityMetadata);


                    // A transaction is opened when each call owns its transaction, when the
                    // provider was just created, or when it has none open. Under a global
                    // transaction, a provider that already has an open transaction reuses it.
                    if (!UseGlobalTransaction() || bJustCreated || !provider.InTransaction)
                    {
                        provider.BeginTransaction();
                    }

                    try
                    {
                        bResult = customEntityDA.DeleteEntity(this.ExternalSource, CustomAdapterUtils.CustomizeKey(BusinessKey));
                        // Under a global transaction neither commit nor rollback happens here. The
                        // enclosing operation decides the outcome.
                        if (!UseGlobalTransaction())
                        {
                            provider.Commit();
                        }
                    }
                    catch (Exception)
                    {
                        if (!UseGlobalTransaction())
                        {
                            provider.Rollback();
                        }
                        // Rethrowing skips the local delete, so the local row stays when the
                        // external delete fails.
                        throw;
                    }
                }

                // Runs after a successful external delete, or directly when the instance was not
                // found in the external source.
                _entityDAFacade.Value.DeleteEntity(this, VirtualEntityMetadata.FromEntity(this));
            }
            finally
            {
                // The provider is still null when the instance was not in the external source, so
                // there is nothing to dispose.
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Updates this entity in the underlying storage
        /// </summary>
        /// <param name="htUpdateCols">to be updated</param>
        /// <param name="bDisabledChange">if true force to change the disabled attribute with the current value</param>
        /// <returns>true when it updated</returns>
        protected override bool UpdateEntity(Dictionary<string, CAttribData> htUpdateCols, bool bDisabledChange)
        {
            ITransactionalProvider<ICustomProviderDA> provider = null;
            // result starts true, but the local update below always overwrites it.
            bool result = true, bJustCreated = true;
            BusinessKeyValue oldBusinessKey = null;
            try
            {
                // Only instances present in the external source send their changes there. In every
                // other state only the local row is updated, and the current key serves as the old
                // key.
                if (this.m_eVirtualStatus == InstanceVirtualStatus.FoundInExtSrc)
                {
                    // Taken from the original changes before the external round trip, because the
                    // rebuilt changes contain only attributes that map to external columns. These
                    // local-only changes are added back afterwards.
                    var localChanges = GetLocalChanges(htUpdateCols);
                    provider = GetTransactionalCustomProvider(
                        this.AssemblyProviderName,
                        this.ClassProviderName,
                        this.GuidAssemblyClass,
                        this.ProviderName,
                        this.GuidProvider,
                        ref bJustCreated);

                    // The virtualization DA is obtained from the provider's inner DA class plus
                    // the entity's own assembly and class names.
                    ICustomVirtualizationDA virtualizationDA = CEntityAssemblyManager.GetCustomVirtualizationDAClass(provider.Provider
                        , new Assembly()
                        {
                            CatalogName = this.AssemblyEntityName
                        }, this.ClassEntityName, this.FullClassEntityName, this.EntityMetadata);

                    bool useGlobalTransaction = UseGlobalTransaction();
                    // Mapped before the transaction starts. A mapping error for a related entity's
                    // key therefore leaves the provider without an open transaction.
                    List<EntityColumn> columns = this.MapAttributeChangesToExternalColumnChanges(htUpdateCols);

                    if (!useGlobalTransaction || bJustCreated || !provider.InTransaction)
                    {
                        provider.BeginTransaction();
                    }

                    EntityOutputColumn[] result2 = null;
                    try
                    {
                        // The business key sent here still holds the pre-update values, so the
                        // external source locates the row by its old key.
                        result2 = virtualizationDA.UpdateEntity(this.ExternalSource,
                                                                        columns.ToArray(),
                                                                        CustomAdapterUtils.CustomizeKey(this.BusinessKey),
                                                                        this.GetAutoAttributeExternalSourcesWithType());
                        if (!useGlobalTransaction)
                        {
                            provider.Commit();
                        }
                    }
                    catch (Exception)
                    {
                        if (!useGlobalTransaction)
                        {
                            provider.Rollback();
                        }
                        throw;
                    }
                    // Case-insensitive so returned columns that differ only by case from the sent
                    // ones match. ToDictionary throws if two sent columns share a name.
                    var columnAffected = columns.ToDictionary(col => col.Name, col => col.Value, StringComparer.OrdinalIgnoreCase);
                    var columnResults = result2.ToDictionary(col => col.Name, col => col.Value, StringComparer.OrdinalIgnoreCase);
                    // Returned columns fill only names that were not sent, so sent values win. The
                    // merged set is mapped back to attributes, and the local-only changes are
                    // appended.
                    htUpdateCols = RebuildColumnsToProcess(ref columnAffected, columnResults, localChanges);
                    // Cloned before the key is changed, so the local update can still find the
                    // stored row by the key it had before this update.
                    oldBusinessKey = this.BusinessKey.Clone();
                    // Copies any key column present in the merged external values into the live
                    // business key.
                    this.UpdateBusinessKey(columnAffected);
                }
                else
                {
                    oldBusinessKey = this.BusinessKey.Clone();
                }

                // Runs on both branches. For instances not found externally the changes are
                // applied unchanged, and the old key equals the current one.
                result = this.UpdateEntityLocal(htUpdateCols, oldBusinessKey, bDisabledChange);
                // Values the external source generated for auto-filled attributes are written back
                // into those attributes.
                this.SetAutogeneratedAttributes(htUpdateCols);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps the provider, assembly and class identifiers into the descriptors the assembly
        /// manager expects. The global transaction flag is passed so the manager can hand back a
        /// shared provider, and bJustCreated reports whether it made a new one.
        /// </summary>
        private ITransactionalProvider<ICustomProviderDA> GetTransactionalCustomProvider(string assemblyProviderName, string classProviderName, Guid guidAssemblyClass, string providerName, Guid guidProvider, ref bool bJustCreated)
        {
            return CEntityAssemblyManager.GetTransactionalCustomProviderDAClass(new Provider()
                {
                    CatalogName = providerName,
                    Id = guidProvider
                },
                new Assembly()
                {
                    CatalogName = assemblyProviderName
                },
                new AssemblyClass()
                {
                    CatalogName = classProviderName,
                    Id = guidAssemblyClass
                }, this.ProviderMetadata, UseGlobalTransaction(), out bJustCreated);
        }

        /// <summary>
        /// Key items whose column does not appear in the dictionary keep their value. Whether a
        /// match is case-sensitive depends on the comparer of the dictionary passed in.
        /// </summary>
        private void UpdateBusinessKey(Dictionary<string, object> columnsToUpdate)
        {
            foreach (var key in this.BusinessKey)
            {
                if (columnsToUpdate.ContainsKey(key.ColumnName))
                {
                    object value = columnsToUpdate[key.ColumnName];
                    key.Value = value;
                }
            }
        }

        internal bool UpdateEntityLocal(Dictionary<string, CAttribData> htUpdateCols, BusinessKeyValue oldBusinessKey, bool bDisabledChange)
        {
            // The local update gets both the old key, used to find the row, and the changes.
            // Example: with InstanceCacheTimeOut 0 the cache date column is passed but flagged not
            // to be updated.
            return this._entityDAFacade.Value.UpdateEntity(this, oldBusinessKey, htUpdateCols, VirtualEntityMetadata.FromEntity(this),
                new DisabledColumnInfo()
                {
                    ColumnName = "dsbl" + this.Source,
                    UpdateValue = bDisabledChange,
                    Value = this.m_bDisabled
                },
                new InstanceCacheColumnInfo()
                {
                    ColumnName = "BAInstanceCacheDate",
                    UpdateValue = this.InstanceCacheTimeOut > 0,
                    Value = DateTime.Now
                }
            );
        }
        
        /// <summary>
        /// Inserts this entity in the underlying DDBB
        /// </summary>
        /// <param name="htAddCols">Attributes to be added</param>
        /// <param name="systAttribValues">Simple attributes</param>
        /// <returns>Surrogate key of the new row.</returns>
        protected override object AddEntity(Dictionary<string, CAttribData> htAddCols, Dictionary<string, SystemAttrib> systAttribValues, bool validateBK = true)
        {
            //Checks external source
            ITransactionalProvider<ICustomProviderDA> provider = null;
            object surrogateKeyValue = null;
            try
            {
                bool bJustCreated = true;
                // Excluded and auto-filled attributes never reach the external column list. The
                // external source supplies the auto-filled ones.
                List<EntityColumn> columns = MapAttributeChangesToExternalColumnChanges(htAddCols);
                Dictionary<string, CAttribData> localChanges = GetLocalChanges(htAddCols);
                var columnAffected = columns.ToDictionary(col => col.Name, col => col.Value, StringComparer.OrdinalIgnoreCase);

                // Checked against the outgoing columns before contacting the external source. An
                // invalid key means no external call and no local insert.
                bool bValid = IsBusinessKeyValid(columnAffected);
                if (bValid)
                {
                    // Built from the outgoing column values and the external source properties,
                    // because the instance has no stored key yet.
                    var businessKeyValue = _keyFacadeBuilder.Value.BuildBusinessKeyForAdding(this.BusinessKeyMetadata, columnAffected, this.ExternalSourceProperties);
                    provider = GetTransactionalCustomProvider(
                        this.AssemblyProviderName,
                        this.ClassProviderName,
                        this.GuidAssemblyClass,
                        this.ProviderName,
                        this.GuidProvider,
                        ref bJustCreated);

                    ICustomVirtualizationDA customEntityDA = CEntityAssemblyManager.GetCustomVirtualizationDAClass(provider.Provider
                        , new Assembly()
                        {
                            CatalogName = this.AssemblyEntityName
                        }, this.ClassEntityName, this.FullClassEntityName, this.EntityMetadata);

                    bool useGlobalTransaction = UseGlobalTransaction();

                    // Same rule as in DeleteEntity: a new provider, or one without an open
                    // transaction, always starts one. An open one is reused only under a global
                    // transaction.
                    if (!useGlobalTransaction || bJustCreated || !provider.InTransaction)
                    {
                        provider.BeginTransaction();
                    }

                    List<EntityOutputColumn> resultAdd = null;
                    try
                    {
                        // Copied into a list so the returned columns can be enumerated after the
                        // provider is disposed.
                        resultAdd = new List<EntityOutputColumn>(customEntityDA.AddEntity(this.ExternalSource,
                                                            columns.ToArray(),
                                                            CustomAdapterUtils.CustomizeKey(businessKeyValue),
                                                            this.GetAutoAttributeExternalSourcesWithType()));
                        if (!useGlobalTransaction)
                        {
                            provider.Commit();
                        }
                    }
                    catch (Exception)
                    {
                        if (!useGlobalTransaction)
                        {
                            provider.Rollback();
                        }
                        throw;
                    }
                    // ToDictionary throws if the external source returns two columns with the same
                    // name.
                    var columnResult = resultAdd.ToDictionary(col => col.Name, col => col.Value);

                    // Sent values take precedence over returned ones, so the merged set gains only
                    // columns the external source added, such as generated keys.
                    htAddCols = this.RebuildColumnsToProcess(ref columnAffected, columnResult, localChanges);
                    // Rebuilt from the merged columns, so key parts generated by the external
                    // source become part of the instance's key.
                    this.BusinessKey = _keyFacadeBuilder.Value.BuildFrom(this.BusinessKeyMetadata, columnAffected, this.ExternalSourceProperties);
                    // From here the instance is treated as present externally, so later updates
                    // and deletes go through the external path.
                    this.m_eVirtualStatus = InstanceVirtualStatus.FoundInExtSrc;
                }

                if (bValid)
                {
                    // The local insert runs only after a successful external insert. The surrogate
                    // key it returns is the method's result.
                    surrogateKeyValue = this.AddEntityLocal(performAdd: true, htAddCols: htAddCols, sysAttribValues: systAttribValues);
                }
                else if (!SkipVirtualEntityWithEmptyBK)
                {
                    // With the setting equal to "1", an instance with an incomplete key is skipped
                    // silently and the method returns null.
                    ThrowBusinessKeyException(this);
                }
                // Runs on every path that reaches it, including the skipped case, where htAddCols
                // still holds the caller's original changes.
                this.SetAutogeneratedAttributes(htAddCols);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

            return surrogateKeyValue;
        }

        private static bool SkipVirtualEntityWithEmptyBK
        {
            // Read from settings on every access. Only the exact string "1" enables skipping; any
            // other value, including a missing one, does not.
            get { return CSettingsFactory.Settings["SkipVirtualEntityWithEmptyBK"] == "1"; }
        }

        private static void ThrowBusinessKeyException(CEntityClassInterface entity)
        {
            string attributes = "";
            try
            {
                // Any failure while listing the key attribute names is swallowed, so the business
                // key exception below is still thrown with an empty list.
                attributes = string.Join(", ", entity.KeyAttributes.Select(a => a.Name));
            }
            catch
            {
            }
            // The doubled braces are format escapes, so the message shows the attribute list
            // between literal single braces.
            string message = string.Format("The information related to the Business Key for the Entity '{0}' is incomplete. Please validate the following attribute(s) has(ve) valid value(s): {{ {1} }}", entity.Name, attributes);
            throw new CEntityManagerException(BaseApplicationException.ENumberError.iBizKeyAttribsNull, message);
        }

        private Dictionary<string, CAttribData> RebuildColumnsToProcess(ref Dictionary<string, object> externalColumnsAffected, Dictionary<string, object> externalResults, Dictionary<string, CAttribData> localChanges)
        {
            // The order matters: merging first ensures mapping sees generated columns. Example:
            // sent {A:1}, returned {A:9, ID:42} gives {A:1, ID:42}, which is then mapped to
            // attribute changes before the local-only changes are appended.
            MergeResults(ref externalColumnsAffected, externalResults);
            Dictionary<string, CAttribData> attribChanges = MapExternalColumnChangesToAttributeChanges(externalColumnsAffected);
            attribChanges = AddLocalChanges(ref attribChanges, localChanges);
            return attribChanges;
        }

        private Dictionary<string, CAttribData> GetLocalChanges(Dictionary<string, CAttribData> htAddCols)
        {
            // Collects attributes that must be written only locally, keyed the same way as the
            // incoming changes.
            Dictionary<string, CAttribData> localCols = new Dictionary<string, CAttribData>();
            foreach (KeyValuePair<string, CAttribData> item in htAddCols)
            {
                int id = item.Value.Id;
                // Entries with a non-positive attribute id have no attribute to look up and are
                // never treated as local.
                if (id > 0)
                {
                    CAttribute attrib = m_htAttributesID[id];
                    if (attrib.ExcludeFromExternalSource)
                    {
                        localCols.Add(item.Key, item.Value);
                    }
                    /*Add the local column if the we are working in SOA*/
                    if (CCacheManager.OperationCache.GetData("SOAP", "FromSaveEntities") != null
                        && attrib.RelatedEntity != null
                        && attrib.RelatedEntity.Replicated
                        && CSOALogger.getSOALogger().FlagSOA == 1
                        && !localCols.ContainsKey(item.Key))
                    {

                        localCols.Add(item.Key, item.Value);
                    }
                }
            }
            return localCols;
        }

        private static Dictionary<string, CAttribData> AddLocalChanges(ref Dictionary<string, CAttribData> htAddCols, Dictionary<string, CAttribData> localCols)
        {
            // The same dictionary instance is extended and returned. The caller's merged changes
            // therefore receive the local-only entries in place.
            htAddCols.AddRange(localCols);
            return htAddCols;
        }


        private bool IsBusinessKeyValid(Dictionary<string, object> htAddColsValues)
        {
            // Only key attributes the caller must supply are checked. Auto-filled key attributes
            // are skipped because the external source generates them.
            foreach (CAttribute attrib in this.m_arrKeyAttribs)
            {
                if (!attrib.AutoFillFromExternalSource)
                {
                    foreach (string column in attrib.ExternalSourceAsQuotedColumnArray)
                    {
                        // GetColumnValue throws when the column is missing altogether. Only a
                        // present but empty value makes the key invalid here.
                        if (GetColumnValue(this, htAddColsValues, column).IsEmpty())
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private static void MergeResults(ref Dictionary<string, object> htAddColsValues, Dictionary<string, object> htResultAdd)
        {
            foreach (KeyValuePair<string, object> pair in htResultAdd)
            {
                // Existing entries are never overwritten. Values already sent keep priority over
                // values echoed back by the external source.
                if (!htAddColsValues.ContainsKey(pair.Key))
                {
                    htAddColsValues.Add(pair.Key, pair.Value);
                }
            }
        }

        private Dictionary<string, CAttribData> MapExternalColumnChangesToAttributeChanges(Dictionary<string, object> columnChanges)
        {
            Dictionary<string, CAttribData> changes = new Dictionary<string, CAttribData>();
            foreach (CAttribute attrib in this.m_htAttributes.Values)
            {
                object columnValue;
                bool valueExists = true;
                // Attributes excluded from the external source are skipped here. They come back
                // through the local-only changes instead.
                if (!attrib.ExcludeFromExternalSource)
                {
                    // A reference to another virtualized entity is stored locally as that entity's
                    // surrogate key. The referenced business key columns are therefore resolved to
                    // an instance first.
                    if (attrib.IdRelatedEntity > 0 && attrib.RelatedEntity.SourceType == EntitySourceType.ClassInterface)
                    {
                        valueExists = TryGetRelatedSurrogateKeyValueFromVirtualEntity(attrib, columnChanges, out columnValue);
                    }
                    else
                    {
                        // Plain attributes read only the first of their external columns, tried
                        // quoted and then unquoted.
                        valueExists = TryGetColumnValue(this, columnChanges, attrib.ExternalSourceAsQuotedColumnArray[0], out columnValue);
                    }

                    // Attributes whose value cannot be resolved produce no change entry, rather
                    // than a null entry.
                    if (valueExists)
                    {
                        changes.Add(attrib.QuotedSource, new CAttribData(attrib.ContainingEntity.Source, attrib.IdEnt, attrib.Id, columnValue, attrib.Type, attrib.MaxLength, attrib.Source, null));
                    }
                }
            }
            return changes;
        }

        /// <summary>
        /// Set the new values in the attributes that points to an External Source
        /// </summary>
        private void SetAutogeneratedAttributes(Dictionary<string, CAttribData> htAddCols)
        {
            foreach (var item in htAddCols)
            {
                int id = item.Value.Id;
                if (id > 0)
                {
                    CAttribute attrib = m_htAttributesID[id];
                    // Only auto-filled attributes take the written value. Clearing InternalChanged
                    // stops it from counting as a pending user change.
                    if (attrib.AutoFillFromExternalSource)
                    {
                        attrib.InternalValue = item.Value.Value;
                        attrib.InternalChanged = false;
                    }
                }
            }
        }

        private object AddEntityLocal(bool performAdd, Dictionary<string, CAttribData> htAddCols, Dictionary<string, SystemAttrib> sysAttribValues)
        {
            object surrogateKeyValue = null;
            // With performAdd false nothing is written and null is returned.
            if (performAdd)
            {
                // The disabled column is updated on insert only for Parameter entities; for all
                // other types its value is passed but flagged not to be updated.
                bool disabledChange = Type == EntityType.Parameter;

                try
                {
                    surrogateKeyValue = _entityDAFacade.Value.AddEntity(this, VirtualEntityMetadata.FromEntity(this),
                        new DisabledColumnInfo()
                        {
                            ColumnName = "dsbl" + this.Source,
                            UpdateValue = disabledChange,
                            Value = this.m_bDisabled
                        },
                        new InstanceCacheColumnInfo()
                        {
                            ColumnName = "BAInstanceCacheDate",
                            UpdateValue = this.InstanceCacheTimeOut > 0,
                            Value = DateTime.Now
                        },
                        htAddCols, m_bAddExplicitSurrogateKey, !m_bNewClassInstanceCache, sysAttribValues
                        );
                }
                catch (Exception e)
                {
                    // With the trace setting at "1", the message, each column entry and the stack
                    // trace go to the operation cache log before the exception is rethrown
                    // unchanged.
                    if (CSettingsFactory.Settings["TraceScopeCommitOperationOnError"] == "1")
                    {
                        CCacheManager.OperationCache.LogTemporalMessage("SCOPE-COMMIT", "Exception executing Prirenor Insert: " + e.Message);
                        CCacheManager.OperationCache.LogTemporalMessage("SCOPE-COMMIT", "==>");
                        foreach (string s in htAddCols.Keys)
                        {
                            CCacheManager.OperationCache.LogTemporalMessage("SCOPE-COMMIT", s + "->" + htAddCols[s] + ", ");
                        }
                        CCacheManager.OperationCache.LogTemporalMessage("SCOPE-COMMIT", "Stack: ==> " + e.StackTrace);
                    }
                    throw;
                }
            }
            return surrogateKeyValue;
        }

        protected override void SynchronizePrirenorInstance()
        {
            // A new instance cache entry needs a local insert. The flag is cleared afterwards so
            // the next synchronization updates instead.
            if (this.m_bNewClassInstanceCache)
            {
                SynchronizeNewInstances();
                this.m_bNewClassInstanceCache = false;
            }
            else
            {
                SynchronizeOldInstances();
            }
        }

        /// <summary>
        /// Does a Prirenor insert table although exists an External Table.  Returns Surrogate Key value for new instance.
        /// This function is only for Instance Cache and Forced Cache.
        /// </summary>
        internal object SynchronizeNewInstances()
        {
            // Every attribute sent to the external source is copied into the local row, not only
            // changed ones.
            Dictionary<string, CAttribData> htAddCols = new Dictionary<string, CAttribData>(m_htAttributes.Count);

            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                if (oAttrib.ExcludeFromExternalSource == false)
                {
                    htAddCols.Add(oAttrib.QuotedSource, CreateAttribData(oAttrib));
                }
            }
            object surrogateKeyValue = null;
            try
            {
                surrogateKeyValue = this.AddEntityLocal(true, htAddCols, this.m_systemAttributeValues);
            }
            catch (Prirenor.DA.Exceptions.IntegrityConstraintException ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(ex.Message);
                IntegrityConstraintFormat(m_arrBizKeyAttribs);
            }
            // Stored on the instance even when the insert failed with a constraint violation and
            // returned nothing.
            m_oSurrogateKeyValue = surrogateKeyValue;

            m_bNewEntity = false;
            SetAttribDefaultValues(m_htAttributes);
            SetAttribDefaultValues(htAttributesAssociatedUser);

            // Runs after the instance is marked as no longer new, once default values are set.
            UpdateCache();

            CheckSingleSingleFactIntegrity();

            return surrogateKeyValue;
        }

        internal bool SynchronizeOldInstances()
        {
            // Built the same way as in SynchronizeNewInstances, but applied as an update of the
            // existing local row.
            Dictionary<string, CAttribData> htUpdateCols = new Dictionary<string, CAttribData>(m_htAttributes.Count);

            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                if (oAttrib.ExcludeFromExternalSource == false)
                {
                    htUpdateCols.Add(oAttrib.QuotedSource, CreateAttribData(oAttrib));
                }
            }

            bool bResult = true;

            // With no attributes mapped to the external source, nothing is written and false is
            // returned.
            if (htUpdateCols.Count > 0)
            {
                try
                {

                    // The current business key serves as the old key, because synchronization does
                    // not change the key.
                    bResult = UpdateEntityLocal(htUpdateCols, this.BusinessKey, false);
                }
                catch (Prirenor.DA.Exceptions.IntegrityConstraintException ex)
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(ex.Message);
                    IntegrityConstraintFormat(m_arrBizKeyAttribs);
                }
                CheckSingleSingleFactIntegrity();
                // Only Parameter, Device and user entities, and only with the volatile cache
                // enabled, notify the global cache. The item key joins entity id and surrogate
                // key, for example "12@345".
                if ((Type == EntityType.Parameter ||
                    Type == EntityType.Device ||
                    IsUserEntity()) &&
                    CEntityManager.USE_VOLATILE_CACHE)
                {
                    CCacheManager.GlobalCache.Synchronize("EIC", string.Format("{0}@{1}", Id, SurrogateKeyValue));
                }
            }
            else
            {
                bResult = false;
            }

            // The dictionary is local to this call.
            htUpdateCols.Clear();
            return bResult;
        }

        protected override CEntity.DataTableResult GetAttributesValues(string sColList)
        {
            return GetAttributesValuesFromSource(sColList);
        }

        protected override CEntity.DataTableResult GetAttributesValuesFromDataRow(DataRow instanceRow)
        {
            // The exception message is passed as the parameter-name argument of
            // ArgumentNullException.
            if (instanceRow == null)
            {
                throw new ArgumentNullException("instanceRow must be not null");
            }
            // Clone copies only the schema, so the result holds just this one row. AcceptChanges
            // leaves it unchanged instead of added.
            var attribValues = instanceRow.Table.Clone();
            attribValues.Rows.Add(instanceRow.ItemArray);
            attribValues.AcceptChanges();

            var result = new CEntity.DataTableResult();
            result.Data = attribValues;
            result.IsLocal = false;

            // The key is taken from the supplied row, which is treated as external data, so the
            // local key table is not read.
            this.BusinessKey = _keyFacadeBuilder.Value.BuildFrom(this.BusinessKeyMetadata, instanceRow, this.ExternalSourceProperties);

            AppendExcludedAttributesToDataTable(this, ref attribValues);
            // Reaching here means the external data exists, so an unknown or deleted status is
            // moved towards found.
            UpdatInstanceVirtualStatus(false);

            return result;
        }

        /// <summary>
        /// Gets entity attribute basic info.  
        /// </summary>
        /// <param name="sColList">Columns to retrieve</param>
        /// <returns>Attribute info</returns>
        private CEntity.DataTableResult GetAttributesValuesFromSource(string sColList)
        {
            // Runs first, so the key table is rebuilt before it is read below.
            RebuildEntityKeyIfNecessary();

            // When values were already loaded, the key comes from the key attributes in memory.
            // Otherwise it comes from the local key table, which also loads the cache date and
            // virtual status that the cache check below reads.
            if (m_bValuesRetrieved)
            {
                this.BusinessKey = _keyFacadeBuilder.Value.BuildFrom(this.KeyAttributes);
            }
            else
            {
                this.GetBusinessKeyFromEntityKeyTable();
            }

            // A fresh local cache avoids the external call. The stored row is read and its
            // encrypted columns are converted before it is marked local.
            if (this.IsClassInterfaceInstanceCacheValid())
            {
                var attribValues = _entityDAFacade.Value.GetEntityInstanceFromTable(this, VirtualEntityMetadata.FromEntity(this), sColList, "");
                CEntity.ChangeEncryptedColumnsFromInstances(this, ref attribValues);
                return new CEntity.DataTableResult { Data = attribValues, IsLocal = true };
            }
            else
            {
                return this.LoadValuesFromExternalSource(sColList);
            }
        }

        protected override bool TryGetAttributesValues(string columnList, out CEntity.DataTableResult attribValues)
        {
            // Always throws. Callers must use GetAttributesValues for these entities.
            throw new NotImplementedException("Exception- free methods are not available yet for virtualized entities");
        }

        internal void RebuildEntityKeyIfNecessary()
        {
            string entityId = this.Id.ToString(CultureInfo.InvariantCulture);
            EntityDeploymentState state = null;
            lock (LockObject)
            {
                // The state object is created once per entity id and shared through the global
                // cache. Every thread then locks the same object for that entity.
                state = CCacheManager.GlobalCache.GetData("EVDS", entityId) as EntityDeploymentState;
                if (state == null)
                {
                    state = new EntityDeploymentState();
                    CCacheManager.GlobalCache.Add("EVDS", entityId, state, CacheItemPriority.Normal);
                }
            }

            lock (state)
            {
                // Only the thread that finds MustRebuildEntityKey rebuilds. Threads waiting on the
                // same lock then see Ok and skip the rebuild.
                if (state.State == EntityDeploymentState.EDeploymentState.MustRebuildEntityKey)
                {
                    this._entityDAFacade.Value.ReBuildEntityKey(CEntityDA.Configuration, this);
                    state.State = EntityDeploymentState.EDeploymentState.Ok;
                }
            }
        }

        internal void GetBusinessKeyFromEntityKeyTable()
        {
            using (var entityKeyInfo = this._entityDAFacade.Value.GetEntityKeyInfoFromSurrogateKeyValue(this, this.m_oSurrogateKeyValue))
            {
                // Only the first row is read. With no row for the surrogate key, the
                // DataRowCollection indexer throws.
                var row = entityKeyInfo.Rows[0];
                this.BusinessKey = _keyFacadeBuilder.Value.BuildFrom(this, row, true);

                // The stored cache date drives IsClassInterfaceInstanceCacheValid, so it must be
                // loaded before that check.
                this.SetInstanceCacheTicks(CEMUtil.GetInstanceCacheDate(row["BAInstanceCacheDate"]));
                // The stored status replaces the in-memory one, with NotSet passed as the fallback
                // for the conversion.
                this.m_eVirtualStatus = (InstanceVirtualStatus)UtilCommons.NullToEnum(typeof(InstanceVirtualStatus), row["BAInstanceVirtualState"], InstanceVirtualStatus.NotSet);
            }
        }

        /// <summary>
        /// Retrieves Entity attributes values from external source
        /// </summary>
        /// <param name="sColList">Columns to retrieve</param>
        /// <returns>Attributes data</returns>
        ///Gets entity attribute basic info from an external source and map them into Prirenor
        private CEntity.DataTableResult LoadValuesFromExternalSource(string sColList)
        {
            ICustomProviderDA provider = null;
            try
            {
                // Registered for the duration of the external read and always unregistered in the
                // finally block.
                PrireNor.Cache.CCacheManager.RegisterOperationCache();

                provider = GetCustomProviderDA(this.ProviderName, this.ClassProviderName, this.GuidAssemblyClass,
                    this.AssemblyProviderName, this.GuidProvider, this.ProviderMetadata);

                DataTable attribValues;

                using (var resultGet = CEntityAssemblyManager.GetCustomVirtualizationDAClass(provider, new Assembly()
                {
                    CatalogName = this.AssemblyEntityName
                }, this.ClassEntityName, this.FullClassEntityName, this.EntityMetadata)
                    .GetEntityInstance(this.ExternalSource,
                                        CustomAdapterUtils.CustomizeKey(BusinessKey), this.AllAttributeExternalSources))
                {
                    // Detached from the returned set so the table no longer belongs to the set
                    // disposed at the end of the using block.
                    attribValues = resultGet.Tables[0];
                    resultGet.Tables.Remove(attribValues);
                }

                // Excluded attributes come from the local row, so they are appended before the
                // result leaves this method.
                AppendExcludedAttributesToDataTable(this, ref attribValues);
                UpdatInstanceVirtualStatus(false);
                // Without a global transaction, reading through the provider is followed by a
                // commit of the external transactions.
                if (!UseGlobalTransaction())
                {
                    CEntityManager.CommitExternalTransactions();
                }

                return new CEntity.DataTableResult { Data = attribValues, IsLocal = false };
            }
            catch (CustomVirtualizationException e)
            {
                if (!UseGlobalTransaction())
                {
                    CEntityManager.RollbackExternalTransactions();
                }

                // A virtualization error wrapping ArgumentNullException is treated as the instance
                // no longer existing externally. The status becomes deleted, and the last stored
                // local values are returned as local data.
                if (e.InnerException is ArgumentNullException)
                {
                    this.UpdatInstanceVirtualStatus(true);
                    DataTable attribValues;

                    try
                    {
                        attribValues = this.LoadDeletedExternalValuesFromPrirenor(sColList);
                    }
                    catch
                    {
                        // If the stored values cannot be read either, the original virtualization
                        // exception is thrown, not the local read error.
                        throw e;
                    }
                    return new CEntity.DataTableResult { Data = attribValues, IsLocal = true };
                }
                throw;
            }
            catch (Exception)
            {
                //Sets external transacction to the error state.
                if (!UseGlobalTransaction())
                {
                    CEntityManager.RollbackExternalTransactions();
                }
                throw;
            }
            finally
            {
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();

                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        private ICustomProviderDA GetCustomProviderDA(string providerName, string className, Guid assemblyClassGuid, string assemblyName, Guid providerGuid, HybridDictionary providerMetadata)
        {
            Assembly assembly = new Assembly() { CatalogName = assemblyName };
            AssemblyClass assemblyClass = new AssemblyClass() { CatalogName = className, Id = assemblyClassGuid };
            Provider provider = new Provider() { CatalogName = providerName, Id = providerGuid };
            // Unlike the write paths, this asks for a plain provider DA without transaction
            // handling.
            return CEntityAssemblyManager.GetCustomProviderDAClass(provider, assembly, assemblyClass, providerMetadata);
        }

        private DataTable LoadDeletedExternalValuesFromPrirenor(string sColList)
        {
            try
            {
                // Reads the stored row for this instance with the requested columns and converts
                // its encrypted columns.
                var attribValues = _entityDAFacade.Value.GetEntityInstanceFromTable(this, VirtualEntityMetadata.FromEntity(this), sColList, "");
                CEntity.ChangeEncryptedColumnsFromInstances(this, ref attribValues);
                return attribValues;
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Brings the adittional sections to the data read. 
        /// </summary>
        private static void AppendExcludedAttributesToDataTable(CEntityClassInterface entity, ref DataTable attribValues)
        {
            // Nothing is appended when no attribute is excluded, or when the instance has no local
            // row yet.
            if (entity.ExcludedAttribSources.Length == 0 || entity.m_bNewClassInstanceCache)
            {
                return;
            }
            var auxAttribValues = entity._entityDAFacade.Value.GetEntityInstanceFromTable(entity, VirtualEntityMetadata.FromEntity(entity), string.Join(", ", entity.ExcludedAttribSources), "");

            CEntity.ChangeEncryptedColumnsFromInstances(entity, ref auxAttribValues);

            foreach (string columnName in entity.ExcludedAttribSources)
            {
                // The value is read before the column is removed, since removing the column drops
                // its data from that table.
                DataColumn column = auxAttribValues.Columns[columnName];
                object value = auxAttribValues.Rows[0][columnName];
                // A DataColumn can belong to only one table, so it is removed from the auxiliary
                // table before being added to the result table.
                auxAttribValues.Columns.Remove(column);
                attribValues.Columns.Add(column);
                attribValues.Rows[0][columnName] = value;
            }
            // Accepted so the appended values do not show as pending modifications.
            attribValues.AcceptChanges();
        }

        protected override bool GetDisabledFlag(DataRow drAttribValueRow)
        {
            bool bRes = false;
            // The passed row is ignored; the flag comes from the internal columns of the stored
            // row for this surrogate key.
            DataTable DATable = CEntityDA.GetInternalColumsForEntityInstance(this.Source,
                                                                            this.SurrogateKey, 
                                                                            m_oSurrogateKeyValue, 
                                                                            this.EntityKeySource, 
                                                                            this.Type , 
                                                                            this.SourceType);
            if (DATable != null)
            {
                // Only a single matching row yields a flag. No row, several rows or a null table
                // all give false.
                if (DATable.Rows.Count == 1)
                {
                    bRes = Convert.ToBoolean(DATable.Rows[0][DisabledColumnName]);
                }
            }
            return bRes;                
        }

        protected override Guid GetGuid(DataRow drAttribValueRow)
        {
            // Always throws. Virtual entities carry no Guid.
            throw new NotImplementedException("Virtual Entities don't have Guids");
        }
        
        protected override void AssignAttributeValues(CEntity.DataTableResult attribValues)
        {
            // Local results go through the base assignment. Only external results need the column
            // mapping below.
            if (attribValues.IsLocal)
            {
                base.AssignAttributeValues(attribValues);
                return;
            }
            // Only the first row of the external result is used.
            DataRow attribValueRow = attribValues.Data.Rows[0];

            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                try
                {
                    object colValue = null;

                    // Attributes referencing another virtualized entity get that entity's
                    // surrogate key, found by its business key columns. If it cannot be resolved,
                    // the value is null.
                    if (oAttrib.IdRelatedEntity > 0 && oAttrib.RelatedEntity.SourceType == EntitySourceType.ClassInterface && !oAttrib.ExcludeFromExternalSource)
                    {
                        if (!TryGetRelatedSurrogateKeyValueFromVirtualEntity(oAttrib, attribValueRow, out colValue))
                        {
                            colValue = null;
                        }
                    }
                    else
                    {
                        DataColumn relatedDataColumn = GetRelatedDataColumn(oAttrib, attribValues.Data);
                        // Attributes without a matching column in the result are skipped and keep
                        // their previous value.
                        if (relatedDataColumn == null)
                            continue;
                        colValue = attribValueRow[relatedDataColumn];
                    }

                    oAttrib.InternalValue = colValue;
                    oAttrib.InternalChanged = false;
                }
                catch (Exception ex)
                {
                    // Any failure is wrapped with the attribute name, so the caller sees which
                    // attribute broke assignment.
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.iEntityValueError,
                                                        "Could not assign value to Attribute [" + oAttrib.Name + "]", ex);
                }
            }
        }

        protected override DataTable GetEntitySchema(string columnList)
        {
            var attribValues = _entityDAFacade.Value.GetEntitySchema(this, VirtualEntityMetadata.FromEntity(this), columnList, "");
            // The schema comes from the local table, and encrypted columns are converted the same
            // way as instance rows.
            CEntity.ChangeEncryptedColumnsFromSchemas(this, ref attribValues);
            return attribValues;
        }

        private void UpdatInstanceVirtualStatus(bool bDeleted)
        {
            // Unknown always becomes the read outcome. InPrirenor changes only to deleted. Deleted
            // goes back to present only in the stored row; the field on the instance stays
            // DeletedInExternalSource.
            if (this.m_eVirtualStatus == InstanceVirtualStatus.NotSet ||
                this.m_eVirtualStatus == InstanceVirtualStatus.FoundInExtSrc && bDeleted)
            {
                this.m_eVirtualStatus = bDeleted ? InstanceVirtualStatus.DeletedFromExtSrc : InstanceVirtualStatus.FoundInExtSrc;
                CEntityDA.UpdatInstanceVirtualStatus(this.Source, this.SurrogateKey, this.m_oSurrogateKeyValue, this.EntityKeySource, this.m_eVirtualStatus);
            }
            else
                if (this.m_eVirtualStatus == InstanceVirtualStatus.DeletedFromExtSrc && !bDeleted)
            {
                CEntityDA.UpdatInstanceVirtualStatus(this.Source, this.SurrogateKey, this.m_oSurrogateKeyValue, this.EntityKeySource, InstanceVirtualStatus.FoundInExtSrc);
            }
        }

        internal void SetInstanceCacheTicks(DateTime dtTicks)
        {
            // Stored as ticks and compared with DateTime.Now.Ticks in the cache check.
            // InstanceCacheTimeOut is read as a tick count there.
            m_iInstanceCacheTicks = dtTicks.Ticks;
        }

        ///<summary>
        ///Funtion to map the attributes to columns on Remote Entities
        ///</summary>
        ///<param name="htKeyValues">Attributes to Remote Entity</param>
        ///<returns>A dictionary with the columns and values of the remote Entity</returns>
        private List<EntityColumn> MapAttributeChangesToExternalColumnChanges(Dictionary<string, CAttribData> htKeyValues)
        {
            // Keyed by external column name, case-insensitively. Several attributes writing the
            // same column collapse into one entry.
            var columns = new Dictionary<string, EntityColumn>(htKeyValues.Count, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, CAttribData> pair in htKeyValues)
            {
                var attrib = m_htAttributesID[pair.Value.Id];
                var relatedEntity = attrib.RelatedEntity;
                // Excluded attributes stay local and auto-filled ones are generated externally, so
                // neither is ever sent.
                if (!attrib.ExcludeFromExternalSource && !attrib.AutoFillFromExternalSource)
                {
                    // Normal path. With the SOAP save flag set, the SOA branch below runs instead,
                    // and it adds nothing when the SOA flag is not 1.
                    if (CCacheManager.OperationCache.GetData("SOAP", "FromSaveEntities") == null)
                    {
                        if (relatedEntity != null && relatedEntity.SourceType == EntitySourceType.ClassInterface)
                        {
                            int idx = 0;
                            string[] refColumns = attrib.ExternalSourceAsQuotedColumnArray;

                            // While persisting a scope, a reference to another entity that has no
                            // business key yet cannot be expressed in external columns, so this
                            // raises an error.
                            if (CCacheManager.OperationCache.GetData("SCOPE", "STARTPERSISTING") != null
                                                            && this != relatedEntity
                                                            && relatedEntity.BusinessKey == null)
                            {
                                string message = string.Format(
                                            CResources.GetResourceString("CEntity_KeyAttribNull", "CEntity (id {0} key {1}) - Key attribute {2} has null value"),
                                                relatedEntity.Id,
                                                relatedEntity.SurrogateKeyValue,
                                                relatedEntity.KeyAttributes[0].Name
                                            );
                                throw new CEntityManagerException(BaseApplicationException.ENumberError.iInternalCacheKeyNull, message);
                            }

                            // Checks the attribute's current value, not the change entry. A null
                            // reference writes DBNull into every column of the related key, in
                            // order. Example: a two-part key mapped to [A],[B] sends both as
                            // DBNull.
                            if (attrib.Value.IsNull())
                            {
                                // Reads refColumns by position without a length check against the
                                // key metadata size.
                                for (int i = 0; i < relatedEntity.BusinessKeyMetadata.Size; i++)
                                {
                                    BusinessKeyMetadataItem item = relatedEntity.BusinessKeyMetadata[i];

                                    string column = refColumns[idx++];
                                    columns[column] = new EntityColumn
                                    {
                                        Name = column,
                                        DataType = CustomAdapterUtils.ToCustomizedDataType(item.ColumnType),
                                        Value = DBNull.Value
                                    };
                                }
                            }
                            else if (relatedEntity.BusinessKey != null)
                            {
                                // Each referenced key part needs exactly one mapped column.
                                // Example: a two-part key with one mapped column throws here.
                                if (refColumns.Length != relatedEntity.BusinessKey.Size)
                                {
                                    throw new Exception(string.Format("Data inconsistency between BusinessKey attributes from entity '{0}' and their mapping on the associated entity '{1}'",
                                                                        relatedEntity.Name, this.Name));
                                }

                                for (int i = 0; i < relatedEntity.BusinessKey.Size; i++)
                                {
                                    BusinessKeyItem item = relatedEntity.BusinessKey[i];

                                    string column = refColumns[idx++];
                                    // Indexer assignment, so a later attribute mapped to the same
                                    // column overwrites this entry.
                                    columns[column] = new EntityColumn
                                    {
                                        Name = column,
                                        DataType = CustomAdapterUtils.ToCustomizedDataType(item.ColumnType),
                                        Value = item.Value
                                    };
                                }
                            }
                        }
                        else
                        {
                            // Plain attributes use their first external column, and the first
                            // attribute writing a given column wins.
                            string columnName = attrib.ExternalSourceAsQuotedColumnArray[0];
                            if (!columns.ContainsKey(columnName))
                            {
                                columns.Add(columnName, new EntityColumn
                                {
                                    Name = columnName,
                                    DataType = CustomAdapterUtils.ToCustomizedDataType(attrib.Type),
                                    Value = pair.Value.Value
                                });
                            }
                        }
                    }
                    else if (CSOALogger.getSOALogger().FlagSOA == 1)
                    {
                        if (relatedEntity != null && relatedEntity.IsVirtualOrReplicated)
                        {
                            // Under SOA the change value is used as the referenced instance's
                            // surrogate key, and only the first part of that instance's business
                            // key is sent.
                            CEntity instanceInRefEntity = CEntityManager.GetEntity(relatedEntity.Id, pair.Value.Value);
                            if (instanceInRefEntity != null)
                            {
                                if (relatedEntity.Replicated)
                                {
                                    // For a replicated reference the column is named after the
                                    // change entry's key, not the attribute's external column.
                                    columns[pair.Key] = new EntityColumn
                                    {
                                        Name = pair.Key,
                                        DataType = CustomAdapterUtils.ToCustomizedDataType(instanceInRefEntity.BusinessKey[0].ColumnType),
                                        Value = instanceInRefEntity.BusinessKey[0].Value
                                    };
                                }
                                // A reference can be replicated and virtual at once, in which case
                                // both entries are added.
                                if (relatedEntity.IsVirtual)
                                {
                                    string columnName = attrib.ExternalSourceAsQuotedColumnArray[0];
                                    if (!columns.ContainsKey(columnName))
                                    {
                                        columns.Add(columnName, new EntityColumn
                                        {
                                            Name = columnName,
                                            DataType = CustomAdapterUtils.ToCustomizedDataType(attrib.Type),
                                            Value = instanceInRefEntity.BusinessKey[0].Value
                                        });
                                    }
                                }
                            }
                        }
                        else
                        {
                            string columnName = attrib.ExternalSourceAsQuotedColumnArray[0];
                            if (!columns.ContainsKey(columnName))
                            {
                                columns.Add(columnName, new EntityColumn
                                {
                                    Name = columnName,
                                    DataType = CustomAdapterUtils.ToCustomizedDataType(attrib.Type),
                                    Value = pair.Value.Value
                                });
                            }
                        }
                    }
                }
            }
            return columns.Values.ToList();
        }

        private EntityAutoColumn[] GetAutoAttributeExternalSourcesWithType()
        {
            List<EntityAutoColumn> columns = new List<EntityAutoColumn>();
            foreach (CAttribute attrib in this.m_htAttributes.Values)
            {
                if (attrib.AutoFillFromExternalSource)
                {
                    // A threshold of zero or less sends no auto columns. Example: threshold 4000
                    // includes an attribute of MaxLength 255 but not one of MaxLength 8000.
                    if (CEMUtil.AttribMaxLengthThreshold > 0 && attrib.MaxLength < CEMUtil.AttribMaxLengthThreshold)
                    {
                        columns.Add(new EntityAutoColumn
                        {
                            Name = attrib.ExternalSourceAsQuotedColumnArray[0],
                            DataType = CustomAdapterUtils.ToCustomizedDataType(attrib.Type),
                        });
                    }
                }
            }
            return columns.ToArray();
        }

        private bool IsClassInterfaceInstanceCacheValid()
        {
            // Only class-interface entities use this cache; any other source type always reads
            // externally.
            if (this.SourceType != EntitySourceType.ClassInterface)
            {
                return false;
            }
            // With both timeouts at zero or below, or for a new instance cache entry with no
            // stored row, the cache is never valid.
            if (InstanceCacheTimeOut > 0 || GlobalCacheTimeOut > 0)
            {
                if (!m_bNewClassInstanceCache)
                {
                    // When the global timeout is at least the instance timeout, only the global
                    // check counts: the instance cache is valid while the global cache is fresh.
                    if (GlobalCacheTimeOut >= InstanceCacheTimeOut)
                    {
                        return !CEMUtil.CheckGlobalCacheTimeout(this);
                    }
                    // Example: a timeout of 600,000,000 ticks (60 seconds) with a stored date 30
                    // seconds old gives a valid cache.
                    bool instanceCacheValid = DateTime.Now.Ticks - m_iInstanceCacheTicks < InstanceCacheTimeOut;
                    // An expired instance cache can still be valid when a global timeout is
                    // configured and the global check passes.
                    if (!instanceCacheValid && GlobalCacheTimeOut > 0)
                    {
                        return !CEMUtil.CheckGlobalCacheTimeout(this);
                    }
                    return instanceCacheValid;
                }
            }
            return false;
        }

        ///<summary>Ensures that there is something to insert on the attributes, in order to autogenerate the Surrogate Key if applies</summary>
        protected override void EnsureThereIsSomethingToInsert(Dictionary<string, CAttribData> htAddCols)
        {
            base.EnsureThereIsSomethingToInsert(htAddCols);

            // Extra work only for identity surrogate keys, where the local insert needs at least
            // one column to generate the key.
            if (this.SurrogateKeyType == EntityKeyType.Identity)
            {
                // A copy, so removing entries never changes the caller's dictionary until a filler
                // is added below.
                var htAddColsWithoutKeyAttribs = new Dictionary<string, CAttribData>(htAddCols);
                foreach (CAttribute attrib in this.m_arrKeyAttribs)
                {
                    if (attrib.ExcludeFromExternalSource || attrib.AutoFillFromExternalSource)
                    {
                        htAddColsWithoutKeyAttribs.Remove(attrib.QuotedSource);
                    }
                }

                // Iterates a list snapshot, because entries are removed from the dictionary inside
                // the loop.
                var excludedAttribs = htAddColsWithoutKeyAttribs.Values.ToList();
                foreach (var item in excludedAttribs)
                {
                    CAttribute attrib = m_htAttributesID[item.Id];
                    if (attrib.ExcludeFromExternalSource)
                    {
                        htAddColsWithoutKeyAttribs.Remove(attrib.QuotedSource);
                    }
                }

                // When nothing would reach the external source, one null-valued column is added
                // for the first externally mapped attribute not already present. The loop stops
                // after that one addition.
                if (htAddColsWithoutKeyAttribs.Count == 0)
                {
                    foreach (CAttribute attrib in this.Attributes.Values)
                    {
                        if (!attrib.ExcludeFromExternalSource && !attrib.AutoFillFromExternalSource && !htAddCols.ContainsKey(attrib.QuotedSource))
                        {
                            htAddCols.Add(attrib.QuotedSource,
                                        new CAttribData(attrib.ContainingEntity.Source, attrib.IdEnt, attrib.Id, null, attrib.Type, attrib.MaxLength, attrib.Source, null));
                            break;
                        }
                    }
                }
            }
        }

        protected override bool SetEmptyKeyAttribsAndReturnTrueIfAllKeyAttributesAreFilled(Dictionary<string, CAttribData> htAddCols)
        {
            bool bCheckKeyAttribs = true;
            if (this.SurrogateKeyType == EntityKeyType.Identity)
            {
                // Only identity-keyed entities relax the key check. For any other key type the
                // method returns true without touching the changes.
                foreach (CAttribute attrib in this.m_arrKeyAttribs)
                {
                    if (!attrib.AutoFillFromExternalSource && attrib.InternalValue.IsEmpty())
                    {
                        // A null entry is added for each empty key attribute that is not already
                        // present. Any such attribute makes the result false.
                        if (!htAddCols.ContainsKey(attrib.QuotedSource))
                        {
                            htAddCols.Add(attrib.QuotedSource,
                                        new CAttribData(attrib.ContainingEntity.Source, attrib.IdEnt, attrib.Id, null, attrib.Type, attrib.MaxLength, attrib.Source, null));
                        }
                        bCheckKeyAttribs = false;
                    }
                }
            }
            return bCheckKeyAttribs;
        }

        private bool TryGetRelatedSurrogateKeyValueFromVirtualEntity(CAttribute oAttrib, DataRow drAttribValueRow, out object surrogateKeyValue)
        {
            // Adapts a data row to the common source interface, using the column mapping derived
            // from the referencing attribute.
            EntityColumnMapping columnMapping = EntityColumnMapping.FromRelatedAttribute(oAttrib);
            return this.TryGetRelatedSurrogateKeyValueFromVirtualEntity(oAttrib.RelatedEntity, new DataRowSource(drAttribValueRow, columnMapping), out surrogateKeyValue);
        }

        private bool TryGetRelatedSurrogateKeyValueFromVirtualEntity(CAttribute oAttrib, Dictionary<string, object> data, out object surrogateKeyValue)
        {
            // Same as the row overload, but reads from a column-name dictionary.
            EntityColumnMapping columnMapping = EntityColumnMapping.FromRelatedAttribute(oAttrib);
            return this.TryGetRelatedSurrogateKeyValueFromVirtualEntity(oAttrib.RelatedEntity, new ColumnValueListSource(data, columnMapping), out surrogateKeyValue);
        }

        private bool TryGetRelatedSurrogateKeyValueFromVirtualEntity(CEntity relatedEntityMD, IExternalDataSource data, out object surrogateKeyValue)
        {
            try
            {
                BusinessKeyResult result = _keyFacadeBuilder.Value.BuildFrom(relatedEntityMD.BusinessKeyMetadata, data, relatedEntityMD.ExternalSourceProperties);

                // An invalid key, such as one with missing parts, means no lookup and a false
                // result.
                if (result.BusinessKey.IsValid())
                {
                    // Looks up the related instance by its business key. A null result means no
                    // instance with that key exists.
                    CEntity virtualInstance = CEntityManager.GetEntity(relatedEntityMD.Id, result.BusinessKey);
                    if (virtualInstance != null)
                    {
                        surrogateKeyValue = virtualInstance.SurrogateKeyValue;
                        return true;
                    }
                }
            }
            catch (CEntityManagerException)
            {

            }
            surrogateKeyValue = null;
            return false;
        }

        private static bool UseGlobalTransaction()
        {
            object globalTransaction = CCacheManager.OperationCache.GetData("CLSINT", "GlobalTransaction");
            // No flag in the operation cache means no global transaction. Otherwise the stored
            // value is converted, so both true and "True" enable it.
            return globalTransaction != null && Convert.ToBoolean(globalTransaction);
        }

        private static object GetColumnValue(CEntityClassInterface entity, Dictionary<string, object> affectedColumns, string columnName)
        {
            object columnValue;
            // Unlike TryGetColumnValue, a missing column is an error here, raised as
            // iAttributeNotFound.
            if (!TryGetColumnValue(entity, affectedColumns, columnName, out columnValue))
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.iAttributeNotFound, "Entity with External Source " + columnName + " not in ENTITYLIST");
            }
            return columnValue;
        }

        private static bool TryGetColumnValue(CEntityClassInterface entity,
            Dictionary<string, object> affectedColumns, string columnName,
            out object columnValue)
        {
            // The name is tried as given, usually quoted, then unquoted for the external source.
            // Case-insensitive dictionaries built by callers also match names that differ in case.
            if (affectedColumns.TryGetValue(columnName, out columnValue))
            {
                return true;
            }
            else if (affectedColumns.TryGetValue(entity.UnquoteDBNameOnExternalSource(columnName), out columnValue))
            {
                return true;
            }
            return false;
        }
    }
}
