/*
 * Turns a business key, or a data row for a virtual entity, into a cached CEntity instance. A
 * business key is first mapped to local key columns and looked up through CEntityDA. When no row
 * exists and the entity is virtual, the entity's custom provider and virtualization class are
 * asked whether the instance exists externally; if it does, a new surrogate key row is added. The
 * resulting surrogate key, combined with the entity id, forms the cache key, and on a cache miss
 * the owning CEntityManager builds and stores the instance. All lookups share the owning manager
 * and a business key facade that is resolved once per object.
 */
using Prirenor.Injection;
using Prirenor.Metadata.Provider;
using PrireNor.Resources;
using Prirenor.UtilCommon;
using System;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager.Entity.ExternalSourceProperties;
using PrireNor.EntityManager.Implementation.Adapters;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.Metadata.Assembly;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Class to handle the virtual entities
    /// </summary>
    internal sealed class VirtualEntityManager
    {
        /// <summary>
        /// Owning manager, used only to build instances on a cache miss; cache reads and writes go
        /// through CEntityManager's static members.
        /// </summary>
        readonly CEntityManager _cEntityManager;
        private readonly IBusinessKeyFacade _keyFacade;

        internal VirtualEntityManager(CEntityManager cEntityManager)
        {
            _cEntityManager = cEntityManager;
            // The facade is resolved once through the legacy service locator. The cast means the
            // registered PublicBusinessKey service must be a PublicBusinessKey, otherwise
            // construction throws InvalidCastException.
            _keyFacade = ((PublicBusinessKey)global::Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).BusinessKeyFacade;
        }

        /// <summary>
        /// Gets the instance of an entity found on entities hash table
        /// </summary>
        internal CEntity GetEntityInstanceFromCache(
            int idEntity,
            BusinessKeyValue businessKey,
            DataRow dataRow)
        {
            //Determine CEntity cache key using either specified surrogate key or
            //key attributes (or attribute-value pair not supported on virtual entities)
            CEntityManager.EntityKeyInfo eki;
            // EntityKeyInfo is assigned field by field, so every field must be set before the
            // local counts as definitely assigned; these defaults are replaced by the lookup
            // result below.
            eki.IsNewEntityKeyInfo = false;
            eki.InstanceCacheDate = DateTime.MinValue;
            eki.SurrogateKeyValue = eki.BusinessKey = null;
            // Only a business key is accepted here; a null key goes straight to the NoValuePair
            // exception, whose text also mentions key forms this overload does not take.
            if (businessKey != null)
            {
                eki = GetSurrogateKeyInfoFromKeyAttribs(idEntity, businessKey);
            }
            else
            {
                // Key attribute values or AddColumnsValues or BusinessKeyValue must be specified
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMngr_NoValuePair, string.Format(CResources.GetResourceString("CEntityMgr_NoValuePair", "CEntityManager (Entity ID {0}) - Neither surrogate Key, key attrib values or attrib - value pair specified."), idEntity));
            }

            //Try to get instance from cache, then from DB or VS
            string sEntityInstanceCacheKey =
                CEMUtil.GetEntityInstanceCacheKey(idEntity,
                eki.SurrogateKeyValue);

            CEntity oNewInstance;
            // The cache key is built only from the entity id and the resolved surrogate key, so
            // different business keys that resolve to the same surrogate share one cached
            // instance.
            if (!CEntityManager.TryGetEntityInstanceFromCache(sEntityInstanceCacheKey, out oNewInstance))
            {
                // The data row is passed through so the instance can be built from the supplied
                // values; the new instance is cached under the same key before it is returned.
                oNewInstance = _cEntityManager.BuildEntityInstance(idEntity, eki, dataRow);
                CEntityManager.AddEntityInstanceToCache(oNewInstance, sEntityInstanceCacheKey);
            }

            return oNewInstance; // return loaded instance
        }

        /// <summary>
        /// Resolves surrogate key fromvalues of key attributes.
        /// For external entities key attributes can be BusinessKeies, otherwise they
        /// are keys of entity database table.
        /// </summary>
        private CEntityManager.EntityKeyInfo GetSurrogateKeyInfoFromKeyAttribs(
            int idEntity,
            BusinessKeyValue businessKey)
        {
            // Metadata supplies the key attribute layout needed to map the public business key
            // onto the entity's local key columns.
            IMetadataEntity entityMetadata = CEntityManager.GetEntityForMetadata(idEntity);

            LocalBusinessKeyValue localBusinessKey =
                _keyFacade.BuildLocalBusinessKey(entityMetadata, businessKey);
            return GetSurrogateKeyInfoFromKeyAttribs(idEntity, localBusinessKey);
        }

        /// <summary>
        /// Resolves surrogate key from values of key attributes.
        /// For external entities key attributes can be BusinessKeies, otherwise they
        /// are keys of entity database table.
        /// </summary>
        internal CEntityManager.EntityKeyInfo GetSurrogateKeyInfoFromKeyAttribs(
            int idEntity,
            object[] arrKeyAttribValues)
        {
            // Any null element is rejected before metadata is read, so a partly filled key never
            // reaches the database lookup.
            if (arrKeyAttribValues.Any(keyValue => UtilCommons.IsNull(keyValue)))
            {
                // Null key values
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMngr_NullKeyAttrib,
                        string.Format(CResources.GetResourceString("CEntityMgr_NullKeyAttrib", "Null Key Attribute"), idEntity));
            }
            IMetadataEntity entityMetadata = CEntityManager.GetEntityForMetadata(idEntity);

            LocalBusinessKeyValue localBusinessKeyValue;
            // The value count must equal the entity's key attribute count; for example, one value
            // for an entity with two key attributes raises the KeyAttrib exception, and the
            // message lists the supplied value quoted by the first attribute's type.
            if (arrKeyAttribValues.Length != entityMetadata.KeyAttributesMetadata.Length)
            {
                String keyValues = BuildKeyValuesString(arrKeyAttribValues, entityMetadata);
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMngr_KeyAttrib,
                       string.Format(CResources.GetResourceString("CEntityMgr_KeyAttrib", "CEntityManager (Entity ID {0} Keys {1}) - Key attributes values supplied don't match key attributes list for entity."), idEntity, keyValues));
            }
            // The values are taken in key attribute order; position i is paired with
            // KeyAttributesMetadata[i].
            localBusinessKeyValue = _keyFacade.BuildLocalBusinessKey(entityMetadata, arrKeyAttribValues);
            return GetSurrogateKeyInfoFromKeyAttribs(idEntity, localBusinessKeyValue);
        }

        /// <summary>
        /// Core resolution with three outcomes: an existing row gives its surrogate key; no row on
        /// a virtual entity checks the external source and may create a key; no usable row on a
        /// replicated entity throws. Any other case returns default key info with a null surrogate
        /// key.
        /// </summary>
        internal CEntityManager.EntityKeyInfo GetSurrogateKeyInfoFromKeyAttribs(
            int idEntity,
            LocalBusinessKeyValue localBusinessKey)
        {

            IMetadataEntity entityMetadata = CEntityManager.GetEntityForMetadata(idEntity);
            // Declared outside the try so that the finally block can dispose the returned table on
            // every path, including the throwing ones.
            DataTable dtbEntityKey = null;
            // A freshly created key info holds null surrogate key, null business key, false
            // new-flag and DateTime.MinValue, and is returned unchanged by the final fall-through.
            CEntityManager.EntityKeyInfo oEntityKeyInfo = new CEntityManager.EntityKeyInfo();
            try
            {
                // Get keys as local keys
                CEntityDA.EntityQueryInstanceResult oResult = CEntityDA.GetEntityKeyInfoFromKeyAttribs(
                    entityMetadata.Source,
                    entityMetadata.SurrogateKey,
                    localBusinessKey,
                    entityMetadata.Type,
                    entityMetadata.SourceType,
                    entityMetadata.ClosedInstancesTable,
                    entityMetadata.EntityKeySource);

                // On Ok the result is expected to contain at least one row; only the first row is
                // used.
                if (oResult.Status == CEntityDA.EntityQueryInstanceStatus.Ok)
                {
                    dtbEntityKey = oResult.Data;
                    // Get first result from Surrogate key query
                    // (resulting dataset could include more than one instances
                    // due of bad designed Entities or Views (for external entities)
                    DataRow oEntityKeyRow = dtbEntityKey.Rows[0];
                    // The surrogate key column named in metadata is read from that first row and
                    // becomes the instance cache key component.
                    oEntityKeyInfo.SurrogateKeyValue = oEntityKeyRow[entityMetadata.SurrogateKey];

                    // Only external source entities carry a cache date and a rebuilt public
                    // business key; other entities keep the defaults in those fields.
                    if (entityMetadata.SourceType == EntitySourceType.ExternalSource)
                    {
                        oEntityKeyInfo.IsNewEntityKeyInfo = false;
                        // The key query result for external sources must include a
                        // BAInstanceCacheDate column, converted here by CEMUtil.
                        oEntityKeyInfo.InstanceCacheDate = CEMUtil.GetInstanceCacheDate(oEntityKeyRow["BAInstanceCacheDate"]);
                        oEntityKeyInfo.BusinessKey = _keyFacade.BuildFrom(entityMetadata, localBusinessKey);
                    }
                    return oEntityKeyInfo;
                }
                else if (oResult.Status == CEntityDA.EntityQueryInstanceStatus.NoRecords && entityMetadata.IsVirtual)
                {
                    // The metadata object is cast to CEntity because the virtualization check
                    // needs provider and assembly names; the cast requires the metadata to
                    // actually be a CEntity.
                    return CheckAndCreateVirtualEntityKey((CEntity)entityMetadata, localBusinessKey);
                }
                else if (entityMetadata.Replicated)
                {
                    // Build business key that was used to find the entity
                    string strKeyValues = BuildKeyValuesString(localBusinessKey.Values, entityMetadata);

                    // No instance found match with specified keys throw ex
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMngr_NoKey,
                        "For Entity Related: " + entityMetadata.Source + " don't exist BussinesKey: " + strKeyValues);
                }

                // Reached when the status is not Ok, and the entity is neither virtual with no
                // records nor replicated.
                return oEntityKeyInfo;
            }
            finally
            {
                // The table comes from the DA result and is released here after the surrogate key
                // value has been copied out.
                if (dtbEntityKey != null)
                    dtbEntityKey.Dispose();
            }
        }

        /// <summary>
        /// Checks whether a virtual entity instance exists in its external source and, if so,
        /// registers a new surrogate key for it. Exceptions that are not
        /// CustomVirtualizationException are rewrapped as one, keeping the message and the inner
        /// exception, so callers see one exception type from this method.
        /// </summary>
        private CEntityManager.EntityKeyInfo CheckAndCreateVirtualEntityKey(CEntity oEmptyEnt, LocalBusinessKeyValue localBusinessKey)
        {
            ICustomProviderDA customProvider = null;
            try
            {
                BusinessKeyValue businessKey = _keyFacade.BuildFrom(oEmptyEnt, localBusinessKey);

                // The provider, its assembly and its class are identified by the catalog names and
                // class GUID stored on the entity.
                Provider oProvider = new Provider { CatalogName = oEmptyEnt.ProviderName };
                Assembly oProviderAssembly = new Assembly { CatalogName = oEmptyEnt.AssemblyProviderName };
                AssemblyClass oProviderAssemblyClass = new AssemblyClass
                {
                    CatalogName = oEmptyEnt.ClassProviderName,
                    Id = oEmptyEnt.GuidAssemblyClass
                };

                // The provider object is disposed in the finally block whether the check succeeds,
                // fails or throws.
                customProvider = CEntityAssemblyManager.GetCustomProviderDAClass(oProvider, oProviderAssembly, oProviderAssemblyClass, oEmptyEnt.ProviderMetadata);
                Assembly oEntityAssembly = new Assembly { CatalogName = oEmptyEnt.AssemblyEntityName };
                // The virtualization class is resolved against the provider instance, so it must
                // be obtained after the provider and used before the provider is disposed.
                ICustomVirtualizationDA virtualizationAssembly = CEntityAssemblyManager.GetCustomVirtualizationDAClass(customProvider, oEntityAssembly, oEmptyEnt.ClassEntityName, oEmptyEnt.FullClassEntityName, oEmptyEnt.EntityMetadata);

                // The public business key is converted into the custom adapter's key form before
                // being passed to the external existence check.
                bool bExistsInstance = virtualizationAssembly.ExistsEntityInstance(oEmptyEnt.ExternalSource, CustomAdapterUtils.CustomizeKey(businessKey));
                if (bExistsInstance)
                {
                    // Only a confirmed external instance gets a surrogate key row; otherwise the
                    // not-found exception below reports the key's display values.
                    return CreateVirtualEntityKey(oEmptyEnt, localBusinessKey);
                }
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMngr_DataNotFound,
                    string.Format(CResources.GetResourceString("CEntityMgr_KeyAttribNotFound", "CEntityManager (Entity ID {0} Keys {1}) - Key attributes values not found."),
                        oEmptyEnt.Id, businessKey.DisplayValues()));
            }
            catch (CustomVirtualizationException)
            {
                //If we recieved this exception we want to pass to the caller and stop process
                throw;
            }
            catch (Exception ex)
            {
                throw new CustomVirtualizationException(ex.Message, ex);
            }
            finally
            {
                if (customProvider != null)
                {
                    customProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds the key text used in error messages by quoting each value according to the type
        /// of the key attribute at the same position and joining the results with commas without
        /// spaces.
        /// </summary>
        private static string BuildKeyValuesString(object[] arrKeyAttribValues, IMetadataEntity oEmptyEnt)
        {
            String[] keysQuoted = new string[arrKeyAttribValues.Length];
            int i = 0;
            foreach (object value in arrKeyAttribValues)
            {
                keysQuoted[i] = CEMUtil.GetQuotedValue(value, oEmptyEnt.KeyAttributesMetadata[i].Type);
                i++;
            }
            String keyValues = String.Join(",", keysQuoted);
            return keyValues;
        }

        /// <summary>
        /// Gets the instance of an entity found on entities hash table
        /// </summary>
        internal CEntity GetEntityInstanceFromCache(int idEntity, DataRow virtualRecord, EntityColumnMapping columnMapping = null)
        {
            //Determine CEntity cache key using either specified surrogate key or
            //key attributes (or attribute-value pair not supported on virtual entities)
            CEntityManager.EntityKeyInfo eki;
            eki.IsNewEntityKeyInfo = false;
            eki.InstanceCacheDate = DateTime.MinValue;
            eki.SurrogateKeyValue = eki.BusinessKey = null;
            // Equal to idEntity; it is used for the key lookup, the cache key and the instance
            // build.
            int idInternalVEntity = idEntity;
            IMetadataEntity entityMetadata = CEntityManager.GetEntityForMetadata(idEntity);

            // The business key is read from the virtual record itself, with isLocal set to false;
            // a null result means the record carries no usable key and raises NoValuePair.
            BusinessKeyValue businessKeyValue =
                _keyFacade.BuildFrom(entityMetadata, virtualRecord, isLocal: false);
            if (businessKeyValue != null)
            {
                eki = GetSurrogateKeyInfoFromKeyAttribs(idInternalVEntity, businessKeyValue);
            }
            else
            {
                // Key attribute values or AddColumnsValues or BusinessKeyValue must be specified
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMngr_NoValuePair, string.Format(CResources.GetResourceString("CEntityMgr_NoValuePair", "CEntityManager (Entity ID {0}) - Neither surrogate Key, key attrib values or attrib - value pair specified."), idEntity));
            }

            //Try to get instance from cache, then from DB or VS
            string sEntityInstanceCacheKey =
                CEMUtil.GetEntityInstanceCacheKey(idInternalVEntity,
                eki.SurrogateKeyValue);

            CEntity oNewInstance;
            // Same cache-or-build path as the business key overload, except that the virtual
            // record supplies the data for a newly built instance.
            if (!CEntityManager.TryGetEntityInstanceFromCache(sEntityInstanceCacheKey, out oNewInstance))
            {
                oNewInstance = _cEntityManager.BuildEntityInstance(idInternalVEntity, eki, virtualRecord);
                CEntityManager.AddEntityInstanceToCache(oNewInstance, sEntityInstanceCacheKey);
            }

            return oNewInstance; // return loaded instance
        }

        /// <summary>
        /// Registers a key for an instance that exists externally but has no key row yet: the info
        /// is flagged as new, stamped with the current time, and given the surrogate key returned
        /// by CEntityDA.AddEntityKeyInfo.
        /// </summary>
        private CEntityManager.EntityKeyInfo CreateVirtualEntityKey(IMetadataEntity entityMetadata, LocalBusinessKeyValue localBusinessKey)
        {
            CEntityManager.EntityKeyInfo entityKeyInfo = new CEntityManager.EntityKeyInfo();

            // New entity instance is created when DB query doesn't return any rows
            // i.e. new entity instance is generated for new external entity instances
            entityKeyInfo.IsNewEntityKeyInfo = true;
            // The same timestamp is both stored with the key row and kept in the returned info, so
            // the two cache dates match.
            entityKeyInfo.InstanceCacheDate = DateTime.Now;
            // Prepare BA Key Tables to get Surrogate Key
            entityKeyInfo.SurrogateKeyValue = CEntityDA.AddEntityKeyInfo(
                entityMetadata.Name,
                entityMetadata.Source,
                entityMetadata.SurrogateKey,
                entityMetadata.EntityKeySource,
                localBusinessKey.LocalColumns,
                localBusinessKey.Values,
                localBusinessKey.Types,
                entityKeyInfo.InstanceCacheDate,
                entityMetadata.Id);

            // The public business key is rebuilt from the local form so callers get the same shape
            // as on the Ok lookup path.
            entityKeyInfo.BusinessKey = _keyFacade.BuildFrom(entityMetadata, localBusinessKey);

            return entityKeyInfo;
        }

        /// <summary>
        /// Looks up an external instance by a single attribute value instead of a full business
        /// key. The match count decides the result: exactly one creates a new key row, more than
        /// one throws TooManyRecords, and zero or less throws RecordNotFound. Exceptions are not
        /// wrapped here, unlike in CheckAndCreateVirtualEntityKey.
        /// </summary>
        internal CEntityManager.EntityKeyInfo GetKeyInfoFromEntityKey(
            string sKeyAttrib, object oKeyValue, CAttribute oKeyAttrib, CEntity oEmptyEnt)
        {
            ICustomProviderDA customProvider = null;
            CEntityManager.EntityKeyInfo entityKeyInfo = new CEntityManager.EntityKeyInfo();
            try
            {
                Provider oProvider = new Provider { CatalogName = oEmptyEnt.ProviderName };
                Assembly oProviderAssembly = new Assembly { CatalogName = oEmptyEnt.AssemblyProviderName };
                AssemblyClass oProviderAssemblyClass = new AssemblyClass
                {
                    CatalogName = oEmptyEnt.ClassProviderName,
                    Id = oEmptyEnt.GuidAssemblyClass
                };

                customProvider = CEntityAssemblyManager.GetCustomProviderDAClass(oProvider, oProviderAssembly, oProviderAssemblyClass, oEmptyEnt.ProviderMetadata);
                ICustomProviderDA customProviderInstance = customProvider;

                Assembly oEntityAssembly = new Assembly { CatalogName = oEmptyEnt.AssemblyEntityName };
                ICustomVirtualizationDA virtualizationAssembly = CEntityAssemblyManager.GetCustomVirtualizationDAClass(customProviderInstance, oEntityAssembly, oEmptyEnt.ClassEntityName, oEmptyEnt.FullClassEntityName, oEmptyEnt.EntityMetadata);

                object[] arrKeyAttribValues = new object[oEmptyEnt.BusinessKeyMetadata.Size];
                string sEntityName = oEmptyEnt.ExternalSource;

                // The column describes the searched attribute by its external name, the value to
                // match and the attribute type mapped to the adapter's data type.
                EntityColumn column = new EntityColumn
                {
                    Name = oKeyAttrib.ExternalSource,
                    Value = oKeyValue,
                    DataType = PrireNor.EntityManager.Implementation.Adapters.CustomAdapterUtils.ToCustomizedDataType(oKeyAttrib.Type)
                };

                // The virtualization class returns a match count for the column within the named
                // external source, using the entity's business key metadata in the adapter's form.
                int i = virtualizationAssembly.ExistsEntityInstance(sEntityName, column, CustomAdapterUtils.CustomizeKey(oEmptyEnt.BusinessKeyMetadata));
                if (i == 1)
                {
                    entityKeyInfo.BusinessKey = _keyFacade.BuildFrom(oEmptyEnt, arrKeyAttribValues);
                    var localBusinessKey = _keyFacade.BuildLocalBusinessKey(oEmptyEnt, entityKeyInfo.BusinessKey);

                    // No database key lookup is made on this path, so the key info is always
                    // treated as new and a key row is added straight away.
                    entityKeyInfo.IsNewEntityKeyInfo = true;
                    entityKeyInfo.InstanceCacheDate = DateTime.Now;

                    // Prepare BA Key Tables to get Surrogate Key
                    entityKeyInfo.SurrogateKeyValue = CEntityDA.AddEntityKeyInfo(
                        oEmptyEnt.Name,
                        oEmptyEnt.Source,
                        oEmptyEnt.SurrogateKey,
                        oEmptyEnt.EntityKeySource,
                        localBusinessKey.LocalColumns,
                        localBusinessKey.Values,
                        localBusinessKey.Types,
                        entityKeyInfo.InstanceCacheDate,
                        oEmptyEnt.Id);

                    return entityKeyInfo;
                }

                // A count above one means the attribute value does not identify a single external
                // instance; the message includes the column name and the value.
                if (i > 1)
                {
                    //Instance is duplicated (more than one row returned)
                    throw new CEntityManagerException(
                        BaseApplicationException.ENumberError.CEntityDA_TooManyRecords,
                        string.Format(CResources.GetResourceString("CEntityDA_Data", "Duplicated"), oEmptyEnt.Name, "column " + sKeyAttrib + " value " + oKeyValue),
                        new ArgumentOutOfRangeException(string.Empty, i, string.Empty));
                }
                // Reached for a count of zero or less.
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityDA_RecordNotFound,
                    string.Format(CResources.GetResourceString("CEntityDA_NoData", "Not found"), oEmptyEnt.Name, "column " + sKeyAttrib + " value " + oKeyValue),
                    new ArgumentNullException());
            }
            finally
            {
                // The provider is released on both the success and the exception paths.
                if (customProvider != null)
                {
                    customProvider.Dispose();
                }
            }
        }
    }
}
