using PrireNor.EntityManager.DA;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Defs.Licensing.ExceptionManagement;
using Prirenor.DA;
using Prirenor.DA.Defs;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using Prirenor.UtilCommon;
using Prirenor.Interfaces.Entities;
using System.Collections;
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Web;
using Prirenor.DA.Exceptions;
using Prirenor.BusinessEntities.Mapping;
using Prirenor.BusinessEntities.Forms;
using Prirenor.Settings;
using System;
using PrireNor.Cache;
using System.Collections.Specialized;
using PrireNor.EntityManager.SharedMD;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Metadata.Configuration;
using Prirenor.EntityManager.EntityManager.Listener;
using PrireNor.EntityManager.Entity;
using PrireNor.EntityManager.Entity.ExternalSourceProperties;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.EntityManager.Cryptography;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.EntityManager.SharedMD.converters;
using PrireNor.Commons.Logger.EventLogCore;
using LanguageExt;
using Prirenor.Injection;
using Prirenor.Interfaces.Licensing;
using Prirenor.EntityManager.Services.Triggers;
using Prirenor.Metadata;
using Prirenor.Metadata.Adapter.Migrator;
using Prirenor.Metadata.Adapter.Migrator.Entities.Relational;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.Metadata.Entities.Values;
using Prirenor.Metadata.Interfaces;
using PrireNor.EntityManager.Util;

namespace PrireNor.EntityManager
{
    public abstract partial class CEntity : IDisposable, IMetadataEntity, ICloneable
    {
        #region Fields

        private IEntityListener entityListener;
        
        /// <summary>Shared entity information across <see cref="CEntity" /> instances.</summary>
        protected CEntitySharedMD m_EntitySharedMD;

        /// <summary>
        /// Store system attribute values
        /// </summary>
        protected Dictionary<string, SystemAttrib> m_systemAttributeValues = new Dictionary<string, SystemAttrib>();

        /// <summary>Attribute values collection, sorted by attribute name.</summary>
        protected CAttributesHashTable m_htAttributes;

        /// <summary>Attribute values collection, sorted by attribute id.</summary>
        protected CAttributesHashTable m_htAttributesID;

        /// <summary>Associated User attribute values collection, sorted by name.</summary>
        protected CAttributesHashTable htAttributesAssociatedUser;

        /// <summary>Associated User attribute values collection, sorted by id.</summary>
        protected CAttributesHashTable htAttributesAssociatedUserID;

        /// <summary>Parent Entity</summary>
        internal CEntity m_oParentEntity;

        /// <summary>Facts collection, sorted by fact name.</summary>
        protected CFactsHashTable m_htFacts;

        /// <summary>Facts collection, sorted by fact id.</summary>
        protected CFactsHashTable m_htFactsID;

        /// <summary>Entity SurrogateKey value.</summary>
        protected object m_oSurrogateKeyValue;

        /// <summary>
        /// True if entity is disabled.
        /// This attribute can only be set for Parameter Entities.
        /// </summary>
        protected bool m_bDisabled;

        /// <summary>
        /// True if entity has been disabled or enabled before Update operation.
        /// </summary>
        protected bool m_bOldDisabled;

        /// <summary>Key attributes (has all key attributes when it's a composite key).</summary>
        protected CAttribute[] m_arrKeyAttribs;

        /// <summary>Unique business key attributes.</summary>
        protected CAttribute[] m_arrBizKeyAttribs;

        /// <summary>Indicates whether must write into the Read-Only fields or not.</summary>
        protected bool m_bAddExplicitSurrogateKey;

        /// <summary>Entity Location when a physical table is closed.</summary>
        internal EntityLocation m_eEntLocation;

        /// <summary>
        /// ID of the work item that generated this entity instance.
        /// By default = -1, usually set by process engine when event rules are processed.
        /// Used by audit logging process.
        /// 
        /// Note: To avoid unneeded method calls, this field is lazily loaded.
        /// </summary>
        protected long m_idWorkitem;

        /// <summary>ID of the user that generated this entity instance.
        /// By default = -1, usually set by process engine before Update or Insert operations are requested.
        /// Used by audit logging process.
        ///
        /// Note: To avoid unneeded method calls, this field is lazily loaded.
        /// </summary>
        protected int m_idUser;

        /// <summary>GUID of entity Value, used only when entity is a Parameter Entity.</summary>
        protected Guid m_Guid;

        /// <summary>Flag to indicate that the new entity instance has not been added yet.</summary>
        protected bool m_bNewEntity;

        /// <summary>Avoids clearing cached instances of an entity being added to the database.</summary>
        protected bool m_bNewClassInstanceCache;

        /// <summary>Attributes Values must be retrieved from the database when the instance object is used.</summary>
        protected bool m_bValuesRetrieved;

        /// <summary>Indicates that GetDataTable method must fill all columns schema.</summary>
        protected bool m_bFillSchema;

        /// <summary>Used for the cache of instances.</summary>
        protected long m_iInstanceCacheTicks;

        /// <summary>Entity Class instances table name.</summary>
        internal CEntityTableManager m_oTableManager;

        /// <summary> Virtual Entity Instance status.</summary>
        protected InstanceVirtualStatus m_eVirtualStatus;

        /// <summary>Flag for Dispose invocation.</summary>
        protected bool m_bDisposed;

        /// <summary>Applies to VE/RE entities: stores local final table schema.</summary>
        private System.Data.DataTable _entityTableSchema;

        /// <summary>
        /// Applies to VE/RE entities: stores id for final entity if it was used.
        /// </summary>
        private int m_finalEntityId;

        /// <summary>Indicates that attribute values are being assigned from a data row.</summary>
        internal bool mAssigningAttributeValues;

        #endregion

        #region Injected properties

        internal Lazy<IBusinessKeyFacade> _keyFacadeBuilder;

        internal Lazy<IEntityDAFacade> _entityDAFacade;

        internal Lazy<IEventLogService> _eventLog;

        #endregion

        #region Constants

        /// <summary>Separator used to build the constraint messages.</summary>
        private const string m_sStringComa = ", ";

        private const string BusinessKeyMappingKey = "BusinessKeyMapping";

        private const string UsersEntityName = "WFUSER";

        private const int MaxANCIICodeValue = 255;

        /// <summary>
        /// Lock object used when the attributes metadata is reloaded
        /// </summary>
        private static object gateway = new object();

        private static ConcurrentDictionary<string, object> htMutex = new ConcurrentDictionary<string, object>();

        #endregion

        #region Events

        public event EntityEventHandler eventHandlerUpdate;

        public event EntityEventHandler eventHandlerInsert;

        #endregion
        
        #region Abstract Methods

        internal abstract bool IsVirtualized { get; }

        protected abstract System.Data.DataTable GetEntitySchema(string columnList);
        /// <summary>Indicates whether the Entity instance exists.</summary>
        /// <param name="surrogateKeyValue">Surrogate Key value.</param>
        /// <returns>True if the Entity instance exists; otherwise, false.</returns>
        public abstract bool ExistsEntityInstanceFast(object surrogateKeyValue);

        public abstract DataTable GetIndices(string sEntIndex, string sSource);
        
        protected abstract bool TryGetAttributesValues(string columnList, out DataTableResult attribValues);

        /// <summary>Sets the empty key attributes and indicates whether all key attributes are filled.</summary>
        /// <param name="htAddCols">Attribute columns to add.</param>
        /// <returns>True if all key attributes are filled; otherwise, false.</returns>
        protected abstract bool SetEmptyKeyAttribsAndReturnTrueIfAllKeyAttributesAreFilled(Dictionary<string, CAttribData> htAddCols);

        /// <summary>Gets the Attributes values from the database.</summary>
        /// <param name="sColList">List of Physical table columns to retrieve.</param>
        /// <returns>datatable.</returns>
        protected abstract DataTableResult GetAttributesValues(string sColList);

        /// <summary>Deletes the instance Entity from the database.</summary>
        /// <remarks>Exceptions are not handled internally.</remarks>
        /// <returns>True if the Entity instance was deleted; otherwise, [false].</returns>
        protected abstract bool DeleteEntity();

        /// <summary>Updates the instance Entity in the database.</summary>
        /// <param name="htUpdateCols">Attribute columns to update.</param>
        /// <param name="bDisabledChange">True if disabled flag has changed; otherwise, false.</param>
        /// <returns>True if the Entity instance was updated; otherwise, false.</returns>
        protected abstract bool UpdateEntity(Dictionary<string, CAttribData> htUpdateCols, bool bDisabledChange);

        /// <summary>Adds the instance Entity to the database.</summary>
        /// <param name="htAddCols">Attribute columns to add.</param>
        /// <param name="systemAttribValues">values to system attributes</param>
        /// <returns>The returned value is the adding record Key.</returns>
        protected abstract object AddEntity(Dictionary<string, CAttribData> htAddCols, Dictionary<string, SystemAttrib> systemAttribValues, bool validateBK = true);

        protected abstract bool GetDisabledFlag(DataRow drAttribValueRow);

        protected abstract Guid GetGuid(DataRow drAttribValueRow);

        internal abstract string QuoteDBNameOnExternalSource(string dbName);

        internal abstract string UnquoteDBNameOnExternalSource(string dbName);

        #endregion
        #region Constructors
        #region Public

        internal CEntity()
        {
        }

        internal CEntity(int idEntity)
        {
            Initialize(idEntity);
        }

        internal CEntity(string sEntityName)
        {
            var idEntity = CEntityDA.GetEntityIdByName(sEntityName);
            Initialize(idEntity);
        }

        /// <summary>
        /// This constructor skips Initialize. The shared metadata is reused as given, and the lazy
        /// services, listener and event subscriptions stay unset. The instance starts as new,
        /// holding the supplied key.
        /// </summary>
        internal CEntity(CEntitySharedMD entitySharedMD, object surrogateKeyValue) {
            m_EntitySharedMD = entitySharedMD;
            m_oSurrogateKeyValue = surrogateKeyValue;
            m_bNewEntity = true;
        }

        private void Initialize(int idEntity)
        {
            // generate shared struct
            m_EntitySharedMD = new CEntitySharedMD();
            m_EntitySharedMD.m_idEntity = idEntity;

            // The service wrappers are resolved lazily, so the service locator is only touched
            // when a business-key or data-access call is actually made.
            _keyFacadeBuilder = new Lazy<IBusinessKeyFacade>(() =>
                ((PublicBusinessKey)Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).BusinessKeyFacade);
            _entityDAFacade = new Lazy<IEntityDAFacade>(() =>
                ((PublicBusinessKey)Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).EntityDAFacade);
            // The event log Lazy is created thread-safe (true), because it may be first read from
            // several threads that share the instance.
            _eventLog = new Lazy<IEventLogService>(() =>
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service, true);

            // Fields must be reset before the metadata loads. Those loads write into the attribute
            // and fact tables created here and into the shared metadata object.
            InitializeFields();

            // Get additional data from DB
            this.GetEntityMetaData();
            // Attribute metadata is loaded after entity metadata because it reads SurrogateKey,
            // Type, Source and Extend, which that step sets.
            this.GetAttributesMetaData();
            // Facts are loaded last. With Extend above 0 they pull the extended entity's facts
            // through CEntityManager.
            this.GetFactsMetadata();

            // Each instance gets its own listener. Update and Insert notifications go through it
            // once InternalUpdate or InternalAdd succeed.
            entityListener = new EntityListener();

            eventHandlerUpdate += new EntityEventHandler(entityListener.Update);
            eventHandlerInsert += new EntityEventHandler(entityListener.Insert);
        }

        #endregion
        #endregion

        #region Dispose

        /// <summary>Free any resources held by this instance.</summary>
        public void Dispose()
        {
            // The key is built before the check so the instance can be compared with the one held
            // in the operation cache under the "EI" region.
            string instanceCacheKey = CEMUtil.GetEntityInstanceCacheKey(this.Id, this.m_oSurrogateKeyValue);
            //Only dispose if the engine doesn't need the entity
            if (!this.m_bDisposed &&
                (!this.m_bNewEntity) &&
                !this.Equals(CCacheManager.OperationCache.GetData("EI", instanceCacheKey)))
            {
                this.DisposeAttrib(this.m_htAttributes);
                this.DisposeAttrib(this.m_htAttributesID);
                this.DisposeAttrib(this.htAttributesAssociatedUser);
                this.DisposeAttrib(this.htAttributesAssociatedUserID);

                foreach (CFact oFact in m_htFacts.Values)
                    oFact.Dispose();

                m_htFacts.Clear();
                m_htFactsID.Clear();

                // Free all event subscribers involking this entity
                eventHandlerUpdate -= new EntityEventHandler(entityListener.Update);
                eventHandlerInsert -= new EntityEventHandler(entityListener.Insert);
                this.m_bDisposed = true;
            }
        }
        #endregion

        #region Properties

        #region Basic Entity Properties

        /// <summary>Gets the entity identifier.</summary>
        /// <value>The identifier.</value>
        public virtual int Id
        {
            get { return m_EntitySharedMD.m_idEntity; }
        }

        /// <summary>Gets or sets the user associated to the stakeholder instance.</summary>
        internal int? IdAssociatedUser { get; set; }

        /// <summary>Gets or sets the user associated to the stakeholder instance when it was retrieved.</summary>
        internal int? PreviousAssociatedUser { get; set; }

        /// <summary>Gets the disabled flag before the last change.</summary>
        internal bool PreviousDisabled
        {
            get { return m_bOldDisabled; }
        }

        /// <summary>Gets the entity name.</summary>
        /// <value>The entity name.</value>
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string Name
        {
            get { return m_EntitySharedMD.m_sName; }
            set { m_EntitySharedMD.m_sName = value; }
        }

        public string ColumnList
        {
            get { return m_EntitySharedMD.ColumnsList; }
        }
        /// <summary>Gets the entity display name.</summary>
        /// <value>The entity name.</value> 
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public virtual string DisplayName
        {
            get { return m_EntitySharedMD.m_sDisplayName; }
        }

        /// <summary>The class provider</summary>
        public Guid GuidAssemblyClass
        {
            get
            {
                return m_EntitySharedMD.guidAssemblyClass;
            }
            set
            {
                m_EntitySharedMD.guidAssemblyClass = value;
            }
        }

        /// <summary>The data provider</summary>
        public Guid GuidProvider
        {
            get
            {
                return m_EntitySharedMD.guidProvider;
            }
            set
            {
                m_EntitySharedMD.guidProvider = value;
            }
        }

        /// <summary>Gets the entity description.</summary>
        /// <value>The description.</value>
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string Description
        {
            get { return m_EntitySharedMD.m_sDescription; }
        }

        /// <summary>Gets the type of entity.</summary>
        /// <value>The type.</value>
        public EntityType Type
        {
            get { return m_EntitySharedMD.m_eType; }
        }

        /// <summary>Gets the Entity Table, View or Stored Procedure name.</summary>
        /// <value>The source.</value>
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string Source
        {
            get { return m_EntitySharedMD.m_sSource;}
        }

        /// <summary>Gets the entity source type.</summary>
        /// <value>The entity source type.</value>
        public EntitySourceType SourceType
        {
            get { return m_EntitySharedMD.m_eSourceType; }
        }

        /// <summary>Gets the entity surrogate key.</summary>
        /// <value>The entity surrogate key.</value>
        [System.ComponentModel.DataAnnotations.StringLength(1000)]
        public string SurrogateKey
        {
            get { return m_EntitySharedMD.m_sSurrogateKey; }
        }

        /// <summary>Gets the entity surrogate key.</summary>
        /// <value>The entity surrogate key.</value>
        public EntityKeyType SurrogateKeyType
        {
            get { return m_EntitySharedMD.m_eKeyType; }
        }

        /// <summary>
        /// Returns the GUID key for the entity
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(1000)]
        public string SurrogateGuidKey
        {
            get
            {
                // For Parameter and Catalog entities a few entity ids map to fixed column names.
                // Every other id uses "guid" + Source, which is "guidColor" for Source "Color".
                if (Type == EntityType.Parameter || Type == EntityType.System) 
                {
                    switch (Id)
                    {
                        case 1: return "guidUser";
                        case 6: return "guidPosition";
                        case 8: return null;
                        case 9: return "guidOrganization";
                        case 10: return "guidBATimezone";
                        case 11: return "guidLGLanguage";
                        default: return "guid" + Source;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Returns the GUID key for the entity
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(1000)]
        public string SurrogateGuidKeyV2
        {
            get
            {
                // The V2 form also gives application, master and stakeholder entities the baGuid
                // system column, and maps id 1 to null.
                switch (this.Type)
                {
                    case EntityType.Parameter:
                    case EntityType.System:
                        switch (this.Id)
                        {
                            case 1:
                                return null;
                            case 6:
                                return "guidPosition";
                            case 8:
                                return null;
                            case 9:
                                return "guidOrganization";
                            case 10:
                                return "guidBATimezone";
                            case 11:
                                return "guidLGLanguage";
                            default:
                                return "guid" + this.Source;
                        }
                    case EntityType.Application:
                    case EntityType.Master:
                    case EntityType.StakeHolder:
                        return "baGuid";
                    default:
                        return null;
                }
            }
        }
        #endregion
        #region Parent Entity Properties

        /// <summary>Gets the parent entity identifier.</summary>
        /// <value>The parent entity identifier.</value>
        public int IdParentEntity
        {
            get { return m_EntitySharedMD.m_idParentEntity; }
        }

        /// <summary>Gets the parent entity object given the idParentEntity in the whole process structure tree</summary>
        public CEntity ParentEntity
        {
            get
            {
                // If there is no parent entity return null
                if (IdParentEntity > 0)
                {
                    CEntity oEntity = CEntityManager.GetEntity(IdParentEntity);

                    // If instance exist select the correct one.
                    if (m_oSurrogateKeyValue != null)
                    {
                        m_oParentEntity = CEntityManager.GetEntity(IdParentEntity, this.Attributes[this.ParentEntityAttribute].Value);
                        oEntity.Dispose();
                    }
                    else
                        m_oParentEntity = oEntity;

                    return m_oParentEntity;
                }
                else
                    return null;
            }
        }

        /// <summary>Gets parent entity attribute name</summary>
        /// <value>parent entity attribute name.</value>
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string ParentEntityAttribute
        {
            get
            {
                // The parent attribute is looked up lazily, and the result is stored on shared
                // metadata for all instances.
                if (m_EntitySharedMD.m_sParentEntityAttribute == null)
                    this.FindParentEntityAttribute();

                return m_EntitySharedMD.m_sParentEntityAttribute;
            }
        }

        /// <summary>Gets the parent entity business key attribute identifier.</summary>
        /// <value>The parent entity business key attribute identifier.</value>
        public int ParentEntityAttributeId
        {
            get
            {
                if (m_EntitySharedMD.m_idParentEntityAttribute == 0)
                    this.FindParentEntityAttribute();

                return m_EntitySharedMD.m_idParentEntityAttribute;
            }
        }

        #endregion
        #region Other Entity Related Properties

        /// <summary>Gets the display attrib.</summary>
        /// <value>The entity name.</value>
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string DisplayAttrib
        {
            get { return m_EntitySharedMD.m_sDisplayAttrib; }
        }

        /// <summary>Gets the value display attrib.</summary>
        /// <value>The value display attrib.</value>
        [System.ComponentModel.DataAnnotations.StringLength(1000)]
        public string DisplayAttribValue
        {
            // A missing display attribute or a null value yields an empty string.
            get { return this.Attributes[this.DisplayAttrib]?.ValueLocalized?.ToString() ?? string.Empty; }
        }

        /// <summary>Gets the display attribute (the attribute DisplayAttrib names).</summary>
        public CAttribute DisplayAttribute
        {
            get { return this.Attributes[this.DisplayAttrib]; }
        }

        /// <summary>Gets the attributes' metadata in their display order.</summary>
        public IEnumerable<CAttributeMD> AttributesSortedByDisplayOrder
        {
            get { return new CEntityMD(null, this.m_EntitySharedMD.m_idEntity).Attributes.Values.Cast<CAttributeMD>().OrderBy(a => a.DisplayOrder); }
        }

        /// <summary>Gets the entity admin flag.</summary>
        /// <value>The entity admin flag.</value>
        public virtual bool Administrable
        {
            get { return m_EntitySharedMD.m_bAdministrable; }
        }

        /// <summary>Gets the entity logged flag.</summary>
        /// <value>The entity logged flag.</value>
        public bool Logged 
        { 
            get { return m_EntitySharedMD.m_bLogged; } 
        }
        
        /// <summary>Gets the entity content type.</summary>
        /// <value>The entity content type.</value>
        public virtual EntityContentType ContentType
        {
            get { return m_EntitySharedMD.m_eContentType; }
        }

        /// <summary>Gets the flag that indicates if the entity uses the PrireNorAppEntityClosed field.</summary>
        /// <value>True if the entity module uses the PrireNorAppEntityClosed field; otherwise, false.</value>
        public bool ClosedInstancesTable
        {
            get { return m_EntitySharedMD.m_bClosedInstancesTable; }
        }

        #endregion
        #region Provider Properties

        /// <summary>Gets the data source Provider name for the entity class</summary>
        [System.ComponentModel.DataAnnotations.StringLength(1000)]
        public string ProviderName
        {
            get { return m_EntitySharedMD.m_sProviderName; }
        }

        /// <summary>Gets the Assembly (in UPL) containing the entity class file (business logic compiled class extended)</summary>
        [System.ComponentModel.DataAnnotations.StringLength(2000)]
        public string AssemblyProviderName
        {
            get { return m_EntitySharedMD.m_sAssemblyProviderName; }
        }

        /// <summary>Gets the class name if the entity class extended</summary>
        [System.ComponentModel.DataAnnotations.StringLength(1000)]
        public string ClassProviderName
        {
            get { return m_EntitySharedMD.m_sClassProviderName; }
        }

        /// <summary>Gets the Virtualization type of the entity.</summary>
        [System.ComponentModel.DataAnnotations.StringLength(1000)]
        public string EntityKeySource
        {
            get { return m_EntitySharedMD.m_sEntityKeySource; }
        }

        /// <summary>Gets the external source filter for the virtual entity</summary>
        [System.ComponentModel.DataAnnotations.StringLength(4250)]
        public string ExternalSourceFilter
        {
            get
            {
                HybridDictionary htMetadata = m_EntitySharedMD.m_htEntityMetadata;
                if (htMetadata != null && htMetadata.Contains("ExternalSourceFilter"))
                {
                    object oSerializedValue = htMetadata["ExternalSourceFilter"];

                    // Stored metadata values are URL-encoded, so they are decoded on read.
                    return (oSerializedValue == null) ? string.Empty : HttpUtility.UrlDecode(oSerializedValue.ToString());
                }

                return string.Empty;
            }
        }

        internal BusinessKeyMapping BusinessKeyMapping
        {
            get
            {
                HybridDictionary htMetadata = m_EntitySharedMD.m_htEntityMetadata;
                if (htMetadata == null || !htMetadata.Contains(BusinessKeyMappingKey))
                    return null;

                object serializedValue = htMetadata[BusinessKeyMappingKey];
                // A null stored mapping is deserialised from an empty string rather than skipped.
                var serializedValueNotEmpty = serializedValue != null ? HttpUtility.UrlDecode(serializedValue.ToString()) : string.Empty;
                return BusinessKeyMapping.Deserialize(serializedValueNotEmpty);
            }
        }

        /// <summary>Gets the provider metadata</summary>
        public HybridDictionary ProviderMetadata
        {
            get { return m_EntitySharedMD.m_htProviderMetadata; }
        }

        #endregion
        #region Metadata Properties

        /// <summary>Assembly Name if the entity class extended</summary>
        [System.ComponentModel.DataAnnotations.StringLength(2500)]
        public string AssemblyEntityName
        {
            get { return m_EntitySharedMD.m_sAssemblyEntityName; }
        }

        /// <summary>Class Name if the entity class extended</summary>
        [System.ComponentModel.DataAnnotations.StringLength(2500)]
        public string ClassEntityName
        {
            get { return m_EntitySharedMD.m_sClassEntityName; }
        }

        /// <summary>Full Class Name if the entity class extended</summary>
        [System.ComponentModel.DataAnnotations.StringLength(2500)]
        public string FullClassEntityName
        {
            get { return m_EntitySharedMD.m_sFullClassEntityName; }
        }

        /// <summary>Gets the Cache TimeOut for the entity instances, Number of ticks.</summary>
        public long InstanceCacheTimeOut
        {
            get { return m_EntitySharedMD.m_lInstanceCacheTimeOut; }
        }

        /// <summary>Gets the Cache TimeOut for the entity class</summary>
        public long GlobalCacheTimeOut
        {
            get
            {
                //Event based caching is only for parameter entities
                if (Type != EntityType.Parameter)
                    return 0L;
                return m_EntitySharedMD.m_lGlobalCacheTimeOut;
            }

        }

        /// <summary>Gets the metadata HashTables for the entity as Name, Value pairs.</summary>
        public HybridDictionary EntityMetadata
        {
            get { return m_EntitySharedMD.m_htEntityMetadata; }
        }

        #endregion
        #region Extra Property

        /// <summary> Contains the datase source name in square brackets </summary>
        /// <value>The quoted source.</value>
        [System.ComponentModel.DataAnnotations.StringLength(2500)]
        public string QuotedSource
        {
            get { return CDAUtil.DefaultDP.GetQuotedName(this.Source); }
        }

        /// <summary>Gets the disabled flag column name (dsbl + Source), used by Parameter and Stakeholder Entities.</summary>
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string DisabledColumnName
        {
            get
            {
                if (Type == EntityType.Parameter || Type == EntityType.StakeHolder)
                    return "dsbl" + Source;
                return null;
            }
        }

        /// <summary>Gets the entity final entity id column name (finalEnt), used by all Entities.</summary>
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string FinalEntColumnName
        {
            get { return "finalEnt"; }
        }

        /// <summary>Gets the external source ExternalSource from entityMD (for VE entities)</summary>
        [System.ComponentModel.DataAnnotations.StringLength(2500)]
        public string ExternalSource
        {
            get { return m_EntitySharedMD.m_sExternalSource; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is virtual.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is virtual; otherwise, <c>false</c>.
        /// </value>
        public bool IsVirtual
        {
            // A replicated external entity is not counted as virtual, since its rows are also held
            // locally.
            get { return (SourceType == EntitySourceType.ExternalSource && !Replicated); }
        }

        /// <summary>
        /// Indicates if the entity is virtual o replicated
        /// </summary>
        public bool IsVirtualOrReplicated
        {
            get { return (SourceType == EntitySourceType.ExternalSource); }
        }
        /// <summary>
        /// Gets the replicated
        /// </summary>
        /// <value>
        /// The replicated
        /// </value>
        public bool Replicated
        {
            get { return m_EntitySharedMD.m_bReplicated; }
        }

        /// <summary>
        /// Gets the identifier source replication
        /// </summary>
        /// <value>
        /// The identifier source replication
        /// </value>
        public Guid guidSrcReplication
        {
            get { return m_EntitySharedMD.guidSrcReplication; }
        }

        /// <summary>
        /// Arrays the key attribute columns.
        /// </summary>
        public string[] KeyAttributeColumns
        {
            get
            {
                return m_EntitySharedMD.m_arrsKeyAttribColumns;
            }
        }

        /// <summary>
        /// External Source Properties
        /// </summary>
        /// <value>
        /// The external source properties.
        /// </value>
        internal virtual IExternalSourceProperties ExternalSourceProperties
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the extend
        /// </summary>
        public int Extend
        {
            get
            {
                return m_EntitySharedMD.m_iExtend;
            }
        }

        /// <summary>
        /// Gets the system attributes
        /// </summary>
        public Dictionary<string, ValueConverter> SystemAttributes
        {
            get
            {
                return m_EntitySharedMD.m_systemAttributes;
            }
        }
        #endregion
        #region Instance Properties

        /// <summary>Gets this instance surrogate key value.</summary>
        /// <value>The surrogate key.</value>
        public object SurrogateKeyValue
        {
            get
            {
                // If entity is new return the surogate key value taking into account that could be NULL
                if (m_bNewEntity)
                    return m_oSurrogateKeyValue;
                else
                {
                    // If the surrogate key value is not set, then force de get of attributes
                    // in order to obtain the value of surrogate key
                    if (UtilCommons.IsNull(m_oSurrogateKeyValue))
                        this.GetAttributesValues();

                    return m_oSurrogateKeyValue;
                }
            }
            set
            {
                // The key may only be set before the first Add. The value is converted to the
                // entity's key type here.
                if (m_bNewEntity)
                {
                    m_oSurrogateKeyValue = CEMUtil.CheckEntityKeyType(SurrogateKeyType, value, Id);
                }
                else
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_KeyForbidden, String.Format(CResources.GetResourceString("CEntity_KeyForbidden", "CEntity (ID {0} Key {1}) - Setting key value for an existing entity instance is forbidden."), this.Id, this.m_oSurrogateKeyValue));
            }
        }


        /// <summary>
        /// Determines if the entity instance is disabled.
        /// </summary>
        public bool Disabled
        {
            get
            {
                // Until values are retrieved, reading the flag triggers the fill so the stored
                // state is returned rather than the default false.
                if (!m_bValuesRetrieved)
                    FillDisabledFlag();
                return m_bDisabled;
            }
            set
            {
                // Only Parameter and Stakeholder entities accept the flag. Other types throw
                // rather than ignore it.
                if (Type == EntityType.Parameter || Type == EntityType.StakeHolder)
                {
                    // Fill handles disable property correctly just retrieve attributes if they are not filled
                    if (!m_bValuesRetrieved)
                        FillDisabledFlag();

                    m_bDisabled = value;
                }
                else
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_DisabledForbidden, CResources.GetResourceString("CEntity_DisabledForbidden", "Setting Disabled property is forbidden for non Parameter Entities."));
            }
        }

        /// <summary>Gets the entity instance GUID.</summary>
        /// <remarks>It is used only for parameterized entities instances.</remarks>
        public virtual Guid GUID
        {
            get
            {
                if (!m_bValuesRetrieved)
                    FillGUID();

                return m_Guid;
            }
            set
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_DisabledForbidden, CResources.GetResourceString("CEntity_DisabledForbidden", "Setting GUID property is only for System Entities."));
            }
        }

        /// <summary>Gets the entity Guid from MTgui_entity.</summary>
        public Guid GuidEnt
        {
            get
            {
                return m_EntitySharedMD.guidEnt;
            }
        }

        /// <summary>Determines if the entity instance is executing a workflow.</summary>
        public bool HasTrigger
        {
            get
            {
                bool retHasTrigger = false;

                if (m_EntitySharedMD.m_eType == EntityType.Master || m_EntitySharedMD.m_eType == EntityType.StakeHolder)
                {
                    retHasTrigger = LoadHasTrigger();
                }

                return retHasTrigger;
            }
            set
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_DisabledForbidden, CResources.GetResourceString("CEntity_DisabledForbidden", "Setting HasTigger property is only for System Entities."));
            }
        }
        /// <summary>
        /// Indicates whether must write into the Read-Only fields or not.
        /// </summary>
        internal bool AddExplicitSurrogateKey
        {
            get { return m_bAddExplicitSurrogateKey; }
            set { m_bAddExplicitSurrogateKey = value; }
        }
        /// <summary>
        /// Gets or sets the id workitem.
        /// </summary>
        public long IdWorkitem
        {
            get 
            {
                //To avoid unneeded method calls, this field is lazily loaded.
                if (m_idWorkitem < 0)
                {
                    if (CSettingsFactory.GetBoolean("EnableEntityLog", false))
                    {
                        //Get idWorkItem from cache, set by process engine
                        object idWorkitemValue = CCacheManager.OperationCache.GetData("CWI", "CWI");
                        m_idWorkitem = (idWorkitemValue != null) ? Convert.ToInt64(idWorkitemValue) : m_idWorkitem;
                    }
                }
                return m_idWorkitem; 
            }
            set 
            {
                // With entity logging disabled, assignments are ignored and the value stays -1.
                if (CSettingsFactory.GetBoolean("EnableEntityLog", false))
                {
                    m_idWorkitem = value; 
                }
            }
        }

        /// <summary>
        /// Gets or sets the id user.
        /// </summary>
        public int IdUser
        {
            get 
            {
                //To avoid unneeded method calls, this field is lazily loaded.
                if (m_idUser <= 0)
                {
                    if (CSettingsFactory.GetBoolean("EnableEntityLog", false))
                    {
                        //Get idUser from cache, set by process engine
                        object idUserValue = CCacheManager.OperationCache.GetData("CUS", "CUS");
                        m_idUser = (idUserValue != null) ? Convert.ToInt32(idUserValue) : m_idUser;
                    }
                }
                return m_idUser; 
            }
            set 
            {
                if (CSettingsFactory.GetBoolean("EnableEntityLog", false))
                {
                    m_idUser = value; 
                }
            }
        }


        /// <summary>Gets or sets if the GetDataTable must fill all columns schema.</summary>
        /// <remarks>True if this instance must fill all columns schema; otherwise, false.</remarks>
        public bool FillSchema
        {
            get { return m_bFillSchema; }
            set
            {
                m_bFillSchema = value;
                //Propagate to TableManager if already instanced
                if (m_oTableManager != null)
                    m_oTableManager.FillSchema = value;
            }
        }

        /// <summary>Determines if the Get* methods must retrieve disabled entity instances.</summary>
        /// <remarks>They can only be set to False for Parameter entities.</remarks>
        public bool RetrieveDisabledInstances
        {
            // The setter does nothing. Only Parameter entities ever report true.
            get { return Type == EntityType.Parameter; }   // All other types will return FALSE.
            set { }
        }

        /// <summary>Determines if the Get* methods must retrieve the dsblSource column or not.</summary>
        public bool RetrieveDisabledColumn
        {
            get { return Type == EntityType.Parameter; } // All other types will return FALSE.
            set { }
        }

        /// <summary>Gets the key attribute Values, ordered by column number.</summary>
        public object[] KeyAttributeValues
        {
            get
            {
                this.GetAttributesValues();

                // The array is sized from m_arrKeyAttribs, while values are read through
                // KeyAttributes, which reloads the composite key first.
                object[] keyValues = new object[m_arrKeyAttribs.Length];
                for (int i = 0; i < m_arrKeyAttribs.Length; i++)
                {
                    CAttribute oAttrib = this.KeyAttributes[i];
                    keyValues[i] = oAttrib.Value;
                }
                return keyValues;
            }
        }

        /// <summary>Gets a value indicating whether this instance has its key attrib values filled.</summary>
        public bool KeyAttributeValuesFilled
        {
            get
            {
                foreach (CAttribute oAttrib in m_arrKeyAttribs)
                {
                    // Attributes filled from the external source count as filled even when empty.
                    if (UtilCommons.IsEmpty(oAttrib.Value) && !oAttrib.AutoFillFromExternalSource) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets the number of entity instances.
        /// </summary>
        public int InstanceCount
        {
            get
            {
                // The count is looked up in the global cache first, then in the operation cache,
                // then in the database.
                object oValue = CCacheManager.GlobalCache.GetData("EC", this.Id.ToString(CultureInfo.InvariantCulture));

                if (UtilCommons.IsNull(oValue))
                {
                    oValue = CCacheManager.OperationCache.GetData("EC", this.Id.ToString(CultureInfo.InvariantCulture));
                }

                if (UtilCommons.IsNull(oValue))
                {
                    oValue = CEntityDA.GetEntityInstancesCount(this.SurrogateKeyType == EntityKeyType.Composite ? this.EntityKeySource : this.Source, this.SurrogateKey);
                    // A count of zero is not cached, so an empty entity is recounted on every
                    // call.
                    if (Convert.ToInt32(oValue) != 0)
                        CCacheManager.GlobalCache.Add("EC", this.Id.ToString(), oValue, CacheItemPriority.Normal);
                }

                return (int)oValue;
            }
        }

        /// <summary>
        /// Gets the number of enabled entity instances
        /// </summary>
        public int EnabledInstanceCount
        {
            get
            {
                object oValue = CCacheManager.GlobalCache.GetData("EEC", this.Id.ToString(CultureInfo.InvariantCulture));

                if (UtilCommons.IsNull(oValue))
                {
                    oValue = CCacheManager.OperationCache.GetData("EEC", this.Id.ToString(CultureInfo.InvariantCulture));
                }

                if (UtilCommons.IsNull(oValue))
                {
                    string entitySource = this.Source;
                    string disabledAttribute = "dsbl" + Source;
                    int instanceVirtualState = 0;

                    // Composed-key entities count rows of EntityKeySource whose
                    // BAInstanceVirtualState is 100, instead of using the dsbl column.
                    if (this.SurrogateKeyType == EntityKeyType.Composite)
                    {
                        entitySource = this.EntityKeySource;
                        disabledAttribute = "BAInstanceVirtualState";
                        instanceVirtualState = 100;
                    }

                    oValue = CEntityDA.GetEnabledEntityInstancesCount(entitySource, disabledAttribute, instanceVirtualState);
                    if (Convert.ToInt32(oValue) != 0)
                        CCacheManager.GlobalCache.Add("EEC", this.Id.ToString(CultureInfo.InvariantCulture), oValue, CacheItemPriority.Normal);
                }

                return (int)oValue;
            }
        }

        /// <summary>
        /// Whether this entity has any of its composite key attributes references an external source (virtual or replicated) attribute
        /// </summary>
        public bool CompKeyWithVirtOrRepRelatedEntity
        {
            get
            {
                return InternalCompKeyWithVirtOrRepRelatedEntity();
            }
        }

        /// <summary>
        /// Gets the composite key attribute columns.
        /// </summary>
        /// <value>
        /// The composite key attribute columns.
        /// </value>
        public string[] CompositeKeyAttributeColumns
        {
            get
            {
                // Results are cached per entity id under "CKAC". For related virtual or replicated
                // keys each entry is "column,sameExtSrcColumn".
                string[] attribSources = CCacheManager.GlobalCache.GetData(
                    "CKAC", this.Id.ToString(CultureInfo.InvariantCulture)) as string[];
                if (attribSources != null)
                {
                    return attribSources;
                }

                int i = 0;
                if (CompKeyWithVirtOrRepRelatedEntity)
                {
                    // Need keys source (original and replicated/virtualized)
                    attribSources = new string[m_EntitySharedMD.m_arrsKeyAttribColumns.Length];
                    foreach (string source in m_EntitySharedMD.m_arrsKeyAttribColumns)
                    {
                        // A metadata object is built for every key column, so a three-column key
                        // builds three.
                        CEntityMD oEntityMD = new CEntityMD(null, this.m_EntitySharedMD.m_idEntity);
                        CAttributeMD oAttribMD = oEntityMD.Attributes[source];
                        attribSources[i] = source; // Default
                        if (oAttribMD.IdRelatedEntity > 0 && !string.IsNullOrEmpty(oAttribMD.AttribWithSameExtSrc))
                        {
                            attribSources[i] = source + "," + oAttribMD.AttribWithSameExtSrc;
                        }
                        i++;
                    }
                }
                else
                {
                    // Only referenced entity source
                    attribSources = m_EntitySharedMD.m_arrsKeyAttribColumns;
                }

                if (attribSources != null)
                    CCacheManager.GlobalCache.Add("CKAC", this.Id.ToString(CultureInfo.InvariantCulture), attribSources);

                return attribSources;
            }
        }

        /// <summary>Gets Entity Attributes collection, sorted by attribute name.</summary>
        /// <value>The attributes.</value>
        /// <remarks>After get the list, allways use de GetAttributesValues method to guarantee that the attributes are loaded.</remarks>
        public CAttributesHashTable Attributes
        {
            get
            {
                // The collection's own lazy load must complete before values are fetched into it.
                if (m_htAttributes != null)
                    m_htAttributes.AssureAreLoaded();

                this.GetAttributesValues();
                return m_htAttributes;
            }
        }

        /// <summary>Gets Entity Attributes collection, sorted by attribute id.</summary>
        /// <value>The attributes.</value>
        public virtual CAttributesHashTable AttributesID
        {
            get
            {
                if (m_htAttributesID != null)
                    m_htAttributesID.AssureAreLoaded();

                this.GetAttributesValues();
                return m_htAttributesID;
            }
        }

        /// <summary>Gets the associated User Attributes collection, sorted by attribute name.</summary>
        /// <value>The User Attributes.</value>
        public CAttributesHashTable AttributesAssociatedUser
        {
            get
            {
                this.GetAttributesValues();
                return htAttributesAssociatedUser;
            }
        }

        /// <summary>Gets the associated User Attributes collection, sorted by attribute ID.</summary>
        /// <value>The User Attributes.</value>
        public CAttributesHashTable AttributesAssociatedUserID
        {
            get
            {
                this.GetAttributesValues();
                return htAttributesAssociatedUserID;
            }
        }

        /// <summary>Gets Entity Facts collection, sorted by fact name.</summary>
        /// <value>The facts.</value>
        public CFactsHashTable Facts
        {
            get
            {
                SetFactsParentEntityKey();
                return m_htFacts;
            }
        }

        /// <summary>Gets Entity Facts collection, sorted by fact id.</summary>
        /// <value>The facts.</value>
        public CFactsHashTable FactsID
        {
            get
            {
                SetFactsParentEntityKey();
                return m_htFactsID;
            }
        }

        /// <summary>Gets the key attribute Values, ordered by column number.</summary>
        public CAttribute[] KeyAttributes
        {
            get
            {
                this.GetAttributesValues();

                // Entity key extend if required
                GetCompositeKeyMetaData();

                return m_arrKeyAttribs;
            }
        }

        /// <summary>Gets the Unique business key Attribute's values, ordered by column number of display attribute..</summary>
        public CAttribute[] BizKeyAttributes
        {
            get
            {
                this.GetAttributesValues();
                return m_arrBizKeyAttribs;
            }
        }

        public int FinalEntityId
        {
            get { return m_finalEntityId; }
        }

        /// <summary>
        /// Indicates if m_finalEntityId corresponds to the (maybe virtual) entity Id also. I.e.: it is the (actual/virtual) entity itself.
        /// </summary>
        public bool IsFinalEntity
        {
            // A final entity id of 0 (not read) also counts as final.
            get { return (m_finalEntityId == 0 || m_finalEntityId == this.m_EntitySharedMD.m_idEntity); }
        }

        internal string[] AttributeExternalSources
        {
            get { return m_EntitySharedMD.m_arrsAttribExternalSources; }
        }

        internal string[] ExcludedAttribSources
        {
            get { return m_EntitySharedMD.m_arrsExcludedAttribSources; }
        }

        internal string[] AllAttributeExternalSources
        {
            get { return m_EntitySharedMD.m_arrsAllExternalSources; }
        }
        /// <summary>Gets/sets a value indicating whether this instance is new.</summary>
        /// <value><c>true</c> if this instance is new; otherwise, <c>false</c>.</value>
        internal bool NewEntity
        {
            get { return m_bNewEntity; }
            set { m_bNewEntity = value; }
        }

        internal bool NewClassInstanceCache
        {
            get { return m_bNewClassInstanceCache; }
            set { m_bNewClassInstanceCache = value; }
        }

        /// <summary>Gets the Table Manager for this entity.</summary>
        internal CEntityTableManager TableManager
        {
            get
            {
                // The table manager is created on first use and inherits the current FillSchema
                // value.
                if (m_oTableManager == null)
                    m_oTableManager = new CEntityTableManager(this.Id) { FillSchema = m_bFillSchema };

                return m_oTableManager;
            }
        }

        /// <summary>
        /// Gets or sets the virtual status of the entity instance
        /// </summary>
        public InstanceVirtualStatus VirtualStatus
        {
            get { return m_eVirtualStatus; }
            set { m_eVirtualStatus = value; }
        }

        /// <summary>
        /// Gets the Encrypted Attributes information list
        /// </summary>
        internal List<EncryptedAttributeInfo> EncryptedAttributes
        {
            get { return this.m_EntitySharedMD.m_listEncryptedAttributes; }
        }

        /// <summary>
        /// Returns true when any attribute requires encryption when saving.
        /// </summary>
        internal bool IsAnyAttributeEncrypted
        {
            get
            {
                // The list is set by GetAttributesMetaData. Before that it is null, and this
                // property would throw.
                return (this.m_EntitySharedMD.m_listEncryptedAttributes.Count > 0);
            }
        }

        #endregion
        #region Business Key properties
        internal BusinessKeyMetadata BusinessKeyMetadata { get; set; }

        internal BusinessKeyValue BusinessKey { get; set; }
        #endregion
        #endregion
        #region Methods
        #region Public

        /// <summary>Updates the instance Entity in the database.</summary>
        /// <remarks>Exceptions are not handled at all, due to the final Update method must guaranty that 
        /// every inserted/updated entity be logged before returning the response to the client.
        /// In this case (a customController exception) if any exception is handled the log process
        /// will be inevitably cancelled.</remarks>
        /// <returns>True if the instance Entity is updated; otherwise, false.</returns>
        public bool Update()
        {
            return InternalUpdate(false, /*Check Integrity*/true);
        }

        /// <summary>Adds the instance Entity to the database.</summary>
        /// <remarks>
        /// <para>Exceptions are not handled at all, due to the final Update method must guaranty that 
        /// every inserted/updated entity be logged before returning the response to the client.
        /// In this case (a customController exception) if any exception is handled the log process
        /// will be inevitably cancelled.</para>
        /// <para><b>Business Support Note</b> or further, SPs will have to check get_inserted_surrogate_key DB function!.</para>
        /// </remarks>
        /// <returns>The added row ID.</returns>
        public virtual object Add(bool validateBK = true)
        {
            return InternalAdd(validateBK);
        }

        public object CheckIfBusinessKeyExists()
        {
            var htAddCols = this.BuildAddColumnList();
            return CEntityDA.ExistsBusinessKeyOnStandardEntities(this.SurrogateKey, this.Source, this.BizKeyAttributes, htAddCols);
        }

        
        /// <summary>Deletes this instance Entity from the database.</summary>
        /// <returns>True if the instance Entity is deleted; otherwise, false.</returns>
        /// <remarks>
        /// <para>Exceptions are not handled at all, due to the final Update method must guaranty that 
        /// every inserted/updated/deleted entity be logged before returning the response to the client.
        /// In this case (a customController exception) if any exception is handled the log process
        /// will be inevitably cancelled.</para>
        /// <para>Set the IdWorkitem this kind of logging is enabled.</para>
        /// <para>In testing mode, checks if this entity has dependant entities in other entities before
        /// deleting it.</para>
        /// <para><b>Performance warning!</b></para>
        /// <para>If the instance was not retrieved from the DB, then retrieve it before pass it to this method.</para>
        /// </remarks>
        /// <exception cref="CEntityManagerException">Deleting not existing entity instance.</exception>
        /// <exception cref="CEntityManagerException">Deleting application entity instance.</exception>
        /// <exception cref="CEntityManagerException">Deleting closed entity instance.</exception>
        /// <exception cref="CEntityManagerException">Deleting referenced entity instance.</exception>
        public bool Delete()
        {
            // Check new instances
            if (m_bNewEntity)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_CanntDelete, String.Format(CResources.GetResourceString("CEntity_CanntDelete", "CEntity (ID {0} Key {1}) - Entity can't be deleted, must be added first."), this.Id, this.m_oSurrogateKeyValue));

            // Ensure we are not deleting an application entity
            if (Type == EntityType.Application)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_AppDelete, String.Format(CResources.GetResourceString("CEntity_AppDelete", "CEntity (ID {0} Key {1}) - Deleting instances to an application entity is forbidden."), this.Id, this.m_oSurrogateKeyValue));

            // Ensure we are not deleting instances from a closed entity
            if (this.m_eEntLocation == EntityLocation.ClosedEntity)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_ClosedDelete, String.Format(CResources.GetResourceString("CEntity_ClosedDelete", "CEntity (ID {0} Key {1}) - Entity can't be deleted, it's a closed entity."), this.Id, this.m_oSurrogateKeyValue));

            // Get all attributes values
            this.GetAttributesValues();

            #region Traceability feature: Check if it has children before deleting

            if (CEMUtil.EntityTesting)
            {
                stRefEntityInfo oRefEntityInfo = CEntityDA.TestExistsReferencingEntityInstance(this.Id, this.m_oSurrogateKeyValue);
                if (oRefEntityInfo.idEntity > 0)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_DeleteReferenced, String.Format(CResources.GetResourceString("CEntity_DeleteReferenced", "Entity Testing delete error"), this.Name, this.m_oSurrogateKeyValue, CEntityManager.GetEntity(oRefEntityInfo.idEntity).Name, oRefEntityInfo.oSurrogateKeyValue));
            }
            #endregion

            #region Log feature: Get all attributes stored values for logging, just clone
            Dictionary<string, CAttribData> htDeleteCols = null;
            // Audit values are collected only when both a work item (at least 0) and a user (above
            // 0) are set. Otherwise htDeleteCols stays null and the delete log receives null.
            if (IdWorkitem >= 0 && IdUser > 0) // Log auditory is enabled
            {
                // The values are captured before DeleteEntity, because after the delete the
                // attributes are reset to DBNull below.
                htDeleteCols = new Dictionary<string, CAttribData>(this.m_htAttributes.Count);

                foreach (CAttribute oAttrib in this.m_htAttributes.Values)
                    if (!UtilCommons.IsEmpty(oAttrib.Value))
                        htDeleteCols.Add(oAttrib.Source,
                            new CAttribData(oAttrib.ContainingEntity.Source, oAttrib.IdEnt, oAttrib.Id, oAttrib.Value, oAttrib.Type, oAttrib.MaxLength, oAttrib.Source, null));
            }
            #endregion

            // Closed, new and application-entity instances were already rejected above, so this
            // call only runs for an open, stored, non-application instance.
            bool bRetorno = this.DeleteEntity();

            #region Log feature
            if (Logged)
            {
                CEntityDA.LogDeleteEntity(SurrogateKey, this.m_oSurrogateKeyValue, Id, this.IdWorkitem, this.IdUser, htDeleteCols);
            }

            #endregion

            // The instance is removed from cache while m_oSurrogateKeyValue still holds the
            // deleted key, because the cache key is built from it.
            CEntityManager.RemoveEntityInstanceFromCache(this);

            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                oAttrib.InternalValue = DBNull.Value;
                oAttrib.InternalChanged = false;
            }

            // If the deleted instance is a Parameter/Catalog remove it from Global cache.
            if (Type == EntityType.Parameter || Type == EntityType.System || IsUserEntity())
            {
                // SurrogateKeyValue still holds the deleted key at this point, so the EI, EIR and
                // EIC keys below are built with the deleted key.
                CCacheManager.GlobalCache.Remove("ET", Id.ToString(CultureInfo.InvariantCulture));
                CCacheManager.GlobalCache.Remove("EI", CEMUtil.GetEntityInstanceCacheKey(Id, SurrogateKeyValue));
                CCacheManager.GlobalCache.Remove("EIR", CEMUtil.GetEntityInstanceCacheKey(Id, SurrogateKeyValue));
                CCacheManager.GlobalCache.Remove("EC", Id.ToString(CultureInfo.InvariantCulture));
                CCacheManager.GlobalCache.Remove("EEC", Id.ToString(CultureInfo.InvariantCulture));
                RemoveEntityFactsFromCache();
                if (CEntityManager.USE_VOLATILE_CACHE)
                    CCacheManager.GlobalCache.Remove("EIC", String.Format("{0}@{1}", Id, SurrogateKeyValue));
            }

            // After a delete the object reverts to a new, unsaved state. Update and Delete will
            // then throw, and Add can insert it again.
            this.m_oSurrogateKeyValue = null;
            this.m_bNewEntity = true;

            return bRetorno;
        }

        /// <summary>This method uses a DOT separated attributes pathway to get the Attribute value. Example GetAttribValue("pOrder.pAccount.Name").</summary>
        /// <param name="sPath">The DOT separated values pathway (attributes only).</param>
        /// <returns>Attribute value.</returns>
        /// <remarks>This methods make calls to enture DB, is recommended uses specyfing the pathway instead of calling this property.</remarks>
        public object GetAttribValue(string sPath)
        {
            // The last dotted segment names the attribute. For "pOrder.pAccount.Name" that is
            // "Name", read from the entity the path resolves to.
            return CEntityManager.GetEntityFromPath(this, this.m_oSurrogateKeyValue, sPath, false, false).Attributes[sPath.Substring(sPath.LastIndexOf('.') + 1)].Value;
        }

        /// <summary>This method uses a DOT separated attributes pathway to get the Attribute length. Example GetAttribValue("pOrder.pAccount.Name").</summary>
        /// <param name="sPath">The DOT separated values pathway (attributes only).</param>
        /// <returns>Attribute value.</returns>
        /// <remarks>This methods make calls to enture DB, is recommended uses specyfing the pathway instead of calling this property.</remarks>
        public int GetAttribLength(string sPath)
        {
            return CEntityManager.GetEntityFromPath(this, null, sPath, false, false).Attributes[sPath.Substring(sPath.LastIndexOf('.') + 1)].MaxLength;
        }

        /// <summary>Sets an Entity Attribute value.</summary>
        /// <param name="sPath">The DOT separated values pathway (attributes only).</param>
        /// <param name="oNewValue">The new value.</param>
        public void SetAttribValue(string sPath, object oNewValue)
        {
            CEntity oEntity = CEntityManager.GetEntityFromPath(this, this.m_oSurrogateKeyValue, sPath, true, false);
            oEntity.Attributes[sPath.Substring(sPath.LastIndexOf('.') + 1)].Value = oNewValue;
            // Setting a path value writes at once by updating the entity at the end of the path.
            oEntity.Update();
        }

        /// <summary>
        /// Sets a value for the system attributes
        /// </summary>
        /// <param name="key">Attribute name</param>
        /// <param name="value">New value for the attribute</param>
        /// <exception cref="PrireNor.Defs.RuntimeException">key is not a system attribute</exception>
        public void SetSystemAttributeValue(string key, object value)
        {
            ActionOverSystemAttribute(key, delegate
            {
                // The value is wrapped with the system attribute's converter from shared metadata.
                return (this.m_systemAttributeValues[key] = new SystemAttrib(this.m_EntitySharedMD.m_systemAttributes[key], value));
            });
        }

        /// <summary>
        /// gets values for system attributes
        /// </summary>
        /// <param name="key">Attribute name</param>
        /// <exception cref="PrireNor.Defs.RuntimeException">key is not a system attribute</exception>
        /// <returns>Attribute value</returns>
        public object GetSystemAttributeValue(string key)
        {
            return ActionOverSystemAttribute(key, delegate
            {
                return (this.m_systemAttributeValues.ContainsKey(key)) ? this.m_systemAttributeValues[key].Value : null;
            });
        }

        /// <summary>
        /// Action over system attribute
        /// </summary>
        /// <param name="key">attribute name</param>
        /// <param name="action">get or set</param>
        /// <returns>value</returns>
        /// <exception cref="PrireNor.Defs.RuntimeException">key is not a system attribute</exception>
        private object ActionOverSystemAttribute(string key, Func<object> action)
        {
            // Unknown keys throw rather than creating a new system attribute.
            if (this.m_EntitySharedMD.m_systemAttributes.ContainsKey(key))
            {
                return action();
            }
            else
                throw new PrireNor.Defs.RuntimeException(key + " is not a system attribute");
        }

        /// <summary>Sets an Entity Attribute value.</summary>
        /// <param name="oNewValue">The new value.</param>
        /// <remarks>Only for Parameter Entities.</remarks>
        public void SetDisabled(object oNewValue)
        {
            this.Disabled = (bool)CEMUtil.GetNewValue(oNewValue, EDataType.Boolean);
        }

        /// <summary>Gets the Entity Attribute from source. Case insensitive.</summary>
        /// <param name="sSrc">The source.</param>
        /// <returns>the Attribute from the specified Attribute source. null if not exist</returns>
        public CAttribute GetAttributeFromSource(string sSrc)
        {
            // Locate in all entity Attributes collection
            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                if (string.Equals(oAttrib.Source, sSrc, StringComparison.OrdinalIgnoreCase))
                    return oAttrib;
            }
            return null;
        }
        /// <summary>Gets the first entity Attribute that has the specified externalSource.</summary>
        /// <remarks>May return null. It returns the first attribute found with the same specified external source.</remarks>
        public CAttribute GetAttributeFromExtSource(string externalSource)
        {
            // Locate in all entity Attributes collection
            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                if (string.Equals(oAttrib.ExternalSource, externalSource, StringComparison.OrdinalIgnoreCase))
                    return oAttrib;
            }
            return null;
        }

        /// <summary>
        /// The attribute of that name, else the one with that source, else the one with that external
        /// source (017's live-process default values); null when none has it.
        /// </summary>
        public CAttribute GetAttributeFromNameOrSourceOrExternalSource(string name)
        {
            return this.Attributes[name] ?? GetAttributeFromSource(name) ?? GetAttributeFromExtSource(name);
        }

        /// <summary>
        /// Indicates wether the specified column is part of the BizKey attributes.
        /// </summary>
        /// <param name="columnName">The name of the column being checked.</param>
        /// <returns>True if the column is contained, false otherwise.</returns>
        public bool ContainsBusinessKeyColumn(string columnName)
        {
            return this.BizKeyAttributes.Any(a => a.Name == columnName);
        }

        /// <summary>
        /// Gets a dictionary with the attribute names and values of the instance.
        /// </summary>
        public Dictionary<string, object> GetValues()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (this.Attributes.Count > 0)
            {
                // Fill attributes
                foreach (CAttribute attrib in this.Attributes.Values)
                {
                    // This condition is always true, so relations are stored as their raw value
                    // converted to a string.
                    if (attrib.RelatedEntity == null || attrib.RelatedEntity != null)
                    {
                        if (!UtilCommons.IsNull(attrib.Value))
                        {
                            values.Add(attrib.Name, attrib.Value.ToString());
                        }
                    }
                    else
                    {
                        CEntity oEnt = CEntityManager.GetEntity(attrib.RelatedEntity.Id, attrib.RelatedEntity.SurrogateKeyValue);
                        values.Add(attrib.Name, string.Format("{0}:{1}", oEnt.Name, oEnt.Id));
                    }
                }
            }
            return values;
        }

        /// <summary>Serializes this instance in an XML string.</summary>
        /// <returns>An XML containing the instance values</returns>
        public XmlDocument ToXml()
        {
            return ToXml(null, false);
        }

        /// <summary>
        /// Serializes this instance in an XML string.
        /// </summary>
        /// <param name="bIncludeNull">True means include nulls.</param>
        public XmlDocument ToXml(bool bIncludeNull)
        {
            return ToXml(null, bIncludeNull);
        }

        /// <summary>
        /// Serializes this instance in an XML string.
        /// </summary>
        /// <param name="sSchemaName">Name of the schema.</param>
        public XmlDocument ToXml(string sSchemaName)
        {
            return ToXml(sSchemaName, false);
        }

        public XmlDocument ToXml(string sSchemaName, string sXslName)
        {
            return ToXml(sSchemaName, false, sXslName, null);
        }

        // newer method to pass xmlSchema and use less database calls (to improve performance)
        public XmlDocument ToXml(string sSchemaName, string sXslName, XmlDocument xmlSchema)
        {
            return ToXml(sSchemaName, false, sXslName, xmlSchema);
        }
        // Used to remove teh deleted instances of the entity FilterEntityInstancesToReport
        public XmlDocument ToXml(string sSchemaName, string sXslName, XmlDocument xmlSchema, bool bfilterDisabled)
        {
            return ToXml(sSchemaName, false, sXslName, xmlSchema, bfilterDisabled);
        }

        /// <summary>Serializes this instance in an XML string.</summary>
        /// <param name="sSchemaName">Name of the schema.</param>
        /// <param name="bIncludeNull">True means include nulls.</param>
        private XmlDocument ToXml(string sSchemaName, bool bIncludeNull)
        {
            return ToXml(sSchemaName, bIncludeNull, null, null);
        }
        private XmlDocument ToXml(string sSchemaName, bool bIncludeNull, string sXslName, XmlDocument xmlSchema)
        {
            return ToXml(sSchemaName, bIncludeNull, sXslName, xmlSchema, false);
        }

        private XmlDocument ToXml(string sSchemaName, bool bIncludeNull, string sXslName, XmlDocument xmlSchema, bool bFilterDisabled)
        {
            XmlDocument xmlRetorno = new XmlDocument();
            xmlRetorno.XmlResolver = null;

            // Without a schema name or document, a schemaless XML is generated directly from
            // attributes and facts.
            if ((sSchemaName == null || sSchemaName.Length == 0) && xmlSchema == null)
            {
                // Return schemaless
                xmlRetorno.LoadXml(this.AutoGenerateXmlContent(true, true, true, bIncludeNull, null));
            }
            else
            {
                if (!String.IsNullOrEmpty(sSchemaName))
                    xmlSchema = this.GetXmlSchema(sSchemaName);

                if (xmlSchema == null)
                {
                    xmlRetorno.LoadXml(this.AutoGenerateXmlContent(true, true, true, bIncludeNull, null));
                }
                else
                {
                    // Second step: Schema indicated
                    // Modify and fix schema
                    try
                    {
                        // A placeholder element named XXXElemXXX is added to the root sequence
                        // unless it is already last there. Errors while probing the schema shape
                        // are swallowed, and the schema is used as it stands.
                        if (xmlSchema.LastChild.FirstChild != null && xmlSchema.LastChild.FirstChild.FirstChild != null && xmlSchema.LastChild.FirstChild.FirstChild.Name == "xs:complexType")
                        {
                            // A XXXElemXXX element is added only when it is not already present
                            if (!xmlSchema.LastChild.FirstChild.FirstChild.FirstChild.HasChildNodes || (xmlSchema.LastChild.FirstChild.FirstChild.FirstChild.LastChild != null && xmlSchema.LastChild.FirstChild.FirstChild.FirstChild.LastChild.Attributes["name"].Value != "XXXElemXXX"))
                            {
                                XmlElement node = xmlSchema.CreateElement("xs:element", "http://www.w3.org/2001/XMLSchema");
                                node.SetAttribute("minOccurs", "0");
                                node.SetAttribute("name", "XXXElemXXX");
                                xmlSchema.LastChild.FirstChild.FirstChild.FirstChild.AppendChild(node);
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Create DataSet and fill with master data
                    DataSet dsXml = new DataSet();
                    string schemaContent = preprocessXsd(xmlSchema);
                    // UnicodeEncoding method for General only in parts that have been manually deployed into China client.
                    schemaContent = schemaContent.Replace("utf-16","utf-8");  


                    // SOAP notification: Event with decimal property fails when received on parent.
                    schemaContent = schemaContent.Replace("xs:dateTime", "xs:string");

                    MemoryStream bawemStmSchema = new MemoryStream(Encoding.UTF8.GetBytes(schemaContent));
                    dsXml.ReadXmlSchema(bawemStmSchema);
                    //Action: Post does not work for entity nodes
                    CopyEntityToDataSet(dsXml, dsXml.Tables[0], this, null, bFilterDisabled);
                    StringBuilder xmlSchemaString = new StringBuilder();
                    DataSetToXmlString(xmlSchemaString, dsXml.Tables[0], this, null, 0, new Hashtable(), bFilterDisabled);
                    xmlRetorno.LoadXml(xmlSchemaString.ToString());
                }
            }
            // The XSL is looked up by entity, schema name and XSL name. If no XSL row is stored,
            // the untransformed XML is returned.
            if (sXslName != null)
            {
                CEntityDA Mda = new CEntityDA();
                DataTable dtXslCurr = Mda.GetXsl(Id, sSchemaName, sXslName);

                if (dtXslCurr.Rows.Count > 0)
                {
                    // Get XSLT from store
                    byte[] binXsl = (byte[])dtXslCurr.Rows[0]["xslFile"];

                    // Apply transformation if possible
                    if (binXsl != null)
                        xmlRetorno = UtilCommons.TransformXml(xmlRetorno, binXsl, false);
                }
            }

            // End result
            return xmlRetorno;
        }

        /// <summary>
        /// Builds the XML data just as ToXML, but this method may or may not return a XML document
        /// plus support for the XSL transformation
        /// </summary>
        /// <param name="sSchemaName">Name of the schema.</param>
        /// <param name="sXslName">Name of the XSL.</param>
        /// <returns>A XML document or any object.</returns>
        public object ToXmlAsObject(string sSchemaName, string sXslName)
        {
            XmlDocument xmlSchema = null;
            XmlDocument xmlRetorno = new XmlDocument();
            xmlRetorno.XmlResolver = null;

            if (sSchemaName == null || sSchemaName.Length == 0)
            {
                // Return schemaless
                xmlRetorno.LoadXml(this.AutoGenerateXmlContent(true, true, true, false, null));
            }
            else
            {
                if (!String.IsNullOrEmpty(sSchemaName))
                    xmlSchema = this.GetXmlSchema(sSchemaName);

                if (xmlSchema == null)
                {
                    xmlRetorno.LoadXml(this.AutoGenerateXmlContent(true, true, true, false, null));
                }
                else
                {
                    // Second step: Schema indicated
                    // Create DataSet and fill with master data
                    DataSet dsXml = new DataSet();
                    string schemaContent = preprocessXsd(xmlSchema);

                    MemoryStream bawemStmSchema = new MemoryStream(Encoding.UTF8.GetBytes(schemaContent));

                    dsXml.ReadXmlSchema(bawemStmSchema);
                    //Action: Post does not work for entity nodes
                    CopyEntityToDataSet(dsXml, dsXml.Tables[0], this, null, true);

                    StringBuilder xmlSchemaString = new StringBuilder();
                    DataSetToXmlString(xmlSchemaString, dsXml.Tables[0], this, null, 0, new Hashtable(), true);
                    xmlRetorno.LoadXml(xmlSchemaString.ToString());
                }
            }
            if (sXslName != null)
            {
                CEntityDA Mda = new CEntityDA();
                DataTable dtXslCurr = Mda.GetXsl(Id, sSchemaName, sXslName);

                if (dtXslCurr.Rows.Count > 0)
                {
                    // Get XSLT from store
                    byte[] binXsl = (byte[])dtXslCurr.Rows[0]["xslFile"];

                    // Apply transformation if possible
                    if (binXsl != null)
                    {
                        object response = UtilCommons.TransformXmlAsObject(xmlRetorno, binXsl, false);
                        XmlDocument xmlResponse = response as XmlDocument;
                        if (xmlResponse != null)
                        {
                            xmlRetorno = xmlResponse;
                        }
                        else
                        {
                            // A transform whose output is not XML, such as text or HTML, is
                            // returned to the caller as that object.
                            return response;
                        }
                    }
                }
            }

            // End result
            return xmlRetorno;
        }

        /// <summary>Serializes an instance in an XML.</summary>
        /// <returns>Serializes an instance in an XML.</returns>
        private string AutoGenerateXmlContent(bool bIncludeDeclaration, bool bIncludeRelatedEntities, bool bIncludeFacts, bool bIncludeNull, string sAttribName)
        {
            StringBuilder oSB = new StringBuilder();

            if (bIncludeDeclaration)
                oSB.AppendFormat(@"<?xml version=""1.0"" encoding=""utf-8""?>");

            // The root element uses the entity name, while a nested related entity uses the
            // referencing attribute name and carries entityName.
            if (sAttribName == null)
                oSB.AppendFormat(@"<{0} key=""{1}"">", this.Name, this.SurrogateKeyValue);
            else
                oSB.AppendFormat(@"<{0} entityName=""{1}"" key=""{2}"">", sAttribName, this.Name, this.SurrogateKeyValue);

            // Attributes
            if (this.Attributes.Count > 0)
            {
                /*[XML Serializer] Types not visible for serialization null
                 * [XML Serializer] NotSupportedException: Type 'System.DBNull' is not supported  */
                foreach (CAttribute oAttrib in this.Attributes.Values)
                {
                    //In order to do not generate null nodes in XML
                    if (oAttrib.Value == System.DBNull.Value)
                    {
                        if (bIncludeNull)
                            oSB.AppendFormat(@"<{0} />", oAttrib.Name);
                    }
                    //Checking if its not a related entity or if should be included
                    else if (oAttrib.RelatedEntity == null || (oAttrib.RelatedEntity != null && !bIncludeRelatedEntities))
                    {
                        if (!UtilCommons.IsNull(oAttrib.Value))
                        {
                            if (oAttrib.AttributeType.IsDateTime)
                            {
                                var xmlConvertedValue = System.Xml.XmlConvert.ToString(Convert.ToDateTime(oAttrib.Value), System.Xml.XmlDateTimeSerializationMode.Unspecified);
                                oSB.AppendFormat(@"<{0}>{1}</{0}>", oAttrib.Name, UtilCommons.ToXmlChars(xmlConvertedValue, false));
                            }
                            else
                                oSB.AppendFormat(@"<{0}>{1}</{0}>", oAttrib.Name, UtilCommons.ToXmlChars(oAttrib.Value.ToString(), false));
                        }
                    }
                    //Including related entities
                    else if (bIncludeRelatedEntities)
                    {
                        CEntity oRelEnt = CEntityManager.GetEntity(oAttrib.RelatedEntity.Id, oAttrib.RelatedEntity.SurrogateKeyValue);
                        // Nested related entities are serialised without declaration, relations or
                        // facts, which limits recursion to one level.
                        oSB.Append(oRelEnt.AutoGenerateXmlContent(false, false, false, bIncludeNull, oAttrib.Name));
                    }
                }
            }

            // Facts
            if (bIncludeFacts && this.Facts.Count > 0)
            {
                foreach (CFact oFact in this.Facts.Values)
                {
                    // Multi-valued facts are wrapped in an element named after the fact and
                    // emitted only when they have children. Single-single facts wrap the one right
                    // entity.
                    if (oFact.RelationType != FactRelationType.Single_Single)
                    {
                        if (oFact.ChildEntities.Count > 0)
                        {
                            oSB.AppendFormat(@"<{0}>", oFact.Name);
                            foreach (CEntity oEnt in oFact.ChildEntities)
                            {
                                oSB.Append(oEnt.AutoGenerateXmlContent(false, false, false, bIncludeNull, null));
                            }
                            oSB.AppendFormat(@"</{0}>", oFact.Name);
                        }
                    }
                    else
                    {
                        // Single/single fact
                        CEntity oRelEnt = oFact.RightEntity;
                        if (oRelEnt != null)
                        {
                            oSB.AppendFormat(@"<{0}>", oFact.Name);
                            oSB.Append(oRelEnt.AutoGenerateXmlContent(false, false, false, bIncludeNull,null));
                            oSB.AppendFormat(@"</{0}>", oFact.Name);
                        }
                    }
                }
            }

            if (sAttribName == null)
                oSB.AppendFormat(@"</{0}>", this.Name);
            else
                oSB.AppendFormat(@"</{0}>", sAttribName);

            return oSB.ToString();
        }

        /// <summary>Gets this instance Xml Schema.</summary>
        /// <param name="sEntityName">Name of the entity.</param>
        /// <param name="iIdForm">The id form.</param>
        /// <param name="bRequired">if set to <c>true</c> [b required].</param>
        /// <param name="bEditable">if set to <c>true</c> [b editable].</param>
        /// <param name="bVisible">if set to <c>true</c> [b visible].</param>
        /// <returns>This instance Xml Schema.</returns>
        public XmlDocument GetXmlSchema(string sEntityName, int iIdForm, bool bRequired, bool bEditable, bool bVisible)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(this.GenerateSchema(sEntityName, iIdForm, true, false, bRequired, bEditable, bVisible));
            return oDoc;
        }

        /// <summary>
        /// Gets this instance Xml Schema.
        /// </summary>
        public XmlDocument GetXmlSchema()
        {
            return this.GetXmlSchema(null, false, false, null);
        }

        /// <summary>Gets this instance Xml Schema.</summary>
        /// <returns>Xml Schema.</returns>
        public XmlDocument GetXmlSchema(string sSchemaName)
        {
            return this.GetXmlSchema(sSchemaName, false, false, null);
        }

        /// <summary>Gets this instance Xml Schema.</summary>
        /// <remarks>
        /// This funcionality will generate an XmlSchema for this instance. If some of the search arguments
        /// are set, then will retrieve a cached Xml Schema.
        /// </remarks>
        /// <returns>Xml Schema.</returns>
        public XmlDocument GetXmlSchema(bool bIncludeRelatedEntities, bool bIncludeFacts, EntitiesTree[] nodes)
        {
            return this.GetXmlSchema(null, bIncludeRelatedEntities, bIncludeFacts, nodes);
        }

        private XmlDocument GetXmlSchema(string sSchemaName, bool bIncludeRelatedEntities, bool bIncludeFacts, EntitiesTree[] nodes)
        {
            XmlDocument xmlSchema = null;

            if (sSchemaName == null)
            {
                // Schemaless
                xmlSchema = this.BuildSchema(sSchemaName);
                if (xmlSchema == null)
                {
                    // Generate simple schema
                    xmlSchema = new XmlDocument();
                    xmlSchema.LoadXml(this.AutoGenerateSchema(true, bIncludeRelatedEntities, bIncludeFacts, 1, null, nodes));
                }
            }
            else
            {
                // Retrieve cached schema, if any
                xmlSchema = this.BuildSchema(sSchemaName);
            }

            return xmlSchema;
        }

        private XmlDocument BuildSchema(string sSchemaName)
        {
            XmlDocument xmlSchema = null;
            string sEntSchXml = null;
            // Try cached schema
            CEntityDA oDA = new CEntityDA();
            DataTable dtSchema = oDA.GetSchema(m_EntitySharedMD.m_idEntity, sSchemaName);
            if (dtSchema.Rows.Count > 0)
            {
                sEntSchXml = (new StreamReader(new MemoryStream((byte[])dtSchema.Rows[0]["entSchXml"]))).ReadToEnd();
                // UnicodeEncoding method for General only in parts that have been 
                // manually deployed into China client.
                sEntSchXml = sEntSchXml.Replace("utf-16", "utf-8");                
                xmlSchema = new XmlDocument();
                xmlSchema.XmlResolver = null;
                xmlSchema.LoadXml(sEntSchXml);
            }
            return xmlSchema;
        }

        private string GenerateSchema(string sEntityName, int iIdForm, bool bIncludeDeclaration, bool bModeDeclaration, bool bRequired, bool bEditable, bool bVisible)
        {
            StringBuilder oSB = new StringBuilder();
            bool existeRequired = false;
            bool validoExiste = false;

            if (bIncludeDeclaration)
                oSB.Append(@"<?xml version=""1.0"" encoding=""utf-8""?><xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"" attributeFormDefault=""qualified"" elementFormDefault=""qualified"">");
            if (bModeDeclaration)
                oSB.AppendFormat(@"<xs:element name=""{0}"" minOccurs=""0"" maxOccurs=""unbounded"">", sEntityName);
            else
                oSB.AppendFormat(@"<xs:element name=""{0}"">", sEntityName);
            oSB.Append(@"<xs:complexType>");
            oSB.Append(@"<xs:sequence>");

            DataTable dt = CEntityDA.GetRendersFromForms(iIdForm);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["idAttrib"] != null && dr["idAttrib"] != DBNull.Value)
                    {
                        // A field with its own display form becomes a nested element built
                        // recursively from that form.
                        if (dr["idDisplayForm"] != null && dr["idDisplayForm"] != DBNull.Value)
                            oSB.Append(this.GenerateSchema(dr["attribName"].ToString(), Convert.ToInt32(dr["idDisplayForm"].ToString()), false, true, bRequired, bEditable, bVisible));
                        else if (dr["attribType"] != null && dr["attribType"] != DBNull.Value)
                        {
                            EDataType dataType = (EDataType)Enum.Parse(typeof(EDataType), dr["attribType"].ToString());

                            // When any of the three flags is set, each form field is classified
                            // through the render-rule GUIDs (visible, editable, required). Every
                            // field branch then emits at most one xs:element before the fallback
                            // below.
                            if (bRequired || bVisible || bEditable)
                            {
                                #region Except N
                                if (bVisible)
                                {
                                    if (Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                    {
                                        oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", dr["attribName"].ToString(), GetXsdType(dataType));
                                        validoExiste = true;
                                    }
                                    if (!validoExiste)
                                    {
                                        if (bEditable)
                                        {
                                            if (Guid.Parse(dr["guidRdrEditable"].ToString()).Equals(SystemRule.FALSE_GUID))
                                                if (!Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                                {
                                                    oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", dr["attribName"].ToString(), GetXsdType(dataType));
                                                    validoExiste = true;
                                                }
                                        }
                                        if (!validoExiste)
                                        {
                                            if (bRequired)
                                            {
                                                if (Guid.Parse(dr["guidRdrRequired"].ToString()).Equals(SystemRule.TRUE_GUID)
                                                    && !Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                                {
                                                    oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""1""/>", dr["attribName"].ToString(), GetXsdType(dataType));
                                                    validoExiste = true;
                                                }
                                                else
                                                    existeRequired = true;
                                            }
                                        }
                                    }
                                }// Except Y
                                else if (bEditable)
                                {
                                    if (Guid.Parse(dr["guidRdrEditable"].ToString()).Equals(SystemRule.FALSE_GUID))
                                    {
                                        if (!Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                        {
                                            oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", dr["attribName"].ToString(), GetXsdType(dataType));
                                            validoExiste = true;
                                        }
                                    }
                                    if (!validoExiste)
                                    {
                                        if (bVisible)
                                        {
                                            if (Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                            {
                                                oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", dr["attribName"].ToString(), GetXsdType(dataType));
                                                validoExiste = true;
                                            }
                                        }
                                        if (!validoExiste)
                                        {
                                            if (bRequired)
                                            {
                                                if (Guid.Parse(dr["guidRdrRequired"].ToString()).Equals(SystemRule.TRUE_GUID)
                                                    && !Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                                {
                                                    oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""1""/>", dr["attribName"].ToString(), GetXsdType(dataType));
                                                    validoExiste = true;
                                                }
                                                else
                                                    existeRequired = true;
                                            }
                                        }
                                    }
                                }
                                else if (bRequired)
                                {
                                    if (Guid.Parse(dr["guidRdrRequired"].ToString()).Equals(SystemRule.TRUE_GUID)
                                        && !Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                    {
                                        oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""1""/>", dr["attribName"].ToString(), GetXsdType(dataType));
                                        validoExiste = true;
                                    }
                                    else
                                        existeRequired = true;

                                    if (!validoExiste)
                                    {
                                        if (bVisible)
                                        {
                                            if (Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                            {
                                                oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", dr["attribName"].ToString(), GetXsdType(dataType));
                                                validoExiste = true;
                                            }
                                        }
                                        if (!validoExiste)
                                        {
                                            if (bEditable)
                                            {
                                                if (Guid.Parse(dr["guidRdrEditable"].ToString()).Equals(SystemRule.FALSE_GUID))
                                                {
                                                    if (!Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                                    {
                                                        oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", dr["attribName"].ToString(), GetXsdType(dataType));
                                                        validoExiste = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // The fallback adds an optional element for fields that are still
                                // visible but were not otherwise emitted, or were required yet not
                                // matched.
                                if (existeRequired || !validoExiste)
                                {
                                    if (!Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.FALSE_GUID))
                                    {
                                        oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", dr["attribName"].ToString(), GetXsdType(dataType));
                                    }
                                }
                                #endregion
                            }
                            else
                                oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", dr["attribName"].ToString(), GetXsdType(dataType));

                            // Both flags are reset per row, so one field's outcome never carries
                            // into the next.
                            existeRequired = false;
                            validoExiste = false;
                        }
                    }
                    else if (dr["idFact"] != null && dr["idFact"] != DBNull.Value && dr["idDisplayForm"] != null && dr["idDisplayForm"] != DBNull.Value)
                    {
                        oSB.AppendFormat(@"<xs:element name=""{0}"" minOccurs=""0"" maxOccurs=""unbounded"">", dr["factName"].ToString());
                        oSB.Append(@"<xs:complexType>");
                        oSB.Append(@"<xs:sequence>");
                        oSB.Append(this.GenerateSchema(dr["entName"].ToString(), Convert.ToInt32(dr["idDisplayForm"].ToString()), false, true, bRequired, bEditable, bVisible));
                        oSB.Append(@"</xs:sequence>");
                        oSB.Append(@"</xs:complexType>");
                        oSB.Append(@"</xs:element>");
                    }
                }
            }

            oSB.Append(@"</xs:sequence>");
            oSB.Append(@"</xs:complexType>");
            oSB.Append(@"</xs:element>");

            if (bIncludeDeclaration)
                oSB.Append(@"</xs:schema>");
            return oSB.ToString();
        }

        private string AutoGenerateSchema(bool bIncludeDeclaration, bool bIncludeRelatedEntities, bool bIncludeFacts, int iGenMode, string sAttribName, EntitiesTree[] childNodes)
        {
            StringBuilder oSB = new StringBuilder();

            if (childNodes == null)
            {
                childNodes = this.BuildChildNodes();
            }

            if (bIncludeDeclaration)
                oSB.Append(@"<?xml version=""1.0"" encoding=""utf-8""?><xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"" attributeFormDefault=""qualified"" elementFormDefault=""qualified"">");

            // Mode 1 is the root element, mode 2 a single optional related entity named after the
            // attribute, and mode 3 a repeating fact child.
            if (iGenMode == 1)
                oSB.AppendFormat(@"<xs:element name=""{0}"">", this.Name);
            else if (iGenMode == 2)
                oSB.AppendFormat(@"<xs:element name=""{0}"" minOccurs=""0"" maxOccurs=""1"">", sAttribName);
            else if (iGenMode == 3)
                oSB.AppendFormat(@"<xs:element name=""{0}"" minOccurs=""0"" maxOccurs=""unbounded"">", this.Name);

            oSB.Append(@"<xs:complexType>");
            oSB.Append(@"<xs:sequence>");

            // Attributes
            if (this.Attributes.Count > 0)
            {
                foreach (CAttribute oAttrib in this.Attributes.Values)
                {
                    if (childNodes != null)
                    {
                        EntitiesTree childNode = this.GetAttribNode(oAttrib, childNodes);
                        if (childNodes.Length != 0 && childNode != null)
                        {
                            // An attribute becomes a plain element unless it is a relation whose
                            // target has requested nodes below it, in which case it nests.
                            if (oAttrib.RelatedEntity == null || (oAttrib.RelatedEntity != null && !this.relatedEntContainsAttrib(oAttrib.RelatedEntity, childNode.ChildNodes) && !this.relatedEntContainsFact(oAttrib.RelatedEntity, childNode.ChildNodes)))
                            {
                                // When the SOA flag equals 1, link-rendered attributes are typed
                                // as strings.
                                string type = CSOALogger.getSOALogger().FlagSOA == 1 && oAttrib.DisplayType == RenderType.Link ? "xs:string" : this.GetXsdType(oAttrib);
                                oSB.AppendFormat(@"<xs:element name=""{0}"" type=""{1}"" minOccurs=""0"" maxOccurs=""1"" />", oAttrib.Name, type);
                            }
                            else if(childNodes.Length != 0)
                            {
                                CEntity oRelEnt = CEntityManager.GetEntity(oAttrib.RelatedEntity.Id);
                                oSB.Append(oRelEnt.AutoGenerateSchema(false, false, false, 2, oAttrib.Name, childNode.ChildNodes));
                            }
                        }
                    }
                }
            }

            // Facts
            if (childNodes != null && childNodes.Length != 0 && this.Facts.Count > 0)
            {
                foreach (CFact oFact in this.Facts.Values)
                {
                    EntitiesTree fact = this.GetFactNode(oFact, childNodes);

                    if (fact != null)
                    {
                        if (childNodes == null || relatedEntContainsAttrib(oFact.RightEntity, fact.ChildNodes) || this.relatedEntContainsFact(oFact.RightEntity, fact.ChildNodes))
                        {

                            oSB.AppendFormat(@"<xs:element name=""{0}"" minOccurs=""0"" maxOccurs=""unbounded"">", oFact.Name);
                            oSB.Append(@"<xs:complexType>");
                            oSB.Append(@"<xs:sequence>");

                            CEntity oRelEnt = oFact.RightEntity;
                            oSB.Append(oRelEnt.AutoGenerateSchema(false, false, false, 3, null, fact.ChildNodes));


                            oSB.Append(@"</xs:sequence>");
                            oSB.Append(@"</xs:complexType>");
                            oSB.Append(@"</xs:element>");
                        }
                    }
                }
            }

            oSB.Append(@"</xs:sequence>");

            // Only mode 2 declares the unqualified entityName attribute, matching what
            // AutoGenerateXmlContent writes for related entities.
            if (iGenMode == 2)
                oSB.AppendFormat(@"<xs:attribute name=""entityName"" form=""unqualified"" type=""xs:string"" />", sAttribName);

            oSB.Append(@"</xs:complexType>");
            oSB.Append(@"</xs:element>");

            if (bIncludeDeclaration)
                oSB.Append(@"</xs:schema>");

            return oSB.ToString();
        }

        private EntitiesTree[] BuildChildNodes()
        {
            // Requested nodes default to every attribute and fact of the entity. An entity with no
            // attributes yields null, which emits no children.
            if (this.Attributes.Count > 0)
            {
                List<EntitiesTree> attribs = new List<EntitiesTree>();

                foreach (CAttribute attrib in this.Attributes.Values)
                {
                    var treeAttrib = new EntitiesTree();
                    ((ClassTree)treeAttrib).Name = attrib.Name;
                    treeAttrib.IsAttrib = true;
                    treeAttrib.IdAttrib = attrib.GuidAttrib;
                    attribs.Add(treeAttrib);
                }

                foreach (CFact oFact in this.Facts.Values)
                {
                    var treeFact = new EntitiesTree();
                    ((ClassTree)treeFact).Name = oFact.Name;
                    treeFact.IsFact = true;
                    treeFact.IdFact = oFact.GuidFact;
                    attribs.Add(treeFact);
                }

                return attribs.ToArray();
            }

            return null;
        }
        
        private EntitiesTree GetFactNode(CFact fact, EntitiesTree[] childNodes)
        {
            foreach (EntitiesTree child in childNodes)
                if (child.IsFact && (child.IdFact == fact.GuidFact))
                    return child;
            return null;
        }

        private EntitiesTree GetAttribNode(CAttribute attrib, EntitiesTree[] childNodes)
        {
            foreach (EntitiesTree child in childNodes)
                if (child.IsAttrib && (child.IdAttrib == attrib.GuidAttrib))
                    return child;
            return null;
        }
        #endregion

        /// <summary>Gets the template data (XSLT) from database and returns the byte array.</summary>
        /// <param name="sSchemaName">Name of the schema.</param>
        /// <param name="sXslName">Name of the XSL.</param>
        /// <returns>The template (XSLT byte array).</returns>
        public byte[] GetXsl(string sSchemaName, string sXslName)
        {
            byte[] arrByteXsl = null;
            CEntityDA odaEntity = new CEntityDA();
            DataTable dtXsl = odaEntity.GetXsl(m_EntitySharedMD.m_idEntity, sSchemaName, sXslName);
            if (dtXsl.Rows.Count > 0)
                arrByteXsl = (byte[])dtXsl.Rows[0]["xslFile"];
            return arrByteXsl;
        }

        /// <summary>Gets the template data (XSLT)  from database and returns the XmlDocument.</summary>
        /// <param name="sSchemaName">Name of the schema.</param>
        /// <param name="sXslName">Name of the XSL.</param>
        /// <returns>The template (XSLT) file.</returns>
        public XmlDocument GetXslDocument(string sSchemaName, string sXslName)
        {
            string sEntSchXml = (new StreamReader(new MemoryStream(this.GetXsl(sSchemaName, sXslName)))).ReadToEnd();
            //UnicodeEncoding method for General only in parts that have been manually deployed into China client.
            sEntSchXml = sEntSchXml.Replace("utf-16", "utf-8");
            XmlDocument xmlSchema = new XmlDocument();
            xmlSchema.XmlResolver = null;
            xmlSchema.LoadXml(sEntSchXml);
            return xmlSchema;
        }

        private void CopyEntityToDataSet(DataSet dsXml, DataTable dtEnt, CEntity currEnt, CEntity parentEnt, bool bfilterDisabled)
        {
            bool bRow = false;

            DataRow drNewRow = dtEnt.NewRow();

            foreach (DataColumn dcCol in dtEnt.Columns)
            {
                string dcColum = vaTaNa(dcCol.ColumnName);
                if (currEnt.Attributes.ContainsKey(dcColum))
                {
                    object stringReplaced = currEnt.Attributes[dcColum].Value;
                    if (currEnt.Attributes[dcColum].AttributeType.IsFileUpload)
                    {
                        // File attributes store a "FileUploadRecord:" marker plus a path.
                        // DataSetToXmlString detects the marker and replaces it with base64 file
                        // nodes.
                        drNewRow[dcCol.ColumnName] = string.Format("FileUploadRecord:{0}", GetFilePath(currEnt.Attributes[dcColum]));
                    }
                    else if (currEnt.Attributes[dcColum].AttributeType.IsText)
                    {
                        // Text containing &, <, >, ' or a backslash is escaped before it enters
                        // the row. Other text is stored as it is.
                        if (stringReplaced.ToString().IndexOf("&") >= 0 || stringReplaced.ToString().IndexOf("<") >= 0 || stringReplaced.ToString().IndexOf(">") >= 0 || stringReplaced.ToString().IndexOf("'") >= 0 || stringReplaced.ToString().IndexOf(@"\") >= 0)
                        {
                            stringReplaced = UtilCommons.ToXmlChars(stringReplaced.ToString(), true);
                        }
                        drNewRow[dcCol.ColumnName] = stringReplaced.ToString();
                    }
                    else if (currEnt.Attributes[dcColum].AttributeType.IsDateTime)
                    {
                        if (!UtilCommons.IsNull(stringReplaced))
                        {
                            drNewRow[dcCol.ColumnName] = System.Xml.XmlConvert.ToString(Convert.ToDateTime(stringReplaced), System.Xml.XmlDateTimeSerializationMode.Unspecified);
                        }
                    }
                    else
                    {
                        drNewRow[dcCol.ColumnName] = stringReplaced;
                    }
                    bRow = true;
                }
                else if (dcCol.ColumnName == "key")
                {
                    drNewRow[dcCol.ColumnName] = currEnt.SurrogateKeyValue;
                    bRow = true;
                }
            }

            if (bRow)
                dtEnt.Rows.Add(drNewRow);

            if (dtEnt.ChildRelations.Count > 0)
            {
                foreach (DataRelation drBack in dtEnt.ChildRelations)
                {
                    foreach (CAttribute cAttr in currEnt.Attributes.Values)
                        if (cAttr.RelatedEntity != null && cAttr.Name == vaTaNa(drBack.ChildTable.TableName) && currEnt.Attributes[cAttr.Name].Value != DBNull.Value && !(cAttr.RelatedEntity.Disabled & bfilterDisabled))
                        {
                            this.CopyEntityToDataSet(dsXml, drBack.ChildTable, cAttr.RelatedEntity, currEnt, bfilterDisabled);
                        }
                }

                foreach (DataRelation drR in dtEnt.ChildRelations)
                {

                    if (currEnt.Facts.ContainsKey(vaTaNa(drR.ChildTable.TableName)) && currEnt.Facts[vaTaNa(vaTaNa((drR.ChildTable.TableName)))].ChildEntities != null)
                    {
                        foreach (CEntity cEnt in currEnt.Facts[vaTaNa(drR.ChildTable.TableName)].ChildEntities)
                        {
                            if (!(cEnt.Disabled & bfilterDisabled))
                            {
                                // Fact tables wrap the child entity table one level down, so the
                                // rows go into the first child relation's table.
                                this.CopyEntityToDataSet(dsXml, drR.ChildTable.ChildRelations[0].ChildTable, cEnt, currEnt, bfilterDisabled);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets Attachment file path
        /// </summary>
        /// <param name="oAttrib">The Attribute</param>
        /// <returns>String Path</returns>
        private string GetFilePath(CAttribute oAttrib)
        {
            string path = CSettingsFactory.Settings["UploadPath"];
            if (path.IndexOf('/') > -1)
            {
                path = path.Replace("/", @"\");
            }

            if (!path.EndsWith(@"\"))
                path += @"\";

            CEntity entity = oAttrib.ContainingEntity;
            // Uploads are bucketed by key / 1000: entity 5, key 12345, attribute 7 gives
            // UploadPath\5\12\12345\7.
            return path + entity.Id + @"\" + (Convert.ToInt64(entity.SurrogateKeyValue) / 1000) + @"\" + entity.SurrogateKeyValue + @"\" + oAttrib.Id.ToString(CultureInfo.InvariantCulture);
        }

        private static string vaTaNa(string tableName)
        {
            // This strips the suffix that preprocessXsd adds to repeated element names. "Item___2"
            // becomes "Item". A leading "___" (index 0) is left as it is.
            int first = tableName.LastIndexOf("___");
            if (first > 0)
            {
                tableName = tableName.Substring(0, first);
            }
            return tableName;
        }

        private static string GetAttributeValueForXml(CAttribute attrib)
        {
            string retorno = string.Empty;
            object value = attrib.Value;
            EDataType dataType = attrib.Type;

            switch (dataType)
            {
                case EDataType.Boolean:
                    if (value == null || value == DBNull.Value)
                        retorno = "0";
                    else
                        retorno = System.Convert.ToBoolean(value) ? "1" : "0";
                    break;

                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    if (value == null || value == DBNull.Value)
                        retorno = "";
                    else
                        retorno = System.Xml.XmlConvert.ToString(Convert.ToDateTime(value), System.Xml.XmlDateTimeSerializationMode.Unspecified);
                    break;

                default:
                    if (value == null || value == DBNull.Value)
                        retorno = "";
                    else
                        retorno = value.ToString();
                    break;
            }

            return retorno;
        }

        #region Format Methods

        private string GetXsdType(CAttribute attrib)
        {
            return GetXsdType(attrib.Type);
        }

        private static string GetXsdType(EDataType dataType)
        {
            string retorno;

            switch (dataType)
            {
                case EDataType.Boolean:
                    retorno = "xs:boolean";
                    break;

                case EDataType.SmallInt:
                case EDataType.Int:
                case EDataType.BigInt:
                case EDataType.TinyInt:
                    retorno = "xs:integer";
                    break;

                case EDataType.Money:
                case EDataType.Numeric:
                case EDataType.Decimal:
                case EDataType.Float:
                    retorno = "xs:decimal";
                    break;

                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    retorno = "xs:dateTime";
                    break;

                default:
                    retorno = "xs:string";
                    break;
            }

            return retorno;
        }
        #endregion

        private void DataSetToXmlString(StringBuilder sXml, DataTable dtXml, CEntity currEnt, string sAttribName, int iChildEntityRowNum, Hashtable htRowNum, bool bfilterDisabled)
        {
            bool bIsParent = false;
            if (dtXml.ParentRelations.Count == 0)
                bIsParent = true;

            if (currEnt.SurrogateKeyValue == null || currEnt.SurrogateKeyValue == DBNull.Value)
            {
                if (sAttribName == null)
                    sXml.AppendFormat(@"<{0} />", currEnt.Name);
                else
                    sXml.AppendFormat(@"<{0} />", sAttribName);
                return;
            }
            else
            {
                if (sAttribName == null)
                    sXml.AppendFormat(@"<{0} key=""{1}"">", currEnt.Name, currEnt.SurrogateKeyValue);
                else
                    sXml.AppendFormat(@"<{0} entityName=""{1}"" key=""{2}"">", sAttribName, currEnt.Name, currEnt.SurrogateKeyValue);

                // Write attributes
                if (dtXml.Rows.Count > 0)
                {
                    foreach (DataColumn dcCol in dtXml.Columns)
                    {
                        string dcColum = vaTaNa(dcCol.ColumnName);
                        if (currEnt.Attributes.ContainsKey(dcColum))
                        {
                            // Rows are read by iChildEntityRowNum, the position this child reached
                            // in its table, tracked per table in htRowNum.
                            if (dtXml.Rows[iChildEntityRowNum][dcCol.ColumnName].ToString().StartsWith("FileUploadRecord:"))
                            {
                                string[] files;
                                string[] names;

                                // In cloud mode files are read from the database by key and
                                // attribute id. Otherwise they are read from the folder stored in
                                // the marker.
                                if (CSettingsFactory.GetBoolean("EngineRunningInCloud", false))
                                {
                                    files = GetFilesFromDB(out names,
                                                                Convert.ToInt32(currEnt.SurrogateKeyValue),
                                                                currEnt.Attributes[dcCol.ColumnName].Id);
                                }
                                else
                                {
                                    files = GetBase64Files(dtXml, iChildEntityRowNum, dcCol, out names);
                                }


                                if (files.Length > 0)
                                {
                                    sXml.AppendFormat(@"<{0}>{1}</{0}>", dcColum,
                                        GenerateFileNodes(files, names));
                                }
                                else
                                {
                                    sXml.AppendFormat(@"<{0} />", dcColum);
                                }
                            }
                            else
                            {
                                if (dtXml.Rows[iChildEntityRowNum][dcCol.ColumnName] == DBNull.Value)
                                    sXml.AppendFormat(@"<{0} />", dcColum);
                                else
                                    sXml.AppendFormat(@"<{0}>{1}</{0}>", dcColum, dtXml.Rows[iChildEntityRowNum][dcCol.ColumnName]);
                            }

                        }
                    }
                }
            }

            // Write relations recursively
            foreach (DataRelation drBack in dtXml.ChildRelations)
            {
                // Facts: multiple level facts for XSLT representation
                string entityNameInRelation = vaTaNa(drBack.ChildTable.TableName);

                string dataTableName = string.Empty;

                if (currEnt.Facts.ContainsKey(entityNameInRelation))
                {
                    sXml.AppendFormat(@"<{0}>", entityNameInRelation);

                    dataTableName = drBack.ChildTable.ChildRelations[0].ChildTable.TableName;
                    // Row counters start at 0 per table and restart when a root-level table is
                    // written, so each top-level element reads from its first row.
                    if (htRowNum[dataTableName] == null)
                        htRowNum.Add(dataTableName, 0);
                    else if (bIsParent)
                    {
                        htRowNum[dataTableName] = 0;
                    }

                    foreach (CEntity childEnt in currEnt.Facts[entityNameInRelation].ChildEntities)
                    {
                        if (!(childEnt.Disabled & bfilterDisabled))
                        {
                            this.DataSetToXmlString(sXml, drBack.ChildTable.ChildRelations[0].ChildTable, childEnt, null, Convert.ToInt32(htRowNum[dataTableName]), htRowNum, bfilterDisabled);
                            htRowNum[dataTableName] = Convert.ToInt32(htRowNum[dataTableName]) + 1;
                        }
                    }

                    sXml.AppendFormat(@"</{0}>", entityNameInRelation);
                }
                else // master/subentity relation.
                {
                    // relationship not displayed, finding right facts in multiple levels of data
                    foreach (CAttribute cAttr in currEnt.Attributes.Values)
                        if (cAttr.RelatedEntity != null && cAttr.Name == vaTaNa(drBack.ChildTable.TableName))
                        {
                            dataTableName = drBack.ChildTable.TableName;
                            if (htRowNum[dataTableName] == null)
                                htRowNum.Add(dataTableName, 0);
                            else if (bIsParent)
                            {
                                htRowNum[dataTableName] = 0;
                            }

                            if (!(cAttr.RelatedEntity.Disabled & bfilterDisabled))
                            {
                                this.DataSetToXmlString(sXml, drBack.ChildTable, cAttr.RelatedEntity, vaTaNa(drBack.ChildTable.TableName), Convert.ToInt32(htRowNum[dataTableName]), htRowNum, bfilterDisabled);
                                /* Fictitious or virtual rows may arrive: e.g.   
                                    * In case of an entity having a parent attribute with null value there is thus a row 
                                    * generated for the parent but anothing else; we avoid it for so no end tag for nothing indicated.
                                    */
                                if (!UtilCommons.IsNull(cAttr.RelatedEntity.SurrogateKeyValue))
                                    htRowNum[dataTableName] = Convert.ToInt32(htRowNum[dataTableName]) + 1;
                            }
                        }
                }
            }

            if (sAttribName == null)
                sXml.AppendFormat(@"</{0}>", currEnt.Name);
            else
                sXml.AppendFormat(@"</{0}>", sAttribName);
        }

        private string GenerateFileNodes(string[] files, string[] fileNames)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < fileNames.Length; i++)
            {
                sb.AppendFormat("<File fileName=\"{0}\">{1}</File>", fileNames[i], files[i]);
            }
            return sb.ToString();
        }

        private string GetDocName(string strFileName)
        {
            int intIndex = strFileName.LastIndexOf("/");
            if (intIndex < 0)
                intIndex = strFileName.LastIndexOf("\\");

            if (intIndex < 0)
                return strFileName;

            return strFileName.Substring(intIndex + 1);

        }

        private string[] GetBase64Files(DataTable dtXml, int iChildEntityRowNum, DataColumn dcAttrib, out string[] names)
        {
            string[] files = new string[0];
            names = new string[0];
            string fileName = dtXml.Rows[iChildEntityRowNum][dcAttrib.ColumnName].ToString();
            fileName = fileName.Substring("FileUploadRecord:".Length);//Removing prefix
            if (Directory.Exists(fileName))
            {
                var filesToAdd = Directory.GetFiles(fileName);
                files = new string[filesToAdd.Length];
                names = new string[filesToAdd.Length];
                for (var i = 0; i < filesToAdd.Length; i++)
                {
                    var bytes = File.ReadAllBytes(filesToAdd[i]);

                    // File names are HTML-encoded because they go into an XML attribute.
                    names[i] = HttpUtility.HtmlEncode(GetDocName(filesToAdd[i]));
                    files[i] = Convert.ToBase64String(bytes);

                }
            }

            return files;
        }
        private string[] GetFilesFromDB(out string[] names, int surrogateKey, int idAttrib)
        {
            string[] files = new string[0];
            names = new string[0];
            DataTable uploadRecord = CEntityDA.GetUploadRecordByIds(surrogateKey, idAttrib);
            if (uploadRecord.Rows.Count > 0)
            {
                files = new string[uploadRecord.Rows.Count];
                names = new string[uploadRecord.Rows.Count];
                for (int i = 0; i < uploadRecord.Rows.Count; i++)
                {
                    names[i] = HttpUtility.HtmlEncode(uploadRecord.Rows[i]["FileName"].ToString());
                    var bytes = UtilCommons.ArrayConvertToByte((sbyte[])uploadRecord.Rows[i]["Content"]);
                    files[i] = Convert.ToBase64String(bytes);
                }
            }
            return files;
        }

        #region Exceptions

        /// <summary>Converts a database integrity constraint to a non system exception explicitly.</summary>
        /// <param name="arrBizKeyAttribs">The array biz key attribs.</param>
        protected void IntegrityConstraintFormat(CAttribute[] arrBizKeyAttribs)
        {
            if (arrBizKeyAttribs.Length == 0)
            {
                throw new IntegrityConstraintException(CResources.GetResourceString("CEntity_IntegrityDuplicateKeyException", "Constraint violated. Duplicate key"));
            }

            string sBizAttrib = string.Empty;
            string sDueTo = string.Empty;
            foreach (CAttribute oBizAttrib in arrBizKeyAttribs)
            {
                CAttribute oAttrib = this.Attributes[oBizAttrib.Name];

                sBizAttrib += Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(oAttrib.GuidAttrib, "DisplayName", oAttrib.DisplayName) + m_sStringComa;

                // For a relation, the related instance's display value is shown instead of the raw
                // key.
                if (oAttrib.RelatedEntity != null && oAttrib.RelatedEntity.DisplayAttrib.Length > 0)
                {
                    sDueTo += oAttrib.RelatedEntity.Attributes[oAttrib.RelatedEntity.DisplayAttrib].Value + m_sStringComa;
                }
                else
                    sDueTo += this.Attributes[oAttrib.Name].Value + m_sStringComa;
            }

            //Takes out last coma
            sBizAttrib = sBizAttrib.Substring(0, sBizAttrib.Length - m_sStringComa.Length);
            sDueTo = sDueTo.Substring(0, sDueTo.Length - m_sStringComa.Length);
            string strMessage = String.Format(CResources.GetResourceString("CEntity_IntegrityException", "Constraint {0} is being violated with value {1}"), sBizAttrib, sDueTo);
            throw new IntegrityConstraintException(strMessage);
        }

        /// <summary>Converts a database integrity constraint to a non system exception explicitly.</summary>
        /// <param name="arrBizKeyAttribs">The array biz key attribs.</param>
        /// <param name="icex">The icex.</param>
        protected void IntegrityConstraintFormat(CAttribute[] arrBizKeyAttribs, IntegrityConstraintException icex)
        {
            string sBizAttrib = string.Empty;
            string sDueTo = string.Empty;
            string message = string.Empty;
            string exceptionMessage = "Cannot insert duplicate key row in object";
            string exceptionMessageOracle = "ORA-00001";

            #region Error generation
            // MSSQL
            if (icex.Message.StartsWith(exceptionMessage))
            {
                // The regex takes the single-quoted names from the SQL Server message. Index 0 is
                // read as the table and index 1 as the index name, with "dbo." removed.
                MatchCollection strValues = Regex.Matches(icex.Message, @"\'(.*?)\'");
                DataTable dtIndices = GetIndices(strValues[1].Value.Replace("dbo.", "").Replace("'", ""), this.Source);
                List<string> cols = new List<string>();
                List<string> colsValues = new List<string>();

                foreach (DataRow currentIndex in dtIndices.Rows)
                {
                    string currentColumn = currentIndex[0].ToString();
                    if (this.Attributes.ContainsKey(currentColumn))
                    {
                        cols.Add(currentColumn);
                        colsValues.Add(this.Attributes[currentColumn].Value.ToString());
                    }
                }

                string messageIndex = string.Format(CResources.GetResourceString("CEntity_IntegrityExceptionExternalIndex", "Key violation for index '{0}' in table '{1}'  with columns {2} and values {3}."), 
                    strValues[1].Value.Replace("'", ""), strValues[0].Value.Replace("'", ""), string.Format("[{0}]", string.Join(",", cols)), string.Format("[{0}]", string.Join(",", colsValues)));
                message = string.Format("MSSQL: {0}", messageIndex);
            }
            else if (icex.Message.StartsWith(exceptionMessageOracle)) //Oracle
            {
                // The Oracle message holds the constraint in parentheses as schema.name. Only the
                // part after the dot is used.
                string indexName = Regex.Matches(icex.Message, @"\((.*?)\)")[0].Value.Replace("(", "").Replace(")", "").Split('.')[1];
                DataTable dtIndices = GetIndices(indexName, this.Source);
                List<string> cols = new List<string>();
                List<string> colsValues = new List<string>();

                foreach (DataRow currentIndex in dtIndices.Rows)
                {
                    string currentColumn = currentIndex[0].ToString();
                    if (this.Attributes.ContainsKey(currentColumn))
                    {
                        cols.Add(currentColumn);
                        colsValues.Add(this.Attributes[currentColumn].Value.ToString());
                    }
                }

                string messageIndex = string.Format(CResources.GetResourceString("CEntity_IntegrityExceptionExternalIndex", "Key violation for index '{0}' in table '{1}'  with columns {2} and values {3}."),
                     indexName, this.Source, string.Format("[{0}]", string.Join(",", cols)), string.Format("[{0}]", string.Join(",", colsValues)));
                message = string.Format("ORACLE: {0}", messageIndex);
            }
            #endregion

            // With business keys, the user sees which business attributes and values clash.
            // Otherwise a generic duplicate-key message is thrown. The database details go only to
            // the event log in both cases.
            if (arrBizKeyAttribs.Length > 0)
            {
                foreach (CAttribute oBizAttrib in arrBizKeyAttribs)
                {
                    CAttribute oAttrib = this.Attributes[oBizAttrib.Name];

                    sBizAttrib += Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(CEntityManager.GetAttributeGuidFromId(oAttrib.Id), "DisplayName", oAttrib.DisplayName) + m_sStringComa;

                    if (oAttrib.RelatedEntity != null && oAttrib.RelatedEntity.DisplayAttrib.Length > 0)
                    {
                        sDueTo += oAttrib.RelatedEntity.Attributes[oAttrib.RelatedEntity.DisplayAttrib].Value + m_sStringComa;
                    }
                    else
                        sDueTo += this.Attributes[oAttrib.Name].Value + m_sStringComa;
                }

                //Takes out last coma
                sBizAttrib = sBizAttrib.Substring(0, sBizAttrib.Length - m_sStringComa.Length);
                sDueTo = sDueTo.Substring(0, sDueTo.Length - m_sStringComa.Length);
                _eventLog.Value.WriteErrorInEventLog(message);
                string strMessage = String.Format(CResources.GetResourceString("CEntity_IntegrityException", "Constraint {0} is being violated with value {1}"), sBizAttrib, sDueTo);
                throw new IntegrityConstraintException(strMessage);
            }
            else
            {
                _eventLog.Value.WriteErrorInEventLog(message);
                throw new IntegrityConstraintException(CResources.GetResourceString("CEntity_IntegrityDuplicateKeyException", "Constraint violated. Duplicate key"));
            }
        }

        #endregion

        #region GetDataTable & GetEntityList

        /// <summary>Gets a GDI&#43; sefe DataTable.</summary>
        /// <param name="sDisplayAttrib">The sDisplayAttrib.</param>
        /// <param name="sFilterAttrib">The sFilterAttrib.</param>
        /// <param name="oFilterValue">The oFilterValue.</param>
        /// <param name="sOrderAttrib">The sOrderAttrib.</param>
        /// <param name="sFilterText">The sFilterText.</param>
        /// <param name="iTopReturnRows">The iTopReturnRows.</param>
        /// <returns>Data Table.</returns>
        public DataTable GetDataTable(string sDisplayAttrib, string sFilterAttrib, object oFilterValue, string sOrderAttrib, string sFilterText, int iTopReturnRows)
        {
            return TableManager.GetDataTable(sDisplayAttrib, sFilterAttrib, oFilterValue, sOrderAttrib, sFilterText, iTopReturnRows);
        }

        /// <summary>Gets this instance DataTable. Used by Reporting Services</summary>
        /// <returns>DataTable with all the attributes of the instance.</returns>
        public DataTable GetDataTable()
        {
            string key = this.Id + "-" + SurrogateKeyValue;
            // One lock object per "entity id - surrogate key" string serialises concurrent table
            // builds for the same instance. Entries are never removed, so the dictionary grows
            // with each distinct instance read.
            lock (htMutex.GetOrAdd(key, new object()))
            {
                return InternalGetDataTable();
            }
        }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        /// <returns></returns>
        public DataTable InternalGetDataTable()
        {
            //Retrieves internal attribute values if not there already
            GetAttributesValues();

            //No cached data, fetch
            DataTable retorno;
            // The schema query runs once per instance. Later calls clone the stored empty schema,
            // so the database is queried only the first time.
            if (this._entityTableSchema == null)
            {
                retorno = this.GetEntitySchema(this.m_EntitySharedMD.AllColumnsList);
                this._entityTableSchema = retorno.Clone();
            }
            else
            {
                //reuse stored schema instead of retrieving it each time
                retorno = this._entityTableSchema.Clone();
            }

            // A schema result carries no rows normally, so a new detached row is built. If rows
            // come back, the first one is overwritten in place.
            DataRow currentRow = (retorno.Rows.Count == 0) 
                ? retorno.NewRow() 
                : retorno.Rows[0];    

            //Assign values to columns in the retrieved/or newly created data row
            foreach (CAttribute attrib in this.m_htAttributes.Values)
            {
                if (retorno.Columns.Contains(attrib.Source))
                    currentRow[attrib.Source] = attrib.Value;
            }

            #region Assign Keys (surrogate & business)
            //Surrogate Key
            if (this.SurrogateKeyValue != null)
                currentRow[this.SurrogateKey] = this.SurrogateKeyValue;
            #endregion

            //Assign disabled column for parameters
            if (this.Type == EntityType.Parameter)
                AddDisabledColumnToDataTable(this.DisabledColumnName, currentRow, this.Disabled);

            // Only a detached row still needs adding. Before that, non-nullable columns left null
            // are relaxed so that Rows.Add does not throw a constraint error for values this
            // instance does not hold.
            if (currentRow.RowState == DataRowState.Detached)
            {
                // Fix the columns that do not allow db null
                for (int columnIndex = 0; columnIndex < retorno.Columns.Count; columnIndex++)
                    if (!retorno.Columns[columnIndex].AllowDBNull)
                        if (currentRow[columnIndex] == null || currentRow[columnIndex] == DBNull.Value)
                        {
                            retorno.Columns[columnIndex].AllowDBNull = true;
                        }

                //Add row to table
                retorno.Rows.Add(currentRow);
            }

            //Ensure all columns are ok
            retorno.AcceptChanges();

            return retorno;
        }

        /// <summary>
        /// Adds the disabled column to data table.
        /// </summary>
        /// <param name="disabledColumnName">Name of the disabled column.</param>
        /// <param name="drAttribValues">The dr attrib values.</param>
        /// <param name="isDisabled">if set to <c>true</c> [is disabled].</param>
        private static void AddDisabledColumnToDataTable(string disabledColumnName, DataRow drAttribValues, bool isDisabled)
        {
            if (!drAttribValues.Table.Columns.Contains(disabledColumnName))
                drAttribValues.Table.Columns.Add(disabledColumnName, typeof(bool));

            drAttribValues[disabledColumnName] = isDisabled;
        }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        /// <param name="sDisplayAttrib">Name of the s display attrib.</param>
        /// <param name="forceProviderOracleNumber">if set to <c>true</c> [force provider oracle number].</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTable(string sDisplayAttrib, bool forceProviderOracleNumber = false)
        {
            return TableManager.GetDataTable(sDisplayAttrib, forceProviderOracleNumber);
        }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        /// <param name="idDisplayAttrib">The id display attrib.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTable(int idDisplayAttrib)
        {
            return TableManager.GetDataTable(idDisplayAttrib);
        }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        /// <param name="sDisplayAttrib">Name of the s display attrib.</param>
        /// <param name="sOrderAttrib">Name of the s order attrib.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTable(string sDisplayAttrib, string sOrderAttrib)
        {
            return TableManager.GetDataTable(sDisplayAttrib, sOrderAttrib);
        }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        /// <param name="idDisplayAttrib">The id display attrib.</param>
        /// <param name="idOrderAttrib">The id order attrib.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTable(int idDisplayAttrib, int idOrderAttrib)
        {
            return TableManager.GetDataTable(idDisplayAttrib, idOrderAttrib);
        }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        /// <param name="sDisplayAttrib">Name of the s display attrib.</param>
        /// <param name="sFilterAttrib">Name of the s filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="sOrderAttrib">Name of the s order attrib.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTable(string sDisplayAttrib, string sFilterAttrib, object oFilterValue, string sOrderAttrib, string sFilterText)
        {
            return TableManager.GetDataTable(sDisplayAttrib, sFilterAttrib, oFilterValue, sOrderAttrib, sFilterText);
        }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        /// <param name="idDisplayAttrib">The id display attrib.</param>
        /// <param name="idFilterAttrib">The id filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="idOrderAttrib">The id order attrib.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTable(int idDisplayAttrib, int idFilterAttrib, object oFilterValue, int idOrderAttrib, string sFilterText)
        {
            return TableManager.GetDataTable(idDisplayAttrib, idFilterAttrib, oFilterValue, idOrderAttrib, sFilterText);
        }

        /// <summary>
        /// Gets the data table.
        /// </summary>
        /// <param name="sDisplayAttrib">Name of the s display attrib.</param>
        /// <param name="idFilterAttrib">The id filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="idOrderAttrib">The id order attrib.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTable(string sDisplayAttrib, int idFilterAttrib, object oFilterValue, int idOrderAttrib, string sFilterText)
        {
            return TableManager.GetDataTable(sDisplayAttrib, idFilterAttrib, oFilterValue, idOrderAttrib, sFilterText);
        }

        /// <summary>
        /// Gets the data table from list.
        /// </summary>
        /// <param name="sDisplayAttrib">Name of the s display attrib.</param>
        /// <param name="sIDsList">The s I ds list.</param>
        /// <param name="sFilterAttrib">Name of the s filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="sOrderAttrib">Name of the s order attrib.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTableFromList(string sDisplayAttrib, string sIDsList, string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib)
        {
            return TableManager.GetDataTableFromList(sDisplayAttrib, sIDsList, sFilterAttrib, oFilterValue, sFilterText, sOrderAttrib);
        }

        /// <summary>
        /// Gets the data table from list.
        /// </summary>
        /// <param name="idDisplayAttrib">The id display attrib.</param>
        /// <param name="sIDsList">The s I ds list.</param>
        /// <param name="idFilterAttrib">The id filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="idOrderAttrib">The id order attrib.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetDataTableFromList(int idDisplayAttrib, string sIDsList, int idFilterAttrib, object oFilterValue, string sFilterText, int idOrderAttrib)
        {
            return TableManager.GetDataTableFromList(idDisplayAttrib, sIDsList, idFilterAttrib, oFilterValue, sFilterText, idOrderAttrib);
        }

        public DataTable GetRelatedDataTable(string sDisplaytext, string sFilterText, string sOrderText)
        {
            return TableManager.GetRelatedDataTable(sDisplaytext, sFilterText, sOrderText);
        }

        /// <summary>
        /// Entity attributes must be converted in the datatable
        /// </summary>
        /// <param name="dtData">The dt data.</param>
        /// <param name="sDisplayColumn">The s display column.</param>
        /// <returns>The DataTable</returns>
        public DataTable GetLocalizedDataTable(DataTable dtData, string sDisplayColumn)
        {
            return TableManager.GetLocalizedDataTable(dtData, sDisplayColumn);
        }

        /// <summary>
        /// Performs the query with the specified filter.
        /// </summary>
        public CEntity[] GetEntityQuery(CEntityQueryFilter filter)
        {
            return CEntityQuery.PerformQuery(this, filter);
        }

        #region GetEntityList

        /// <summary>Gets the entity instances Ordered by Surrogate Key .</summary>
        /// <returns>The CEntity List</returns>
        public CEntity[] GetEntityList()
        {
            return this.TableManager.GetEntityList(string.Empty, null, string.Empty, string.Empty, true);
        }

        /// <summary>Gets the entity instances Ordered by Surrogate Key          
        /// If the Entity is a parameter the disabled values are not refreshed
        /// </summary>
        /// 
        /// <param name="bFilterDisabled">Indicates whether the disabled parameters must be refreshed</param>
        /// <returns>The CEntity List</returns>
        public CEntity[] GetEntityList(bool bFilterDisabled)
        {
            return this.TableManager.GetEntityList(string.Empty, null, string.Empty, string.Empty, bFilterDisabled);
        }

        /// <summary>
        /// Gets the entity list.
        /// </summary>
        /// <param name="sOrderAttrib">The s order attrib.</param>
        /// <returns></returns>
        public CEntity[] GetEntityList(string sOrderAttrib)
        {
            return this.TableManager.GetEntityList(string.Empty, null, string.Empty, sOrderAttrib, true);
        }

        /// <summary>
        /// Gets the entity list.
        /// </summary>
        /// <param name="idOrderAttrib">The id order attrib.</param>
        /// <returns></returns>
        public CEntity[] GetEntityList(int idOrderAttrib)
        {
            return this.TableManager.GetEntityList(-1, null, string.Empty, idOrderAttrib, true);
        }

        /// <summary>
        /// Gets the entity list.
        /// </summary>
        /// <param name="sFilterAttrib">The s filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="sOrderAttrib">The s order attrib.</param>
        /// <returns></returns>
        public CEntity[] GetEntityList(string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib)
        {
            return this.TableManager.GetEntityList(sFilterAttrib, oFilterValue, sFilterText, sOrderAttrib, true);
        }
        /// <summary>
        /// Gets the entity list.
        /// </summary>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="parameters">the list of parameters required by filter text.</param>
        /// <returns></returns>
        public CEntity[] GetEntityList(string sFilterText, FilterParameters parameters)
        {
            return GetEntityListWithParameters(sFilterText, parameters);
        }

        /// <summary>
        /// Gets the entity list.
        /// </summary>
        /// <param name="sFilterAttrib">The s filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="sOrderAttrib">The s order attrib.</param>
        /// <param name="bFilterDisabled">Indicates whether the disabled parameters must be refreshed</param>
        /// <returns></returns>
        public CEntity[] GetEntityList(string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib, bool bFilterDisabled)
        {
            return this.TableManager.GetEntityList(sFilterAttrib, oFilterValue, sFilterText, sOrderAttrib, bFilterDisabled);
        }

        /// <summary>
        /// Gets the entity list.
        /// </summary>
        /// <param name="idFilterAttrib">The id filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="idOrderAttrib">The id order attrib.</param>
        /// <returns></returns>
        public CEntity[] GetEntityList(int idFilterAttrib, object oFilterValue, string sFilterText, int idOrderAttrib)
        {
            return this.TableManager.GetEntityList(idFilterAttrib, oFilterValue, sFilterText, idOrderAttrib, true);
        }

        /// <summary>
        /// Gets the entity list with parameters.
        /// </summary>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public CEntity[] GetEntityListWithParameters(string sFilterText, FilterParameters parameters)
        {
            try
            {
                // Filter parameters are passed to the table manager through the operation cache,
                // and the finally block removes them even when the query throws.
                CCacheManager.OperationCache.Add("ENTITY_FILTER_PARAMETER_STACK", "*", parameters.Parameters);
                return this.TableManager.GetEntityList(-1, null, sFilterText, -1, true);
            }
            finally
            {
                CCacheManager.OperationCache.Remove("ENTITY_FILTER_PARAMETER_STACK", "*");
            }
        }

        /// <summary>
        /// Gets the entity list with parameters.
        /// </summary>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public CEntity[] GetEntityListWithParameters(string sFilterText, FilterParameters parameters, string sOrder)
        {
            try
            {
                CCacheManager.OperationCache.Add("ENTITY_FILTER_PARAMETER_STACK", "*", parameters.Parameters);
                return this.TableManager.GetEntityList("", null, sFilterText, sOrder, true);
            }
            finally
            {
                CCacheManager.OperationCache.Remove("ENTITY_FILTER_PARAMETER_STACK", "*");
            }
        }

        /// <summary>
        /// Gets the entity list.
        /// </summary>
        /// <param name="idFilterAttrib">The id filter attrib.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="idOrderAttrib">The id order attrib.</param>
        /// <param name="bFilterDisabled">if set to <c>true</c> [b filter disabled].</param>
        /// <returns></returns>
        public CEntity[] GetEntityList(int idFilterAttrib, object oFilterValue, string sFilterText, int idOrderAttrib, bool bFilterDisabled)
        {
            return this.TableManager.GetEntityList(idFilterAttrib, oFilterValue, sFilterText, idOrderAttrib, bFilterDisabled);
        }

        /// <summary>
        /// Gets the count of entities that meet the provided filter
        /// </summary>
        /// <param name="sFilterText">The s filter text.</param>
        /// <returns></returns>
        public int GetEntityListCount(string sFilterText)
        {
            return this.TableManager.GetEntityListCount(sFilterText);
        }

        /// <summary>
        /// Gets the top return rows entity list.
        /// </summary>
        /// <param name="iTopReturnRows">The i top return rows.</param>
        /// <returns></returns>
        public CEntity[] GetTopReturnRowsEntityList(int iTopReturnRows)
        {
            return this.TableManager.GetEntityList(string.Empty, null, string.Empty, string.Empty, true, iTopReturnRows);
        }
        #endregion
        #endregion

        #region ICloneable Members

        /// <summary>Clones the entity, without dispose it.</summary>
        /// <returns>The cloned entity.</returns>
        public object Clone()
        {
            // MemberwiseClone shares references. CloneReferences then gives the copy its own
            // attribute and fact tables.
            CEntity oEntity = (CEntity)this.MemberwiseClone();
            oEntity.CloneReferences(this);
            return oEntity;
        }
        #endregion
        #region Internal

        /// <summary>Gets the attributes values for this instance, unless it is a new entity or the attributes are already set.</summary>
        /// <returns>True if the attributes were correctly retrieved; otherwise, False.</returns>
        internal bool GetAttributesValues()
        {
            return GetAttributesValues((DataRow)null);
        }

        internal bool GetAttributesValues(DataRow instanceRow) 
        {
            // This guard stops recursion while attribute values are being assigned from a data
            // row. Attribute getters can call back into this method during that assignment.
            if (mAssigningAttributeValues)
                return false;

            // If the entity is a new one or values were already retrieved 
            // the just return true
            if (m_bNewEntity || m_bValuesRetrieved)
                return true;

            DataTableResult attribValues = null;
            try
            {
                // The flag is raised only for a row-based fill. While it is set, re-entrant calls
                // from property getters return false at once instead of starting a second fill.
                mAssigningAttributeValues = instanceRow != null;

                attribValues = (instanceRow != null)
                    ? GetAttributesValuesFromDataRow(instanceRow)
                    : GetAttributesValues(m_EntitySharedMD.ColumnsList);

                // Reading no row returns false without setting m_bValuesRetrieved. The next access
                // therefore queries the database again.
                if (attribValues == null || attribValues.Data == null || attribValues.Data.Rows.Count == 0)
                    return false;

                //Assign values
                FillValuesFromTable(attribValues);

                // Set the retrieve flag
                m_bValuesRetrieved = true;

                // Synchronize instances
                if (this.SourceType == EntitySourceType.ExternalSource && !attribValues.IsLocal)
                    SynchronizePrirenorInstance();
            }
            finally
            {
                // The flag is always cleared and the result disposed, even when filling throws.
                // Later reads are not blocked by a failed fill.
                mAssigningAttributeValues = false;

                if (attribValues != null)
                    attribValues.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Attempts to get the attribute values, supresses exceptions during the retrieve.
        /// </summary>
        /// <param name="attributes">The resulting attribute hashtable</param>
        /// <returns>Returns true if attribute values were retrieved successfully.</returns>
        internal bool TryGetAttributesValues(out CAttributesHashTable attributes)
        {
            bool result = TryGetAttributesValues(false);
            attributes = this.m_htAttributes;
            return result;
        }

        /// <summary>
        /// Attempts to get the attribute values, supresses exceptions during the retrieve.
        /// </summary>
        /// <returns>Returns true if attribute values were retrieved successfully.</returns>
        internal bool TryGetAttributesValues(bool reentry = false)
        {
            // If the entity is a new one or values were already retrieved 
            // the just return true
            if (m_bNewEntity || m_bValuesRetrieved)
                return true;

            DataTableResult attribValues = null;
            try
            {
                //If there is an exception the method returns false,
                // the exception is not thrown to the upper levels.
                if (!this.TryGetAttributesValues(m_EntitySharedMD.ColumnsList, out attribValues))
                    return false;

                if (attribValues == null || attribValues.Data == null || attribValues.Data.Rows.Count == 0)
                    return false;

                //Assign values
                FillValuesFromTable(attribValues);

                // Set the retrieve flag
                m_bValuesRetrieved = true;

                // Synchronize instances
                if (this.SourceType == EntitySourceType.ExternalSource && !attribValues.IsLocal)
                    SynchronizePrirenorInstance();

                return true;
            }
            catch (ProviderException e)
            {
                // On the second pass a failure is rethrown instead of recursing again. This caps
                // the reload-and-retry sequence at a single retry.
                if (reentry)
                    //This keeps retriggering until stack overflow
                    throw;

                // When a new version is deployed the cached entity metadata
                // might be outdated. This method attempts to update the cached
                // entity metadata on a new attempt to access the entity.
                if (Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType != EnvironmentType.Runtime)
                    throw;

                if (!(e.InnerException is SqlException))
                    throw;

                // Ensure the problem is caused by the absence on one
                // of the attributes which originated the latest metadata cahing.
                SqlException sqlException = e.InnerException as SqlException;
                // Only SQL error 207 takes the recovery path below. Any other provider failure is
                // rethrown unchanged, so a failed read is never hidden behind a metadata reload.
                if (sqlException.Errors.Count <= 0 || 207 /* Column does not exist/attribute is invalid */ != sqlException.Errors[0].Number)
                    throw;


                // Clean up the cached metadata
                CCacheManager.NotRemovableCache.Remove("EE", this.Id.ToString());
                CCacheManager.NotRemovableCache.Remove("EAM", "*");

                // Force update attributes
                m_htAttributes = new CAttributesHashTable();
                m_htAttributesID = new CAttributesHashTable();
                // The static gateway lock serialises metadata reloads across all instances that
                // hit the same error at the same moment.
                lock (gateway)
                {
                    this.GetAttributesMetaData();
                }

                // Attempts to update the attributes collection  once again
                return this.TryGetAttributesValues(true);
            }
            finally
            {
                if (attribValues != null)
                    attribValues.Dispose();
            }
        }

        /// <summary>Updates the instance Entity to the database.</summary>
        /// <remarks>Exceptions are not handled at all, due to the final Update method must guaranty that 
        /// every inserted/updated entity be logged before returning the response to the client.
        /// In this case (a customController exception) if any exception is handled the log process
        /// will be inevitably cancelled.</remarks>
        /// <returns>True if the instance Entity is updated; otherwise, false.</returns>
        internal bool InternalUpdate(bool bForceUpdate, bool bCheckIntegrity)
        {
            // Check new instances
            if (m_bNewEntity)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_CannotUpdate, String.Format(CResources.GetResourceString("CEntity_CannotUpdate", "CEntity (ID {0} Key {1}) - Entity can't be updated, must be added first."), this.Id, this.m_oSurrogateKeyValue));

            // Patch for batch updates
            if (CEntityManager.UpdateBatchEnabled && !bForceUpdate)
                return false;

            // Traceability: Check Related Entity
            if (CEMUtil.EntityTesting)
                this.CheckReferencingAttributeValues();

            // Build columns to update
            Dictionary<string, CAttribData> htUpdateCols = new Dictionary<string, CAttribData>(m_htAttributes.Count);
            foreach (CAttribute oAttrib in this.m_htAttributes.Values)
                if (oAttrib.Changed && !oAttrib.AutoFillFromExternalSource)
                {

                    // Re-enabling a user account is checked two ways. A user whose GUID is empty
                    // cannot be enabled, and the licence manager must allow one more user.
                    if (oAttrib.Name == "enabled" && CEntityManager.GetEntity(oAttrib.IdEnt).Name == UsersEntityName && oAttrib.Value.ToString() == "True")
                    {
                        // If the user was logically deleted it can not be enable
                        if (CEntityManager.GetEntity(oAttrib.IdEnt, this.m_oSurrogateKeyValue).GUID == Guid.Empty)
                        {
                            throw new BaseApplicationException(BaseApplicationException.ENumberError.CUser_CannotEnabledGDPR, CResources.GetResourceString("CUser_CannotEnabledGDPR", "A deleted user can not be enabled."));
                        }

                        // Check if can enable new users, validate license manager
                        if (!Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ILicensingRuntime>.Service.CanAddNewUser())
                        {
                            throw new CLicenseException(BaseApplicationException.ENumberError.CUser_CannotEnabled, CResources.GetResourceString("CUser_CannotEnabled", "User can not be enabled because there are no available licenses."));
                        }
                    }

                    // The key is the quoted column name, so two attributes sharing one Source
                    // would throw a duplicate-key ArgumentException here.
                    htUpdateCols.Add(oAttrib.QuotedSource, CreateAttribData(oAttrib));
                }

            // Validate unicode attributes
            this.ValidateUnicodeInWFUSERAttributes(htUpdateCols);
            bool bRetorno = true;
            // A change to the disabled flag only counts for Parameter entities. For other types
            // the flag never triggers a write.
            bool bDisabledChange = (Type == EntityType.Parameter && m_bOldDisabled != m_bDisabled);

            // If there are attributes to Update then update, else Return true
            if (htUpdateCols.Count > 0 | bDisabledChange)
            {
                if (m_eEntLocation == EntityLocation.ClosedEntity)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_ClosedUpdate, String.Format(CResources.GetResourceString("CEntity_ClosedUpdate", "CEntity (ID {0} Key {1}) - Entity can't be updated, it's a closed entity."), this.Id, this.m_oSurrogateKeyValue));

                // ReadOnly Entities are validated here before updating just to not send extra execute batch request
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityValidaor>.Service.CanUpdateEntityAttrib(this);

                // Update entity
                try
                {
                    bRetorno = UpdateEntity(htUpdateCols, bDisabledChange);
                }
                catch (IntegrityConstraintException e)
                {
                    this.RemoveEntityCache();
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(e.Message);
                    // IntegrityConstraintFormat always throws, so after a constraint violation
                    // none of the reset, event or cache steps below run.
                    this.IntegrityConstraintFormat(this.m_arrBizKeyAttribs, e);
                }

                // After an update the attrbutes must reset the updated values to false.
                ResetAttributes();
                // The baseline disabled value is moved forward so the next Update does not see the
                // same flip again.
                m_bOldDisabled = m_bDisabled;

                // Check integrity of single_single facts
                if (bCheckIntegrity)
                    CheckSingleSingleFactIntegrity();

                // Invoke OnUpdate event
                this.eventHandlerUpdate(this.FillEventArgs(htUpdateCols, bDisabledChange));

                // Update catalog values
                if (EntityType.Parameter.Equals(Type) && !IsVirtualOrReplicated && EnvironmentType.Runtime == Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType)
                {
                    UpdateCatalogEntityValues(htUpdateCols, bDisabledChange);
                }

                // Unloads the entity instance from the cache..
                if (Type == EntityType.Parameter || Type == EntityType.System || IsUserEntity())
                {
                    CCacheManager.GlobalCache.Remove("ET", Id.ToString(CultureInfo.InvariantCulture));
                    CCacheManager.GlobalCache.Remove("EI", CEMUtil.GetEntityInstanceCacheKey(Id, SurrogateKeyValue));
                    CCacheManager.GlobalCache.Remove("EIR", CEMUtil.GetEntityInstanceCacheKey(Id, SurrogateKeyValue));
                    if (CEntityManager.USE_VOLATILE_CACHE)
                        CCacheManager.GlobalCache.Remove("EIC", String.Format("{0}@{1}", Id, SurrogateKeyValue));

                }
            }
            else
                bRetorno = false;

            // Clear create/update ColumnsList array
            htUpdateCols.Clear();

            return bRetorno;
        }

        /// <summary>
        /// Updates the catalogue entity values with the updated columns
        /// </summary>
        /// <param name="htUpdateCols"></param>
        /// <param name="bDisabledChange"></param>
        private void UpdateCatalogEntityValues(Dictionary<string, CAttribData> htUpdateCols, bool bDisabledChange)
        {
            // These entities may not exist because they are only created during runtime.
            EntityValue entityValue = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<EntityValue>(this.GUID, LoadType.FullLoad);

            if (entityValue == null)
            {
                // Save new Catalog Entity
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Save(CreateParameterEntityValue(this));
                entityValue = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<EntityValue>(this.GUID, LoadType.FullLoad);
            }

            foreach (CAttribData attdat in htUpdateCols.Values)
            {
                int idAttrib = attdat.Id;
                CAttribute attrib = this.AttributesID[idAttrib];

                Guid guidAttrib = attrib.GuidAttrib;

                if (!entityValue.Fields.ContainsKey(guidAttrib))
                {
                    entityValue.Fields.Add(guidAttrib, null);
                }

                // Saving Catalog Entity Values

                //Identify if the attribute is a RelatedEntity
                if (attrib.IdRelatedEntity == 0)
                {
                    entityValue.Fields[guidAttrib] = attdat.Value;
                }
                else
                { // In case of a RelatedEntity
                    // With the ID of the entity, get the GUID of the EntityValue
                    if (attrib.Value == DBNull.Value)
                    {
                        entityValue.Fields.Remove(guidAttrib);
                    }
                    else
                    {
                        // Resolving the related GUID loads the related instance, which costs one
                        // entity fetch per changed relation attribute.
                        Guid guidRelatedEntity = CEntityManager.GetEntity(attrib.IdRelatedEntity, attrib.Value).GUID;
                        entityValue.Fields[guidAttrib] = guidRelatedEntity;
                    }
                }
            }

            if (bDisabledChange)
                entityValue.Disable = m_bDisabled;

            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.Save(entityValue);
            
        }

        /// <summary>
        /// Fills the event args.
        /// </summary>
        /// <param name="htCols">The ht cols.</param>
        /// <param name="bDisabledChange">if set to <c>true</c> [b disabled change].</param>
        /// <returns></returns>
        private EntityEventArgs FillEventArgs(Dictionary<string, CAttribData> htCols, bool bDisabledChange)
        {
            EntityEventArgs args = new EntityEventArgs(this.SurrogateKey, this.m_oSurrogateKeyValue, htCols,
                this.Id, this.IdWorkitem, this.IdUser, bDisabledChange, this.Disabled, this.Logged, this.HasTrigger, this.GuidEnt);

            return args;
        }

        /// <summary>Unloads the entity instance from the cache.</summary>
        private void RemoveEntityCache()
        {
            CEntityManager.RemoveEntityFromOperationCache(this);
            CEntityManager.RemoveEntityInstanceFromCache(this);
        }

        /// <summary>
        /// Removes the entity facts from cache.
        /// </summary>
        private void RemoveEntityFactsFromCache()
        {
            if (this.Type == EntityType.Parameter)
            {
                foreach (CFact fact in this.Facts.Values)
                {
                    string key = String.Concat(
                        this.Id, "-", 
                        this.SurrogateKeyValue, "-", 
                        fact.Name);

                    CCacheManager.GlobalCache.Remove("EFCE", key);
                }
            }
        }

        /// <summary>
        /// Resets the attributes.
        /// </summary>
        private void ResetAttributes()
        {
            this.GetAttributesValues();
            foreach (CAttribute attrib in this.m_htAttributes.Values)
            {
                attrib.InternalChanged = false;
            }
        }

        /// <summary>Adds the instance Entity to the database.</summary>
        /// <remarks>Exceptions are not handled at all, due to the final Update method must guaranty that 
        /// every inserted/updated entity be logged before returning the response to the client.
        /// In this case (a customController exception) if any exception is handled the log process
        /// will be inevitably cancelled.</remarks>
        /// <returns>The added row ID.</returns>
        /// <exception cref="CEntityManagerException">Adding already existing entity instance.</exception>
        /// <exception cref="IntegrityConstraintException">Integrity constraint violation.</exception>
        internal object InternalAdd(bool validateBK)
        {
            // Check new instances
            if (!m_bNewEntity)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_CanntAdd, String.Format(CResources.GetResourceString("CEntity_CanntAdd", "CEntity (ID {0} Key {1}) - Entity can't be added, this is an existing entity."), this.Id, this.m_oSurrogateKeyValue));

            // Traceability: Check Related Entity
            if (CEMUtil.EntityTesting)
                this.CheckReferencingAttributeValues();

            // Build columns to insert
            Dictionary<string, CAttribData> htAddCols = BuildAddColumnList();

            EnsureThereIsSomethingToInsert(htAddCols);

            // Set the null Key attributes values in m_arrKeyAttribs and just define if all of them are filled or not
            this.SetEmptyKeyAttribsAndReturnTrueIfAllKeyAttributesAreFilled_Iherited(htAddCols);

            object iId = null;
            
            try
            {
                // Application entities always get a baGuid system value before insert. A value
                // already set by the caller is kept.
                if(Type.Equals(EntityType.Application) && !m_systemAttributeValues.Keys.Contains("baGuid")) {
                    m_systemAttributeValues.Add("baGuid", new SystemAttrib(new GuidConverter(), Guid.NewGuid()));
                }
                iId = AddEntity(htAddCols, m_systemAttributeValues, validateBK);
            }
            catch (IntegrityConstraintException e)
            {
                this.RemoveEntityCache();
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(e.Message);
                this.IntegrityConstraintFormat(this.m_arrBizKeyAttribs, e);
            }
            catch (ProviderException providerException)
            {
                 if(providerException.Message.StartsWith("ORA-00001"))
                 {
                     this.RemoveEntityCache();
                     Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(providerException.Message);
                     this.IntegrityConstraintFormat(this.m_arrBizKeyAttribs, new IntegrityConstraintException(providerException.Message, providerException));
                 }
                 else
                 {
                     this.RemoveEntityCache();
                     Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(providerException.Message);
                     throw providerException;
                 }
                 
            }
            // A null id from AddEntity means the key came from the caller, for example a composite
            // or explicit key, so the existing value is kept.
            m_oSurrogateKeyValue = iId == null ? SurrogateKeyValue : iId;
            m_bNewEntity = false;
            m_bOldDisabled = m_bDisabled;
            // Defaults are written only into attributes the caller never set, so the in-memory
            // instance matches what the database filled in.
            this.SetAttribDefaultValues(this.m_htAttributes);
            this.SetAttribDefaultValues(this.htAttributesAssociatedUser);

            // Set the retrieve flag
            this.m_bValuesRetrieved = true;

            this.SetAttribInternalChanged(this.m_htAttributes);
            this.SetAttribInternalChanged(this.htAttributesAssociatedUser);

            //Set surrogate key value on attributes
            if (this.m_htAttributes.Contains(this.SurrogateKey))
                this.m_htAttributes[this.SurrogateKey].InternalValue = this.m_oSurrogateKeyValue;

            if (Type.Equals(EntityType.Parameter))
            {
                // A Parameter inserted without a GUID reads back the one the database assigned.
                // Its column is "guid" + Source.
                if (GUID.Equals(Guid.Empty))
                    m_Guid = CEntityDA.GuidByIdParameterEntity("guid" + this.Source, this.Source, this.SurrogateKey, this.SurrogateKeyValue.ToString());
            }

            // Validate unicode attributes
            this.ValidateUnicodeInWFUSERAttributes(htAddCols);

            #region Cache: Update cache or add only new instance to the operation cache?
            // Caches are refreshed before the fact check and the insert event, so handlers
            // resolving this instance find it.
            UpdateCache();

            #endregion

            // Check integrity of single_single facts
            this.CheckSingleSingleFactIntegrity();

            // Invoke OnInsert event
            this.eventHandlerInsert(this.FillEventArgs(htAddCols, false));

            // Parameter rows are also saved as metadata values on every insert. The update path
            // instead mirrors only the changed fields.
            if (EntityType.Parameter.Equals(Type))
            {
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Save(CreateParameterEntityValue(this));
            }

            // Everything is fine, return added row ID.
            return iId;
        }

        public static EntityValuesRelational CreateParameterEntityValue(CEntity entity)
        {
            EntityValuesRelational entityParameter = new EntityValuesRelational();

            entityParameter.Disable = entity.Disabled;
            entityParameter.FinalEnt = entity.Id;
            entityParameter.GuidEntityParent = entity.GuidEnt;
            entityParameter.EntSRC = entity.Source;
            // Convert.ToInt32 assumes a numeric key that fits in 32 bits. A composed or string key
            // throws here.
            entityParameter.IdEntity = Convert.ToInt32(entity.SurrogateKeyValue);
            entityParameter.IdEntityParent = entity.Id;
            entityParameter.GuidEntityValue = entity.GUID;
            entityParameter.DeployOnParent = entity.ContentType == EntityContentType.SharedOnGeneral;

            entityParameter.Fields = new Dictionary<Guid, object>();
            foreach (CAttribute attribute in entity.Attributes.Values)
            {
                if (attribute.IdRelatedEntity == 0)
                {
                    entityParameter.Fields.Add(attribute.GuidAttrib, GetValueFromAttribWhenIsEncrypted(attribute));
                }
                else
                {
                    ValueOfFieldEntityType attributeVAlueOfField = new ValueOfFieldEntityType();
                    attributeVAlueOfField.IdRelatedEntity = attribute.IdRelatedEntity;

                    // Null relations are left out of Fields entirely rather than stored as null.
                    if (attribute.Value != DBNull.Value)
                    {
                        attributeVAlueOfField.Value = Convert.ToInt32(attribute.Value);

                        entityParameter.Fields.Add(attribute.GuidAttrib, attributeVAlueOfField);
                    }
                }
            }

            return entityParameter;
        }

        /// <summary>
        /// Gets the value from attrib when is encrypted.
        /// </summary>
        /// <param name="cAttribute">The c attribute.</param>
        /// <returns></returns>
        private static object GetValueFromAttribWhenIsEncrypted(CAttribute cAttribute)
        {
            if (IsAttributeEncrypted(cAttribute))
            {
                return CreateEncryptedDataFromAttribute(cAttribute);
            }
            else
            {
                return cAttribute.Value;
            }
        }

        /// <summary>
        /// Determines whether [is attribute encrypted] [the specified c attribute].
        /// </summary>
        /// <param name="cAttribute">The c attribute.</param>
        /// <returns></returns>
        private static bool IsAttributeEncrypted(CAttribute cAttribute)
        {
            object value = cAttribute.Value;
            if (value != null && value != DBNull.Value && cAttribute.AttributeType.IsEncrypted)
            {
                return true;
            }
            return false;
        }

        /// <summary>Updates the cache.</summary>
        /// <remarks>
        /// <para>May be updated when:</para>
        /// <list>
        /// <item>Executing a pOut.Add, pOut.Delete, pOut.Update method</item>
        /// <item>Executing an SP when Inserting or Deleting a Parameter/Master entity record or attribute</item>
        /// <item>Executing an SP when updating any master entity record</item>
        /// </list>
        ///</remarks>
        protected void UpdateCache()
        {
            if (!CanUpdateCache())
                return;

            CEntityManager.AddEntityToOperationCache(this);

            if (Type == EntityType.Parameter || Type == EntityType.System || IsUserEntity())
            {
                // Instance counts and type lists are dropped so they are recounted after an add.
                // The volatile instance entry is synchronised rather than removed.
                CCacheManager.GlobalCache.Remove("EC", Id.ToString(CultureInfo.InvariantCulture));
                CCacheManager.GlobalCache.Remove("EEC", Id.ToString(CultureInfo.InvariantCulture));
                if (CEntityManager.USE_VOLATILE_CACHE)
                    CCacheManager.GlobalCache.Synchronize("EIC", String.Format("{0}@{1}", Id, SurrogateKeyValue));
                CCacheManager.GlobalCache.Remove("ET", Id.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Checks if the user entity login attribute contains unicode data.
        /// </summary>
        private void ValidateUnicodeInWFUSERAttributes(Dictionary<string, CAttribData> htCols)
        {
            // This check applies only to the entity with id 1 and its attribute with id 3. Any
            // character above 255 is rejected.
            if (this.Id != 1)
                return;

            foreach (string name in htCols.Keys)
            {
                CAttribData attrib = htCols[name];

                if (attrib.Id != 3)/* LOGIN */
                    continue;

                // Ensure we are not adding unicode data
                if (attrib.Value != null && attrib.Value.ToString().Any(c => c > MaxANCIICodeValue))
                    throw new CEntityManagerInvalidAttributeException(attrib.SourceContainedEntity, name, attrib.Value,
                        BaseApplicationException.ENumberError.CEntity_CantAssignUnicode,
                        String.Format(CResources.GetResourceString("CEntity_CantAssignUnicode", "Can't assign the value {0} in the attribute {1} to the entity {2} because the data type does not accept unicode."), attrib.Value,
                        name, attrib.SourceContainedEntity));
                // The loop stops at the first attribute with id 3, because at most one can be
                // present.
                break;

            }
        }

        /// <summary>
        /// Check whether the cache can be updated with new or modified entities, this method is controlled by
        /// an internally managed API.
        /// </summary>
        /// <returns>
        /// True if the global cache can be updated, false otherwise.
        /// </returns>
        private static bool CanUpdateCache()
        {
            // Control whether the cache action is allowed
            int? allowed = (int?)CCacheManager.GlobalCache.GetData("EMAC", "Allow");

            // A missing "EMAC/Allow" entry means caching is allowed. Only a stored value of 0 or
            // less turns it off.
            return (!allowed.HasValue || allowed.Value > 0);
        }

        /// <summary>
        /// Creates a list of column attribute values
        /// </summary>
        /// <returns>
        /// A dictionary that contains the columns and its attributes
        /// </returns>
        protected virtual Dictionary<string, CAttribData> BuildAddColumnList()
        {
            Dictionary<string, CAttribData> htAddCols = new Dictionary<string, CAttribData>(this.m_htAttributes.Count);

            foreach (CAttribute oAttrib in this.m_htAttributes.Values)
            {
                if (oAttrib.Changed)
                    htAddCols.Add(oAttrib.QuotedSource, CreateAttribData(oAttrib));

                // Add key attributes marked as excluded
                else
                    if (oAttrib.ExcludeFromExternalSource || !oAttrib.AutoFillFromExternalSource)
                        if (this.BizKeyAttributes.Any(x => x.Id == oAttrib.Id))
                            htAddCols.Add(
                                oAttrib.QuotedSource,
                                new CAttribData(oAttrib.ContainingEntity.Source, oAttrib.IdEnt, oAttrib.Id, oAttrib.DefaultValue, oAttrib.Type, oAttrib.MaxLength, oAttrib.Source, null));
            }

            return htAddCols;
        }

        /// <summary>
        /// Checks if the current entity is going to be inserted nothing otherwise
        /// </summary>
        /// <param name="htAddCols">The list of columns to insert</param>
        protected virtual void EnsureThereIsSomethingToInsert(Dictionary<string, CAttribData> htAddCols)
        {
            //Ensure there is something being added.
            if (htAddCols.Count == 0
                && (this.SurrogateKeyType == EntityKeyType.Identity
                || this.SurrogateKeyType == EntityKeyType.Composite))
            {
                CAttribute nullableAttribute = null;
                foreach (CAttribute attrib in m_htAttributes.Values)
                {
                    // The first attribute other than the surrogate key becomes the fallback. An
                    // attribute with no default replaces it and ends the search, so a column that
                    // accepts NULL is preferred.
                    if (attrib.Source == this.SurrogateKey)
                        continue;

                    if (nullableAttribute == null)
                        nullableAttribute = attrib;

                    if (UtilCommons.IsNull(attrib.DefaultValue))
                    {
                        nullableAttribute = attrib;
                        break;
                    }
                }
                if (nullableAttribute != null)
                    htAddCols.Add(
                        nullableAttribute.QuotedSource,
                        new CAttribData(nullableAttribute.ContainingEntity.Source, nullableAttribute.IdEnt, nullableAttribute.Id, null, nullableAttribute.Type, nullableAttribute.MaxLength, nullableAttribute.Source, null));
            }
        }

        /// <summary>
        /// Creates a new CAttribData instance based on an attribute for being applied later
        /// </summary>
        /// <param name="oAttrib">The attribute to source data from</param>
        /// <returns>A data container to be later used for several purpouses</returns>
        protected static CAttribData CreateAttribData(CAttribute oAttrib)
        {
            object value = oAttrib.Value;
            if (value != null && value != DBNull.Value && oAttrib.AttributeType.IsEncrypted)
            {
                // Encrypted values are stored as the encrypted byte array. MaxLength is set to its
                // byte length (a 16-byte cipher gives 16), and the plain value is kept as the last
                // argument.
                value = CryptographyFacade.Instance.EncryptData(oAttrib.AttributeType.DataType, oAttrib.Value);
                return new CAttribData(oAttrib.ContainingEntity.Source, oAttrib.IdEnt, oAttrib.Id, value, ((IInternalAttributeTypeMD)oAttrib.AttributeType).DBDataType, ((byte[])value).Length, oAttrib.Source, oAttrib.Value);
            }
            return new CAttribData(oAttrib.ContainingEntity.Source, oAttrib.IdEnt, oAttrib.Id, value, ((IInternalAttributeTypeMD)oAttrib.AttributeType).DBDataType, oAttrib.MaxLength, oAttrib.Source, oAttrib.AttribDataType ?? ((IInternalAttributeTypeMD)oAttrib.AttributeType).DBDataType, null);
        }

        /// <summary>
        /// Sets the empty key attributes on the root extended entity and indicates whether all key attributes are filled.
        /// </summary>
        /// <returns>True if all key attributes are filled; otherwise, false.</returns>
        internal bool SetEmptyKeyAttribsAndReturnTrueIfAllKeyAttributesAreFilled_Iherited(Dictionary<string, CAttribData> htAddCols)
        {
            if (this.Extend != 0)
            {
                CEntity entity;

                if (this.SurrogateKeyValue != null)
                {
                    entity = CEntityManager.GetEntity(this.Extend, this.SurrogateKeyValue);
                }
                else
                {
                    entity = CEntityManager.GetEntity(this.Extend);
                }
                return entity.SetEmptyKeyAttribsAndReturnTrueIfAllKeyAttributesAreFilled_Iherited(htAddCols);
            }
            else
            {
                return this.SetEmptyKeyAttribsAndReturnTrueIfAllKeyAttributesAreFilled(htAddCols);
            }
        }

        /// <summary>
        /// Gets whether the composite key references a virtual or replicated entity.
        /// </summary>
        /// <returns></returns>
        private bool InternalCompKeyWithVirtOrRepRelatedEntity()
        {
            // Ensure whether it has any referenced attribute
            if (!m_EntitySharedMD.m_isCompositeInformationLoaded)
            {
                // Double-checked locking on the shared metadata object. The composite-key lookup
                // runs once per entity type, not once per instance.
                lock (m_EntitySharedMD)
                {
                    if (!m_EntitySharedMD.m_isCompositeInformationLoaded)
                    {
                        m_EntitySharedMD.m_isCompKeyWithVirtOrRepRelatedEntity = this.GetCompKeyWithVirtOrRepRelatedEntity();
                        m_EntitySharedMD.m_isCompositeInformationLoaded = true;
                    }
                }
            }

            return m_EntitySharedMD.m_isCompKeyWithVirtOrRepRelatedEntity;
        }

        /// <summary>
        /// Creates the encrypted data from attribute.
        /// </summary>
        /// <param name="oAttrib">The o attrib.</param>
        /// <returns></returns>
        public static object CreateEncryptedDataFromAttribute(CAttribute oAttrib)
        {
            return CryptographyFacade.Instance.EncryptData(oAttrib.AttributeType.DataType, oAttrib.Value);
        }
        /// <summary>
        /// Gets whether the composite key references a virtual or replicated entity.
        /// </summary>
        /// <returns></returns>
        private bool GetCompKeyWithVirtOrRepRelatedEntity()
        {
            bool retorno = false;

            if (this.SourceType == EntitySourceType.ExternalSource || this.Replicated)
            {
                if (this.SurrogateKeyType == EntityKeyType.Composite)
                {
                    CEntity entity = CEntityManager.GetEntity(this.Id);
                    var attribs = entity.Attributes;
                    retorno = entity.KeyAttributes.Any(attrib => 
                        attrib.IdRelatedEntity > 0 && !String.IsNullOrEmpty(attrib.ExternalSource) && 
                        (attrib.RelatedEntity.SourceType == EntitySourceType.ExternalSource ||
                        attrib.RelatedEntity.Replicated));
                }
            }

            return retorno;
        }

        protected bool IsUserEntity()
        {
            return (this.Name.Equals(UsersEntityName));
        }

        /// <summary>
        /// Gets the entity meta data.
        /// </summary>
        protected virtual void GetEntityMetaData()
        {
            DataTable dtEntityMetaData = null;
            try
            {
                // The second argument is true only when the database build is above 38.
                dtEntityMetaData = CEntityDA.GetEntityMetaData(Id, PrirenorInfoUtil.GetDataBaseBuild() > 38);

                // Only one row in result?
                if (dtEntityMetaData.Rows.Count == 1)
                {
                    // Set entity fields
                    DataRow drEntity = dtEntityMetaData.Rows[0];
                    m_EntitySharedMD.m_iExtend = !UtilCommons.IsNull(drEntity["extend"]) ? Convert.ToInt32(drEntity["extend"]) : 0;
                    m_EntitySharedMD.m_idEntity = Convert.ToInt32(drEntity["idEnt"]);
                    m_EntitySharedMD.m_sName = (string)drEntity["entName"];
                    m_EntitySharedMD.m_sDisplayName = drEntity["entDisplayName"] == DBNull.Value ? (string)drEntity["entName"] : (string)drEntity["entDisplayName"];
                    m_EntitySharedMD.m_sDescription = drEntity["entDescription"].ToString();
                    m_EntitySharedMD.m_eType = (EntityType)int.Parse(drEntity["entType"].ToString());
                    m_EntitySharedMD.m_sSource = (string)drEntity["entSrc"];
                    m_EntitySharedMD.m_eSourceType = (EntitySourceType)UtilCommons.NullToEnum(typeof(EntitySourceType), drEntity["entSrcType"], null);
                    m_EntitySharedMD.m_idParentEntity = UtilCommons.NullToInt(drEntity["idParentEnt"], 0);

                    m_EntitySharedMD.m_bAdministrable = Convert.ToBoolean(drEntity["entAdministrable"]);
                    m_EntitySharedMD.m_bLogged = Convert.ToBoolean(drEntity["entLogged"]);

                    m_EntitySharedMD.m_eContentType = (EntityContentType)UtilCommons.NullToEnum(typeof(EntityContentType), drEntity["entContentType"], CEMUtil.GetContentTypeFromEntityType(Type));

                    // When no surrogate key is configured, "id" + Source is used. For a Source of
                    // "Order" that gives "idOrder".
                    m_EntitySharedMD.m_sSurrogateKey = drEntity["entSurrogateKey"] == DBNull.Value ? "id" + Source : (string)drEntity["entSurrogateKey"];
                    m_EntitySharedMD.m_sDisplayAttrib = UtilCommons.NullToString(drEntity["entDisplayAttrib"], string.Empty);
                    // The closed-instances flag is derived from the type alone. Only application
                    // entities track PrireNorAppEntityClosed.
                    m_EntitySharedMD.m_bClosedInstancesTable = (Type == EntityType.Application);
                    m_EntitySharedMD.m_sEntityKeySource = drEntity["entEKSrc"].ToString();
                    m_EntitySharedMD.m_htEntityMetadata = CEMUtil.GetMetadataFromXML(UtilCommons.NullToString(drEntity["entXML"], String.Empty));

                    Guid guidAssembly = UtilCommons.NullToGuid(drEntity["guidSrcClass"]);

                    // Provider and assembly metadata share the "PRM" cache region keyed by GUID,
                    // so a miss loads from the metadata manager once and later entities reuse it.
                    Prirenor.Metadata.Assembly.AssemblyClass assemblyClass = PrireNor.Cache.CCacheManager.GlobalCache.GetData("PRM", guidAssembly.ToString()) as Prirenor.Metadata.Assembly.AssemblyClass;

                    if ((assemblyClass == null) && (!guidAssembly.Equals(Guid.Empty)))
                    {
                        // Use PMD metadata
                        assemblyClass = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Assembly.AssemblyClass>(guidAssembly, LoadType.FullLoad);
                        PrireNor.Cache.CCacheManager.GlobalCache.Add("PRM", guidAssembly.ToString(), assemblyClass);
                    }

                    Guid guidProvider = UtilCommons.NullToGuid(drEntity["guidSrcProvider"]);

                    Prirenor.Metadata.Provider.Provider providerEntity = PrireNor.Cache.CCacheManager.GlobalCache.GetData("PRM", guidProvider.ToString()) as Prirenor.Metadata.Provider.Provider;

                    if ((providerEntity == null) && (!guidProvider.Equals(Guid.Empty)))
                    {
                        // Use PMD metadata
                        providerEntity = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Provider.Provider>(guidProvider, LoadType.FullLoad);
                        PrireNor.Cache.CCacheManager.GlobalCache.Add("PRM", guidProvider.ToString(), providerEntity);
                    }

                    if (providerEntity != null)
                    {
                        m_EntitySharedMD.m_sProviderName = providerEntity.CatalogName;

                        // Fix getting the FullName to the class related to the provider
                        Prirenor.Metadata.Assembly.AssemblyClass providerClass = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Assembly.AssemblyClass>(providerEntity.Class, LoadType.FullLoad);
                        m_EntitySharedMD.m_sClassProviderName = providerClass.FullName;

                        // The provider's settings for the current environment are chosen by name.
                        // A provider with no match gets an empty settings map.
                        Prirenor.Metadata.Configuration.Environment.EnvironmentType currentEnv = (Prirenor.Metadata.Configuration.Environment.EnvironmentType)Enum.Parse(typeof(Prirenor.Metadata.Configuration.Environment.EnvironmentType), Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.Environmentvalue, null, false));

                        // Build provider metadata hash
                        Dictionary<string, string> values = null;
                        if (providerEntity.Environments == null)
                        {
                            values = new Dictionary<string, string>();
                        }
                        else
                        {
                            Prirenor.Metadata.Configuration.Environment.Environment environment = providerEntity.Environments.Find(x => x.EnvironmentName == currentEnv);
                            values = (environment == null) ? new Dictionary<string, string>() : environment.Customs;
                        }

                        m_EntitySharedMD.m_htProviderMetadata = CEMUtil.GetMetadataFromXML(values);
                    }
                    else
                    {
                        m_EntitySharedMD.m_sProviderName = String.Empty;
                        m_EntitySharedMD.m_sClassProviderName = String.Empty;
                        m_EntitySharedMD.m_htProviderMetadata = CEMUtil.GetMetadataFromXML(new Dictionary<string, string>());
                    }
                    // Assembly & Class
                    if (assemblyClass != null)
                    {
                        // Use PMD metadata
                        Prirenor.Metadata.Assembly.Assembly assemblyEntity = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Assembly.Assembly>(assemblyClass.ParentId.Value, LoadType.FullLoad);

                        m_EntitySharedMD.m_sAssemblyProviderName = assemblyEntity.CatalogName;

                        m_EntitySharedMD.m_sAssemblyEntityName = assemblyEntity.CatalogName;
                        m_EntitySharedMD.m_sClassEntityName = assemblyClass.CatalogName;
                        m_EntitySharedMD.m_sFullClassEntityName = assemblyClass.FullName;
                    }
                    else
                    {
                        m_EntitySharedMD.m_sAssemblyProviderName = string.Empty;

                        m_EntitySharedMD.m_sAssemblyEntityName = string.Empty;
                        m_EntitySharedMD.m_sClassEntityName = string.Empty;
                        m_EntitySharedMD.m_sFullClassEntityName = string.Empty;
                    }
                    #region Time-out. Instance and Global cache timeouts
                    // *  Transform seconds to ticks: seconds * 1 000 000 000 ns / 100 ns
                    m_EntitySharedMD.m_lInstanceCacheTimeOut = UtilCommons.NullToInt(drEntity["entSrcCacheTimeOut"], 0);
                    // Timeouts are stored in ticks of 100 ns: 30 seconds becomes 30 × 10,000,000 =
                    // 300,000,000 ticks. Zero or a negative value is stored as -1.
                    m_EntitySharedMD.m_lInstanceCacheTimeOut = (m_EntitySharedMD.m_lInstanceCacheTimeOut > 0) 
                        ? m_EntitySharedMD.m_lInstanceCacheTimeOut * 10000000
                        : -1;
                    m_EntitySharedMD.m_lGlobalCacheTimeOut = UtilCommons.NullToInt(drEntity["entSrcGlobalTimeOut"], 0);
                    m_EntitySharedMD.m_lGlobalCacheTimeOut = (m_EntitySharedMD.m_lGlobalCacheTimeOut > 0) 
                        ? m_EntitySharedMD.m_lGlobalCacheTimeOut * 10000000 
                        : -1;
                    #endregion

                    // An empty external source falls back to the entity's own Source.
                    m_EntitySharedMD.m_sExternalSource = !UtilCommons.IsEmpty(drEntity["entExtSrc"]) ?
                        (string)drEntity["entExtSrc"] : Source;
                    m_EntitySharedMD.m_bReplicated = Convert.ToBoolean(drEntity["entReplicated"]);

                    m_EntitySharedMD.guidSrcReplication = UtilCommons.NullToGuid(drEntity["guidReplication"]);
                    // The metadata is parsed a second time here, without the null guard used
                    // above, and this value replaces the earlier one.
                    m_EntitySharedMD.m_htEntityMetadata = CEMUtil.GetMetadataFromXML(drEntity["entXML"].ToString());

                    //Set entityGuid
                    m_EntitySharedMD.guidEnt = UtilCommons.NullToGuid(drEntity["guidEnt"]);
                }
                // Must not have duplicated keys
                else if (dtEntityMetaData.Rows.Count > 1)
                {
                    // Exactly one metadata row is required. Two or more rows, or none, throw and
                    // leave the entity unusable.
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_KeyDuplicated, String.Format(CResources.GetResourceString("CEntity_KeyDuplicated", "CEntity (ID {0} - Error in Entity Metadata definition: Key duplicated."), Id));
                }
                // If no metadata were found fail with exception
                else 
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_NotMetadata, String.Format(CResources.GetResourceString("CEntity_NotMetadata", "CEntity (ID {0}) Entity Metadata not found."), Id));
                }
            }
            finally
            {
                if (dtEntityMetaData != null)
                    dtEntityMetaData.Dispose();
            }
        }

        // Virtual to allow virtual and replicated implementations of this method.
        /// <summary>Gets the entity attributes.</summary>
        /// <exception cref="CEntityManagerException">Could not assign value to Attribute.</exception>
        protected virtual List<DataRow> GetEntityAttributes()
        {
            //Get all Attribs (attribute cache: permanent cache)
            Hashtable htAttribs = (Hashtable)CCacheManager.NotRemovableCache.GetData("EAM", "*");
            // All entities' attribute rows are loaded once into the non-removable cache. Each
            // entity then takes its own list by id.
            if (htAttribs == null)
            {
                htAttribs = CEntityManager.LoadAllEntitiesAttribs();
                CCacheManager.NotRemovableCache.Add("EAM", "*", htAttribs);
            }

            // Fill the attributtes for this entity from the database (performance bug)
            List<DataRow> result = new List<DataRow>();
            object valueCache = htAttribs[Id];

            if (!UtilCommons.IsNull(valueCache))
            {
                result.AddRange((List<DataRow>)valueCache);

                // Extended entities append the parent's rows after their own, recursively up the
                // Extend chain. An entity's own attribute wins on duplicate names only if the
                // tables keep the first add.
                if (m_EntitySharedMD.m_iExtend > 0)
                {
                    CEntity entityParent = CEntityManager.GetEntity(m_EntitySharedMD.m_iExtend);

                    // recursive load entity parent
                    result.AddRange(entityParent.GetEntityAttributes());
                }
            }

            return result;
        }

        /// <summary>Gets the attributes meta data.</summary>
        /// <exception cref="CEntityManagerException">Error assigning value of attribute collection</exception>
        protected virtual void GetAttributesMetaData()
        {
            List<DataRow> rows = null;
            List<EncryptedAttributeInfo> listEncryptedAttributes = new List<EncryptedAttributeInfo>();

            try
            {
                //Error in Sharepoint integration: Process entities return from sharepoint is a Metric Card.
                rows = GetEntityAttributes();

                if (rows != null && rows.Count > 0)
                {
                    StringBuilder sbColList = new StringBuilder(rows.Count * 10);
                    StringBuilder sjColList = new StringBuilder(rows.Count * 10);
                    bool bKeyIsLoaded = false;
                    List<CAttribute> lstEntKeyAtt = new List<CAttribute>();

                    foreach (DataRow dr in rows)
                    {
                        //Entity Key is idAtrib=0, may be missing in multi-Key composite entities
                        if (Convert.ToInt32(dr["idAttrib"]) > 0)
                        {
                            CAttribute attrib = new CAttribute(this, dr);

                            //Exclude all the Associated User fields
                            if ((int)attrib.AttributeType.AttributeType != 1005)
                            {
                                //Identify if the attribute is the SurrogateKey and set to read-only
                                attrib.SetValueDisabled = SurrogateKey == attrib.Source;

                                m_htAttributes.InternalAdd(attrib.Name, attrib);
                                m_htAttributesID.InternalAdd(attrib.Id, attrib);

                                // Fill the Encrypted attributes
                                if (attrib.AttributeType.IsEncrypted)
                                {
                                    listEncryptedAttributes.Add(new EncryptedAttributeInfo()
                                    {
                                        Id = attrib.Id,
                                        Source = attrib.Source,
                                        Type = attrib.Type
                                    });
                                }

                                // This runs one metadata query per attribute to get the owning
                                // table name. Inherited attributes are therefore qualified with
                                // their own table.
                                string tableName = CEntityDA.GetEntityMetaData(attrib.IdEnt, true).Rows[0]["entSrc"].ToString();
                                //Check if the current attribute surpasses the text max length threshold.
                                if (CEMUtil.AttribMaxLengthThreshold > 0 && attrib.MaxLength < CEMUtil.AttribMaxLengthThreshold)
                                {
                                    sbColList.AppendFormat("{0}.{1},", tableName, attrib.QuotedSource);
                                    lstEntKeyAtt.Add(attrib);
                                }
                                sjColList.AppendFormat("{0}.{1},", tableName, attrib.QuotedSource);
                            }
                            else if (!htAttributesAssociatedUser.Contains(attrib.Name))
                            {
                                htAttributesAssociatedUser.InternalAdd(attrib.Name, attrib);
                                htAttributesAssociatedUserID.InternalAdd(attrib.Id, attrib);
                            }
                        }
                        else
                        {
                            m_EntitySharedMD.m_eKeyType = dr["DATA_TYPE"].ToString() != "" ? CEMUtil.GetEntityKeyType(dr) : EntityKeyType.NOT_SHOWN;
                            bKeyIsLoaded = true;
                        }
                    }

                    // No key row means a composite key. It is loaded here, and for replicated
                    // entities any key column the threshold left out is added back to the default
                    // list.
                    if (!bKeyIsLoaded)
                    {
                        //Load Composite key as Entity key is not defined.
                        GetCompositeKeyMetaData();

                        //Load Max text threshold composite keys into the columnlist and load the composite attributes
                        if (Replicated && CEMUtil.AttribMaxLengthThreshold > 0)
                        {
                            foreach (CAttribute att in m_arrKeyAttribs)
                                if (!lstEntKeyAtt.Contains(att))
                                    sbColList.AppendFormat("{0}.{1},", att.ContainingEntity.Source, att.QuotedSource);
                        }
                    }

                    GetBusinessKeyMetaData();
                    // Add *
                    if (CEMUtil.AttribMaxLengthThreshold == 0)
                    {
                        sbColList.Append("<BAEntityTable>");
                        sbColList.Append(".*,");
                        sjColList.Append("<BAEntityTable>");
                        sjColList.Append(".*,");
                    }

                    // Only a root entity prefixes the key with the "<BAKeyTable>" placeholder.
                    // Extended entities use the bare key name.
                    if (Extend == 0)
                    {
                        sbColList.Insert(0, "<BAKeyTable>." + this.SurrogateKey + ",");
                        sjColList.Insert(0, "<BAKeyTable>." + this.SurrogateKey + ",");
                    }
                    else
                    {
                        sbColList.Insert(0, this.SurrogateKey + ",");
                        sjColList.Insert(0, this.SurrogateKey + ",");
                    }
                    // Deletes last coma
                    m_EntitySharedMD.ColumnsList = CompleteEntityColumnList(sbColList.Remove(sbColList.Length - 1, 1)).ToString();
                    m_EntitySharedMD.AllColumnsList = this.CompleteEntityColumnList(sjColList.Remove(sjColList.Length - 1, 1)).ToString();
                }

                // Store encrypted attributes
                m_EntitySharedMD.m_listEncryptedAttributes = listEncryptedAttributes;
            }
            finally
            {
            }
        }

        /// <summary>Gets the composite key meta data.</summary>
        protected void GetCompositeKeyMetaData()
        {

            DataTable dtEntityKeyAttribs = null;

            try
            {
                dtEntityKeyAttribs = CEntityDA.GetEntityKeyAttribs(this.Id);
                // A composite-key entity without key rows is a metadata error and throws, so
                // KeyAttributes is never left half-built.
                if (dtEntityKeyAttribs.Rows.Count == 0)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_NoKey, String.Format(CResources.GetResourceString("CEntity_NoKey", "CEntity (Id {0}) - No composite key metadata found for entity."), this.Id));

                int i = 0;
                //List of Entity columns
                if (m_EntitySharedMD.m_arrsKeyAttribColumns == null)
                {
                    m_EntitySharedMD.m_arrsKeyAttribColumns = new string[dtEntityKeyAttribs.Rows.Count];
                    foreach (DataRow drEntNKAtts in dtEntityKeyAttribs.Rows)
                    {
                        CAttribute keyAtt = m_htAttributesID[Convert.ToInt32(drEntNKAtts["idAttrib"])];
                        m_EntitySharedMD.m_arrsKeyAttribColumns[i] = keyAtt.Source;
                        i++;
                    }
                }


                //List of Attributes
                m_arrKeyAttribs = new CAttribute[dtEntityKeyAttribs.Rows.Count];
                i = 0;
                foreach (DataRow drEntNKAtts in dtEntityKeyAttribs.Rows)
                {
                    CAttribute keyAtt = m_htAttributesID[Convert.ToInt32(drEntNKAtts["idAttrib"])];
                    m_arrKeyAttribs[i] = keyAtt;
                    i++;
                }
                m_EntitySharedMD.m_eKeyType = EntityKeyType.Composite;
            }
            finally
            {
                if (dtEntityKeyAttribs != null)
                    dtEntityKeyAttribs.Dispose();
            }
        }

        /// <summary>Gets the Unique Business key attribute's meta data.</summary>
        /// <remarks>Modified to work only displayed attributes.</remarks>
        protected void GetBusinessKeyMetaData()
        {
            DataTable dtEntityBizKeyAttribs = null;
            try
            {
                dtEntityBizKeyAttribs = CEntityDA.GetEntityBizKeyAttribs(this.Id);

                var currectEnt = this;

                // merge Biz meta data with parent entities
                while(currectEnt.Extend != 0)
                {
                    var parentEntity = CEntityDA.GetEntityBizKeyAttribs(currectEnt.Extend);

                    foreach (var row in parentEntity.Rows)
                    {
                        dtEntityBizKeyAttribs.ImportRow((DataRow)row);
                    }

                    currectEnt = CEntityManager.GetEntity(currectEnt.Extend);
                }
                
                m_arrBizKeyAttribs = new CAttribute[dtEntityBizKeyAttribs.Rows.Count];
                m_EntitySharedMD.m_arrsBizKeyAttribColumns = new string[dtEntityBizKeyAttribs.Rows.Count];

                int i = 0;

                foreach (DataRow dr in dtEntityBizKeyAttribs.Rows)
                {
                    // The lookup uses this instance's id table, so inherited attributes must
                    // already be present through GetEntityAttributes.
                    CAttribute bizKeyAtt = m_htAttributesID[Convert.ToInt32(dr["idAttrib"])];
                    m_arrBizKeyAttribs[i] = bizKeyAtt;
                    m_EntitySharedMD.m_arrsBizKeyAttribColumns[i] = bizKeyAtt.Source;
                    i++;
                }
            }
            finally
            {
                if (dtEntityBizKeyAttribs != null)
                    dtEntityBizKeyAttribs.Dispose();
            }
        }

        /// <summary>Gets the Facts meta data.</summary>
        /// <exception cref="CEntityManagerException">Error on Single-Single fact in the metadata definition, more than one single-single fact found.</exception>
        protected void GetFactsMetadata()
        {
            //Fill the facts for this entity
            DataTable dtEntityFacts = null;
            try
            {
                dtEntityFacts = CEntityDA.GetEntityFacts(this.Id);

                // Avoid more than one single-single fact
                if (dtEntityFacts.Select("idFactRelationType = " + (int)FactRelationType.Single_Single).Length > 1)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_SingleFact, String.Format(CResources.GetResourceString("CEntity_SingleFact", "CEntity - More than one single-single fact found in entity {0}."), this.Id));

                // Fill parent entity facts
                if (m_EntitySharedMD.m_iExtend > 0)
                {
                    CEntity childEntity = CEntityManager.GetEntity(m_EntitySharedMD.m_iExtend);

                    // Facts from the extended entity come first. A local fact with the same name
                    // is then kept only in the id table, not the name table.
                    foreach (CFact fact in childEntity.Facts.Values)
                        m_htFacts.InternalAdd(fact.Name, fact);
                }

                // Fill fact internal entity
                foreach (DataRow drEntFacts in dtEntityFacts.Rows)
                {
                    CFact fact = new CFact(drEntFacts, null);
                    fact.InternalLeftEntity = this;

                    // fill facts
                    if (!m_htFacts.ContainsKey(fact.Name))
                        m_htFacts.InternalAdd(fact.Name, fact);

                    m_htFactsID.InternalAdd(fact.Id, fact);
                }
            }
            finally
            {
                if (dtEntityFacts != null)
                    dtEntityFacts.Dispose();
            }
        }

        /// <summary>
        /// Preprocesses the XSD file in order to check if there is some duplicated tag names and then adding a custom number
        /// to it.
        /// </summary>
        /// <returns></returns>
        protected static string preprocessXsd(XmlDocument xmlSchema)
        {
            // Matches opening xs:element tags whose attribute values are plain identifiers. An
            // element written as name="Item" with another plain attribute matches. Self-closing
            // tags do not.
            var regularExpression = "<xs:element(\\s[A-Za-z]+=\"[A-Za-z0-9_]+\")+>";
            var xmlDocument = new StringBuilder(xmlSchema.OuterXml);

            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(xmlDocument.ToString(), regularExpression);

            ArrayList alElements = new ArrayList();
            Hashtable htTotalDupElements = new Hashtable();
            Hashtable htDupElements = new Hashtable();
            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                string strAux = match.Value.Substring(match.Value.IndexOf("name=\"") + 6);
                string strElementName = strAux.Substring(0, strAux.IndexOf("\""));
                // The first occurrence of a name is recorded as "_1". Later ones increment the
                // counter and are stored as "_2", "_3" and so on.
                if (alElements.Contains(strElementName))
                {
                    if (htTotalDupElements.ContainsKey(strElementName))//in case of there are more than 1 repeated elements
                    {
                        int iNumElem = (int)htTotalDupElements[strElementName];
                        iNumElem++;
                        htTotalDupElements.Remove(strElementName);
                        htTotalDupElements.Add(strElementName, iNumElem);
                        htDupElements.Add(strElementName + "_" + iNumElem, match.Value);
                    }
                }
                else
                {
                    alElements.Add(strElementName);
                    htTotalDupElements.Add(strElementName, 1);
                    htDupElements.Add(strElementName + "_1", match.Value);
                }
            }//end foreach

            //replace duplicated entries
            IDictionaryEnumerator idElements = htTotalDupElements.GetEnumerator();
            while (idElements.MoveNext())
            {
                string strKey = idElements.Key.ToString();
                int iValue = (int)idElements.Value;

                // Names seen more than once are renamed in document order with a "___n" suffix,
                // for example Item___1 and Item___2. vaTaNa later strips this suffix to map
                // columns back to attribute names.
                if (iValue > 1)
                {
                    for (int i = 0; i < iValue; i++)
                    {
                        //we need to include a consecutive number to the duplicated element
                        string strReplace = htDupElements[strKey + "_" + (i + 1)].ToString();
                        int iPos = xmlDocument.ToString().IndexOf(strReplace);
                        string strNewReplace = strReplace.Replace("name=\"" + strKey + "\"", "name=\"" + strKey + "___" + (i + 1) + "\"");
                        xmlDocument.Replace(strReplace, strNewReplace, iPos, strNewReplace.Length);
                    }
                }
            }

            return xmlDocument.ToString();
        }

        #endregion

        #region Protected

        /// <summary>Gets the entity attributes values from a data row.</summary>
        /// <param name="instanceRow">The instance data row.</param>
        /// <returns>DataTable</returns>
        protected virtual DataTableResult GetAttributesValuesFromDataRow(DataRow instanceRow)
        {
            throw new Exception("THIS METHOD SHOULD NOT BE USED");
        }

        /// <summary>
        /// Fills the values from table.
        /// </summary>
        /// <param name="attribValues">The attrib values.</param>
        /// <exception cref="CEntityNotFoundException">Unfound entity exception.</exception>
        protected void FillValuesFromTable(DataTableResult attribValues)
        {
            DataTable dtAttribValues = attribValues.Data;

            // If no data found return
            if (dtAttribValues.Rows.Count == 0)
            {
                // An empty result throws rather than leaving a new-looking instance with no
                // values.
                throw new CEntityNotFoundException(this.Id, SurrogateKeyValue);
            }

            // Assign values
            DataRow drAttribValueRow = dtAttribValues.Rows[0];

            //Final entity identifier
            if (drAttribValueRow.Table.Columns.Contains("finalEnt"))
            {
                m_finalEntityId = UtilCommons.IsNull(drAttribValueRow["finalEnt"])
                    ? 0
                    : Convert.ToInt32(drAttribValueRow["finalEnt"]);
            }

            // Fill system attributes
            this.m_EntitySharedMD.m_systemAttributes.Iter(kvPair =>
            {
                if (drAttribValueRow.Table.Columns.Contains(kvPair.Key))
                    this.m_systemAttributeValues[kvPair.Key] = new SystemAttrib(kvPair.Value, drAttribValueRow[kvPair.Key]);
            });

            //Set entity location by DMSecurity if possible
            if (this.ClosedInstancesTable)
            {
                if (drAttribValueRow.Table.Columns.Contains("PrireNorAppEntityClosed"))
                {
                    // A non-zero PrireNorAppEntityClosed marks the instance closed. Update and
                    // Delete then refuse it.
                    this.m_eEntLocation = (Convert.ToInt32(drAttribValueRow["PrireNorAppEntityClosed"]) == 0) ?
                        EntityLocation.OpenEntity : EntityLocation.ClosedEntity;
                }
                else
                    this.m_eEntLocation = EntityLocation.OpenEntity;
            }
            else
            {
                this.m_eEntLocation = EntityLocation.NormalEntity;
            }

            // Virtualized entities keep the key they were created with, and the row's key column
            // is not read.
            if (!this.IsVirtualized)
            {
                // To all actions but new instance causes unexpected behavior
                AssignSurrogateKeyValue(attribValues);
            }

            AssignAttributeValues(attribValues);

            if (Type == EntityType.Parameter)
            {
                this.m_bDisabled = this.GetDisabledFlag(drAttribValueRow);
            }
            else
            {
                this.m_bDisabled = false;
            }

            if (!String.IsNullOrWhiteSpace(this.SurrogateGuidKey))
            {
                this.m_Guid = this.GetGuid(drAttribValueRow);
            }

            // For stakeholders the associated user and the disabled flag come from the stakeholder
            // manager. A null result leaves no user and an enabled instance.
            if(this.Type == EntityType.StakeHolder) {
                Tuple<int, bool> result = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.GetStakeHolderAssociatedUser(this.Id, this.SurrogateKeyValue);
                this.PreviousAssociatedUser = this.IdAssociatedUser = result?.Item1;
                this.m_bDisabled = result?.Item2 ?? false;
            }


            // The baseline is set last, after all sources of the disabled flag, so a fresh load
            // reports no change.
            m_bOldDisabled = m_bDisabled;
        }

        protected virtual void AssignSurrogateKeyValue(DataTableResult attribValues)
        {
            DataTable dtAttribValues = attribValues.Data;

            DataRow drAttribValueRow = dtAttribValues.Rows[0];

            m_oSurrogateKeyValue = CEMUtil.CheckEntityKeyType(SurrogateKeyType, drAttribValueRow[SurrogateKey], Id);
        }

        protected virtual void AssignAttributeValues(DataTableResult attribValues)
        {
            // Assign Value to
            DataRow drAttribValueRow = attribValues.Data.Rows[0];

            foreach (CAttribute m_oAttrib in this.m_htAttributes.Values)
            {
                try
                {
                    DataColumn dc = attribValues.Data.Columns[m_oAttrib.Source];

                    // Attributes with no column in the result keep their current value.
                    if (dc == null) continue;

                    object value = drAttribValueRow[dc];
                    
                    m_oAttrib.InternalValue = value;
                    m_oAttrib.InternalChanged = false;
                }
                catch (Exception e)
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_RetrieveValue,
                        "Could not assign value to Attribute [" + m_oAttrib.Name + "]", e);
                }
            }
        }

        /// <summary>Used to synchronize instances when needed, it is and override method for replicated entities.</summary>
        protected virtual void SynchronizePrirenorInstance()
        {
        }

        /// <summary>Checks the single-single fact integrity.</summary>
        /// <exception cref="CEntityManagerException">Integrity error.</exception>
        public void CheckSingleSingleFactIntegrity()
        {
            CFact singleFact = null;

            //Search for the single-single fact
            foreach (CFact fact in m_htFacts.Values)
                if (fact.RelationType == FactRelationType.Single_Single)
                {
                    singleFact = fact;
                    break;
                }

            // Check integrity if only a Single-Single fact is found
            if (singleFact != null)
            {
                // The single-single relation uses the right entity's attribute that references
                // this entity. If none exists, it falls back to the surrogate key column name.
                string singleAttName = this.SurrogateKey;

                // Bug fix: Fixing single/single fact condition.
                // Instead of using the right hand entity id, use the processing entity value.
                CEntity rightEntity = CEntityManager.GetEntity(singleFact.IdRightEntity);

                foreach (CAttribute att in rightEntity.Attributes.Values)
                {
                    if (att.IdRelatedEntity == Id)
                    {
                        singleAttName = att.Name;
                        break;
                    }
                }

                CEntity[] arrRes = rightEntity.GetEntityList(singleAttName, m_oSurrogateKeyValue, string.Empty, singleAttName);

                // More than one right-hand row pointing here breaks the one-to-one rule and
                // throws. Zero or one row is accepted.
                if (arrRes.Length != 1 && arrRes.Length != 0)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntity_Integrity, String.Format(CResources.GetResourceString("CEntity_Integrity", "CEntity - Integrity error - multiple related entities found for entity {0} key {1}"), this.Id, this.m_oSurrogateKeyValue));

                //Update the related entity to create the relation
                object oRelatedValue = GetRelatedAttribValue(this.m_htAttributes, rightEntity.Id);
                // If the value is not empty then update the attribute value
                if (!UtilCommons.IsEmpty(oRelatedValue))
                {
                    // Billionfold repeated entities.
                    // Replaces GetEntityInstance by GetEntity (new / catalog purposes)
                    try
                    {
                        CEntity relatedEntity = CEntityManager.GetEntity(rightEntity.Id, oRelatedValue);

                        relatedEntity.Attributes[this.SurrogateKey].Value = this.m_oSurrogateKeyValue;
                        // Avoids updating cache for related entity, if this is a new operation we don't require to rewrite the instance cache
                        if (!relatedEntity.m_bNewEntity)
                            relatedEntity.InternalUpdate(false, /*ckeckIntegrity*/ false);
                    }
                    catch (Exception ex)
                    {
                        // ArgumentNullException: Cannot cast predicate to lambda expression generic concerned.
                        if (ex.InnerException is ArgumentNullException || CSOALogger.getSOALogger().FlagSOA == 1 && ex is NullReferenceException)
                        {
                            return;
                        }
                        else
                        {
                            throw;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Gets the value of the attribute related to the given entity.
        /// </summary>
        /// <param name="attribs">the attributes where located.</param>
        /// <param name="idRightEntity"></param>
        /// <returns>the attribute value or null if not exists.</returns>
        private object GetRelatedAttribValue(CAttributesHashTable attribs, int idRightEntity)
        {
            foreach (CAttribute at in attribs.Values)
            {
                if (at.IdRelatedEntity == idRightEntity)
                {
                    return at.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Initializes the fields.
        /// </summary>
        protected void InitializeFields()
        {
            // The shared closed-instances flag is reset here and set again by GetEntityMetaData.
            m_bDisposed =
              m_bFillSchema =
              m_bAddExplicitSurrogateKey =
              m_bValuesRetrieved =
              m_EntitySharedMD.m_bClosedInstancesTable = false;

            m_bNewEntity = true;
            m_bDisabled = false;


            // Instance general variables
            m_idWorkitem = m_idUser = -1;
            m_htAttributes = new CAttributesHashTable();
            m_htAttributesID = new CAttributesHashTable();
            m_htFacts = new CFactsHashTable();
            m_htFactsID = new CFactsHashTable();
            htAttributesAssociatedUser = new CAttributesHashTable();
            htAttributesAssociatedUserID = new CAttributesHashTable();

            m_oSurrogateKeyValue = null;  //New entilty

            m_bNewClassInstanceCache = false;

            //Default value to entity instance.
            this.m_eVirtualStatus = InstanceVirtualStatus.NotSet;

            // Shared timeouts start at 0 and are replaced by GetEntityMetaData with ticks or -1.
            m_EntitySharedMD.m_lInstanceCacheTimeOut =
                            m_iInstanceCacheTicks =
                            m_EntitySharedMD.m_lGlobalCacheTimeOut = 0;
        }

        /// <summary>Sets the facts parent entity key.</summary>
        protected void SetFactsParentEntityKey()
        {
            //If SurrogateKeyValue in null, get Attributes to get the entity Surrogate Key Value
            if (!m_bNewEntity && UtilCommons.IsNull(this.m_oSurrogateKeyValue))
                this.GetAttributesValues();

            foreach (CFact oFact in m_htFacts.Values)
            {
                // Return if already instantiated (save queries, called by instance retrieving from extensions)
                if (oFact.InternalLeftEntitySurrogateKey != null) return;

                oFact.InternalLeftEntitySurrogateKey = this.m_oSurrogateKeyValue;
                // set itself as parent entity fot the fact
                oFact.InternalLeftEntity = this;
            }
        }

        /// <summary>Finds the parent entity attribute.</summary>
        protected void FindParentEntityAttribute()
        {
            if (IdParentEntity > 0)
                // Search for the attribute in named attributes collection
                foreach (CAttribute oAttrib in Attributes.Values)
                {
                    if (oAttrib.IdRelatedEntity == IdParentEntity)
                    {
                        m_EntitySharedMD.m_idParentEntityAttribute = oAttrib.Id;
                        m_EntitySharedMD.m_sParentEntityAttribute = oAttrib.Name;
                        return;
                    }
                }
        }

        /// <summary>Completes the column list for Parameter and Catalog entities.</summary>
        /// <param name="sbColList">The original colList</param>
        protected StringBuilder CompleteEntityColumnList(StringBuilder sbColList)
        {
            //Add entity columns for Parameter and Catalog entities
            switch (this.Type)
            {
                case EntityType.Parameter:
                    // Parameter entities always add their dsbl column, and both Parameter and
                    // Catalog entities add their GUID column when one is defined.
                    sbColList.AppendFormat(",{0}.{1}", "<BAKeyTable>", this.DisabledColumnName);
                    if (!String.IsNullOrWhiteSpace(this.SurrogateGuidKey)) //Avoid Asistant files
                    {
                        sbColList.AppendFormat(",{0}.{1}", "<BAKeyTable>", this.SurrogateGuidKey);
                    }
                    break;
                case EntityType.System:
                    if (!String.IsNullOrWhiteSpace(this.SurrogateGuidKey)) //Avoid Asistant files
                    {
                        sbColList.AppendFormat(",{0}.{1}", "<BAKeyTable>", this.SurrogateGuidKey);
                    }
                    break;
                case EntityType.Application:
                    break;
                case EntityType.Master:
                    break;
            }

            return sbColList;
        }

        /// <summary>Method used to clone references.</summary>
        /// <param name="oSourceEntity">The o source entity.</param>
        protected void CloneReferences(CEntity oSourceEntity)
        {
            // Cloning attributes
            CAttributesHashTable il_htAttributes = new CAttributesHashTable(m_htAttributes, this, CAttributeHashTableCloneMode.Name);

            CAttributesHashTable il_htAttributesID = new CAttributesHashTable(m_htAttributesID, this, CAttributeHashTableCloneMode.Id);

            int capacity = this.htAttributesAssociatedUser.Count;
            CAttributesHashTable il_htAttrUserAssociateUser = new CAttributesHashTable(capacity);
            CAttributesHashTable il_htAttrUserAssociateUserID = new CAttributesHashTable(capacity);

            // Clone without Reflection
            this.CloneAttrib(this.htAttributesAssociatedUser, ref il_htAttrUserAssociateUser, ref il_htAttrUserAssociateUserID);

            // Cloning facts
            int factCapacity = this.m_htFacts.Count;
            CFactsHashTable il_htFacts = new CFactsHashTable(factCapacity);
            CFactsHashTable il_htFactsID = new CFactsHashTable(factCapacity);

            foreach (CFact oFact in this.m_htFacts.Values)
            {
                object oClonedObject = oFact.Clone();
                il_htFacts.InternalAdd(oFact.Name, oClonedObject);
                il_htFactsID.InternalAdd(oFact.Id, oClonedObject);
            }

            HybridDictionary htNew = null;
            if (this.EntityMetadata != null)
            {
                htNew = new HybridDictionary(this.EntityMetadata.Count);
                foreach (DictionaryEntry de in this.EntityMetadata)
                {
                    htNew.Add(de.Key, de.Value);
                }
            }

            // Clone Composite Key attributes
            if (this.SurrogateKeyType == EntityKeyType.Composite)
            {
                CAttribute[] arrKeyNew = new CAttribute[m_arrKeyAttribs.Length];
                for (int i = 0; i < m_arrKeyAttribs.Length; i++)
                {
                    // Composite key entries are re-pointed at the cloned attributes so the key
                    // array and the attribute table stay in step.
                    arrKeyNew[i] = il_htAttributes[m_arrKeyAttribs[i].Name];
                }

                this.m_arrKeyAttribs = arrKeyNew;
            }

            this.m_htAttributes = il_htAttributes;
            this.m_htAttributesID = il_htAttributesID;
            this.htAttributesAssociatedUser = il_htAttrUserAssociateUser;
            this.htAttributesAssociatedUserID = il_htAttrUserAssociateUserID;
            this.m_htFacts = il_htFacts;
            this.m_htFactsID = il_htFactsID;
            // The metadata copy is assigned to the shared metadata object, so every instance
            // sharing it sees the new dictionary.
            m_EntitySharedMD.m_htEntityMetadata = htNew;
            this.m_oSurrogateKeyValue = oSourceEntity.SurrogateKeyValue;
            this.m_systemAttributeValues = new Dictionary<string, SystemAttrib>();
        }

        /// <summary>Fills the disabled flag.</summary>
        protected void FillDisabledFlag()
        {
            //Set the disabled flag for Parameter and Stakeholder entities
            if (Type == EntityType.Parameter || Type == EntityType.StakeHolder)
            {
                // If the entity is a new one place disabled attribute to false
                // because there is no valid value available
                if (m_bNewEntity)
                    m_bDisabled = false;
                else
                    this.GetAttributesValues();
            }
            else
                m_bDisabled = false;

            m_bOldDisabled = m_bDisabled;
        }

        /// <summary>Fills the parameterized entities GUID.</summary>
        protected void FillGUID()
        {
            // Only a stored Catalog instance keeps its GUID. Every other case resets it to
            // Guid.Empty.
            if (Type == EntityType.System)
            {
                if (m_bNewEntity)
                    m_Guid = new Guid();
            }
            else
                m_Guid = new Guid();
        }

        /// <summary>Loads the has trigger.</summary>
        /// <returns>Has trigger.</returns>
        private bool LoadHasTrigger()
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerService>.Service.ExistEnabledTrigger(GuidEnt);
        }

        /// <summary>Checks the referencing attribute values.</summary>
        /// <exception cref="CEntityManagerException">update is not referenced.</exception>
        protected void CheckReferencingAttributeValues()
        {
            CSOALogger logger1 = CSOALogger.getSOALogger().ErrorLogger;

            foreach (CAttribute attrib in m_htAttributes.Values)
            {
                logger1.setAtribMessages(attrib.Name);
                // Attribute values are converted with ToString without a null check, so a null
                // value would throw here.
                logger1.setAtribMessages(attrib.Value.ToString());

                // Referential Integrity: Only Attributes that reference other entities
                if (attrib.Changed && !UtilCommons.IsNull(attrib.Value) && attrib.IdRelatedEntity > 0)
                {
                    // Check that the referenced instance exist, even virtual, replicated or composite key entities
                    if (!CEntityDA.TestExistsEntityInstance(
                        attrib.RelatedEntity.SurrogateKeyType == EntityKeyType.Composite ? attrib.RelatedEntity.EntityKeySource : attrib.RelatedEntity.Source,
                        attrib.RelatedEntity.SurrogateKey, attrib.Value, attrib.RelatedEntity.Type))
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.CEntity_UpdateNotReferenced,
                            String.Format(CResources.GetResourceString("CEntity_UpdateNotReferenced", "Entity Testing update error"),
                            this.Name, this.m_oSurrogateKeyValue, attrib.Name,
                            attrib.RelatedEntity.Name, attrib.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether the related entity contains any attribute of the given schema nodes.
        /// </summary>
        /// <returns>A Boolean with the result of the action</returns>
        protected bool relatedEntContainsAttrib(CEntity oEnt, EntitiesTree[] childNodes)
        {
            //Make a comparison against the given node list, looking for Attributes
            if (childNodes != null)
            {
                foreach (EntitiesTree node in childNodes)
                {
                    foreach (CAttribute attrib in oEnt.Attributes.Values)
                    {
                        if (node.IsAttrib && (node.IdAttrib == attrib.GuidAttrib))
                        {
                            return true;
                        }
                    }

                    // Recursive attributes search in child nodes
                    if (((ClassTree)node).HasChildNodes)
                    {
                        // The recursive result is not used, so only the first level of nodes
                        // decides the outcome.
                        relatedEntContainsAttrib(oEnt, node.ChildNodes);
                    }
                }
            }

            return false;
        }

        protected bool relatedEntContainsFact(CEntity oEnt, EntitiesTree[] childNodes)
        {
            //Compare node list given to related entity comprised facts, looking for FACTS
            if (childNodes != null)
            {
                foreach (EntitiesTree node in childNodes)
                {
                    foreach (CFact fact in oEnt.Facts.Values)
                    {
                        if (node.IsFact && (node.IdFact == fact.GuidFact))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the default values for attributes on the given collection that weren't supplied by the UI.
        /// </summary>
        protected void SetAttribDefaultValues(CAttributesHashTable attributes)
        {
            foreach (CAttribute attrib in attributes.Values)
            {
                // Only attributes that are still null and were never set by the caller receive the
                // default.
                if (UtilCommons.IsNull(attrib.InternalValue) && !attrib.ValueSet)
                {
                    attrib.InternalValue = attrib.DefaultValue;
                }
            }
        }


        /// <summary>
        /// Clears the changed state from the attribute collection changes.
        /// </summary>
        protected void SetAttribInternalChanged(CAttributesHashTable attributes)
        {
            foreach (CAttribute attrib in attributes.Values)
            {
                attrib.InternalChanged = false;
                // ValueSet is set so that later default filling leaves these values alone.
                attrib.ValueSet = true;
            }
        }

        /// <summary>
        /// Disposes all the attributes on the provided collection
        /// </summary>
        protected void DisposeAttrib(CAttributesHashTable attributes)
        {
            foreach (CAttribute attrib in attributes.Values)
                attrib.Dispose();

            //Clean references to allow GC to do its job
            attributes.Clear();
        }

        protected void CloneAttrib(CAttributesHashTable attributesSource, ref CAttributesHashTable attributesTarget, ref CAttributesHashTable attributesTargetID)
        {
            foreach (CAttribute atributo1 in attributesSource.Values)
            {
                CAttribute atribCopy = (CAttribute)atributo1.Clone();

                //Change the container entity reference
                atribCopy.ContainingEntity = this;

                attributesTarget.InternalAdd(atributo1.Name, atribCopy);
                attributesTargetID.InternalAdd(atributo1.Id, atribCopy);
            }
        }

        #endregion
        #endregion


        internal static void ChangeEncryptedColumnsFromInstances(CEntity oEntity, ref DataTable dtInstances)
        {
            //Return if no attribute was encrypted
            if (!oEntity.IsAnyAttributeEncrypted)
            {
                return;
            }

            if (dtInstances == null || dtInstances.Columns == null)
            {
                return;
            }

            List<EncryptedAttributeInfo> validEncryptedAttributes = new List<EncryptedAttributeInfo>();
            foreach (EncryptedAttributeInfo info in oEntity.EncryptedAttributes)
            {
                if (dtInstances.Columns.Contains(info.Source))
                    validEncryptedAttributes.Add(info);
            }

            //Return if no encrypted attribute was found in the datatable
            if (validEncryptedAttributes.Count == 0)
                return;

            //We change the columns of the datatable
            Dictionary<EncryptedAttributeInfo, string> NewColumns = new Dictionary<EncryptedAttributeInfo, string>();
            foreach (EncryptedAttributeInfo info in validEncryptedAttributes)
            {
                // A decrypted copy is built in a "_tmp" column of the attribute's plain type. The
                // encrypted column is then dropped and the copy takes its name, because DataColumn
                // types cannot change once rows exist.
                string newName = info.Source + "_tmp";
                NewColumns.Add(info, newName);
                dtInstances.Columns.Add(new DataColumn(newName, CEMUtil.getType(info.Type)));
            }

            foreach (DataRow row in dtInstances.Rows)
            {
                foreach (EncryptedAttributeInfo info in validEncryptedAttributes)
                {
                    row[NewColumns[info]] = CryptographyFacade.Instance.DecryptData(info.Type, row[info.Source]);
                }
            }
            foreach (EncryptedAttributeInfo info in validEncryptedAttributes)
            {
                dtInstances.Columns.Remove(info.Source);
                dtInstances.Columns[NewColumns[info]].ColumnName = info.Source;
            }
        }

        internal static void ChangeEncryptedColumnsFromSchemas(CEntity oEntity, ref DataTable dtInstances)
        {
            //Return if no attribute was encrypted
            if (!oEntity.IsAnyAttributeEncrypted)
            {
                return;
            }

            List<EncryptedAttributeInfo> validEncryptedAttributes = new List<EncryptedAttributeInfo>();
            foreach (EncryptedAttributeInfo info in oEntity.EncryptedAttributes)
            {
                if (dtInstances.Columns.Contains(info.Source))
                    validEncryptedAttributes.Add(info);
            }

            //Return if no encrypted attribute was found in the datatable
            if (validEncryptedAttributes.Count == 0)
                return;

            //We change the columns of the datatable
            foreach (EncryptedAttributeInfo info in validEncryptedAttributes)
            {
                // For schemas only the column type changes. The encrypted column is swapped for
                // one of the plain type under the same name.
                dtInstances.Columns.Remove(info.Source);
                dtInstances.Columns.Add(new DataColumn(info.Source, CEMUtil.getType(info.Type)));
            }
        }

        #region Implementation of IMetadataEntity

        BusinessKeyMetadata IMetadataEntity.BusinessKeyMetadata
        { 
            get { return this.BusinessKeyMetadata; }
        }

        /// <summary>Gets the key attributes.</summary>
        /// <value>The key attributes.</value>
        IMetadataAttribute[] IMetadataEntity.KeyAttributesMetadata
        {
            get
            {
                return this.m_arrKeyAttribs.Cast<IMetadataAttribute>().ToArray();
            }
        }

        string IMetadataEntity.UnquoteDBNameOnExternalSource(string externalSource)
        {
            return UnquoteDBNameOnExternalSource(externalSource);
        }

        IExternalSourceProperties IMetadataEntity.ExternalSourceProperties
        {
            get { return this.ExternalSourceProperties; }
        }

        int IMetadataEntity.Extend
        {
            get { return this.Extend; }
        }
        #endregion

        #region Extra class

        protected internal class DataTableResult : IDisposable
        {
            public DataTable Data;
            public bool IsLocal;
            private bool _disposed;

            #region Implementation of IDisposable

            public void Dispose()
            {
                // Dispose is idempotent. The table is released once and the reference cleared.
                if (!_disposed)
                {
                    if (Data != null)
                        Data.Dispose();

                    Data = null;
                    _disposed = true;
                }
            }

            #endregion
        }
        #endregion
    }
}
