using System.ComponentModel.DataAnnotations;

namespace PrireNor.EntityManager
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.ComponentModel;
    using System.Collections.Specialized; // HybridDictionary
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;


    using Prirenor.UtilCommon; // For CResources
    using Prirenor.DA; // For CDAUtil
    using Prirenor.DA.Defs; // For Data types
    using Prirenor.DA.Exceptions;
	using Prirenor.Metadata;
	using Prirenor.Metadata.Adapter.Migrator.Entities.Relational;
	using Prirenor.Metadata.Adapter.Migrator;
	using Prirenor.Metadata.Adapter.Migrator.Entities;

	using Prirenor.BusinessEntities.Entities;
	using Prirenor.DataServices;


	using PrireNor.Defs;
    using PrireNor.Commons;
    using PrireNor.EntityManager.ClassGenerator;                

	using Cache;


    using MD;
    using PrireNor.Defs.EntityManager.MD;
    using MD.Migrator;
    using PrireNor.EntityManager.DA;
    using PrireNor.EntityManager.EntityFacade;
    using Prirenor.Interfaces.Entities;
    using Prirenor.Interfaces.MetadataManager;




    /// <summary>
    /// Summary description for CEntity.
    /// </summary>
    public sealed class CEntityMD : IMetadataEntity, IDisposable
    {
        /// <summary>
        /// Entity's Id
        /// </summary>
        internal int m_idEntity = 0;

        /// <summary>
        /// Entity's name
        /// </summary>
        internal string m_sName = "";

        /// <summary>
        /// Entity's display name
        /// </summary>
        internal string m_sDisplayName = "";

        /// <summary>
        /// Entity's description
        /// </summary>
        protected string m_sDescription = "";

        /// <summary>
        /// Type of the entity
        /// </summary>
        internal Prirenor.Interfaces.Entities.EntityType m_eType = Prirenor.Interfaces.Entities.EntityType.Master;

        /// <summary>
        /// Entity's data source
        /// </summary>
        internal string m_sSource = "";

        /// <summary>
        /// Entity's data source type
        /// </summary>
        internal EntitySourceType m_eSourceType;

        /// <summary>
        /// Surrogate key guid source, can be a table, stored procedure or view.
        /// </summary>
        internal string m_sSurrogateGuidKey;

        /// <summary>
        /// Surrogate key source, can be a table, stored procedure or view.
        /// </summary>
        internal string m_sSurrogateKey = "";

        /// <summary>
        /// The surrogate key type
        /// </summary>
        EntityKeyType m_eKeyType = EntityKeyType.Composite;

        /// <summary>
        /// The real surrogate key type
        /// </summary>
        EDataType m_eKeyTypeReal = EDataType.NVarChar;

        /// <summary>
        /// Parent entity id
        /// </summary>
        int m_idParentEntity = -1;

        /// <summary>
        /// Parent entity
        /// </summary>
        CEntityMD m_oParentEntity = null;

        /// <summary>
        /// Name of attribute that relates this entity with its parent entity
        /// </summary>
        string m_sParentEntityAttribute;

        /// <summary>
        /// Id of attribute that relates this entity with its parent entity
        /// </summary>
        int m_idParentEntityAttribute = 0;

        /// <summary>
        /// Display Attribute
        /// </summary>
        string m_sDisplayAttrib;

        /// <summary>
        /// Entity is administrable
        /// </summary>
        protected bool m_bAdministrable = false;

        /// <summary>
        /// Entity is logged
        /// </summary>
        protected bool m_bLogged = false;

        /// <summary>
        /// Entity content type
        /// </summary>
        protected EntityContentType m_eContentType;

        /// <summary>
        /// If our instances are in closed items tables
        /// </summary>
        bool m_bClosedInstancesTable = false;

        /// <summary>
        /// Source System for replication purposes
        /// </summary>
        Guid _guidSourceSystem = System.Guid.Empty;

        /// <summary>
        /// Provider Instance used when the entity data source is external
        /// </summary>
        protected string m_sProviderName = "";

        /// <summary>
        /// Assembly provider name
        /// </summary>
        string m_sAssemblyProviderName;

        /// <summary>
        /// Assembly class name
        /// </summary>
        string m_sClassProviderName;

        /// <summary>
        /// Entity Replicated Flag
        /// </summary>
        internal string m_sEntityKeySource = null;

        /// <summary>
        /// If this entity will be replicated
        /// </summary>
        bool m_entReplicated = false;

        /// <summary>
        /// Provider Instance used when the entity data source is external
        /// </summary>
        HybridDictionary m_htProviderMetadata;

        /// <summary>
        /// Class name used when the data source is external
        /// </summary>
        string m_sEntityClassName;

        /// <summary>
        /// Class name used when the data source is external
        /// </summary>
        string m_sEntityFullClassName;

        /// <summary>
        /// Assembly used when the data source is external
        /// </summary>
        string m_sEntityAssemblyName;

        /// <summary>
        /// Entity instance cache time out
        /// </summary>
        int m_iInstanceCacheTimeOut;

        /// <summary>
        /// Entity global cache timeout
        /// </summary>
        protected int m_iGlobalCacheTimeOut;

        /// <summary>
        /// External property source, this stores the encoded XML that will be used
        /// to refresh dynamically the external system.
        /// </summary>
        protected string m_sExternalSource;

        // 'Entity's metadata definition
        // --------
        // In XML string format, the entity’s metadata may be defined from the "manager" using
        // Dictionaries, or just in the backup file created by the Catalog Backup utility for
        // backup purposes. Initially this item can exist without metadata content.
        HybridDictionary m_htEntityMetadata = null;       //Metadata definition

        // Main key for access to the created entity's forms
        Guid m_idDisplayForm = System.Guid.Empty;

        // Main key for access the created entity's forms
        Guid m_idEditForm = System.Guid.Empty;

        // Main key for create the created entity's forms
        Guid m_idAddForm = System.Guid.Empty;

        // Allows you to physically delete items in our Data Entity, in the production environment.
        bool m_bAllowDelete = false;

        /// <summary>
        /// Forms Version "Major.Minor"
        /// Major // of Update = value div 65536
        /// Minor // of Update = value mod 65536
        /// </summary>
        int m_formsVersion;

        /// <summary>
        /// extend
        /// </summary>
        private int m_extend;

        /// <summary>
        /// extend entity
        /// </summary>
        private CEntityMD _extendEntity;

        private bool _isProcessEntity;

        [StringLength(1500)]
        public string PkName { get; set; }

        /// <summary>
        /// Gets or sets the dpl ent.
        /// </summary>
        /// <value>The dpl ent.</value>
        public short DplyEnt { get; set; }



        #region Hashtables

        /// <summary>
        /// Hashtable for attributes
        /// </summary>
        internal CAttributesMDHashTable m_htAttributes;

        /// <summary>
        /// Hashtable for attributes (with id as key)
        /// </summary>
        internal CAttributesMDHashTable m_htAttributesID;

        internal CAttributesMDHashTable htAttributesAssociatedUser;
        internal CAttributesMDHashTable htAttributesAssociatedUserID;

        /// <summary>
        /// Hashtable for facts
        /// </summary>
        internal CFactsMDHashTable m_htFacts;

        /// <summary>
        /// Hashtable for facts (with id as key)
        /// </summary>
        internal CFactsMDHashTable m_htFactsID;

        #endregion


        /// <summary>
        /// If this entity has a surrogate key, an array of attributes is the key
        /// </summary>
        private CAttributeMD[] m_arrKeyAttribs = null;

        /// <summary>
        /// If this entity has a surrogate key, these attributes are considered unique
        /// </summary>
        CAttributeMD[] m_arrBizKeyAttribs = null;

        /// <summary>
        /// If any metadata has been changed
        /// </summary>
        private bool m_bChanged = false;

        /// <summary>
        /// If this entity has been deleted
        /// </summary>
        private bool m_bDeleted = false;

        /// <summary>
        /// If this instance has been disposed
        /// </summary>
        private bool m_bDisposed = false;

        /// <summary>
        /// If this instance is new
        /// </summary>
        private bool m_bIsNew = false;

        /// <summary>
        /// Old version of data source
        /// </summary>
        private string m_sOldSrc;

        /// <summary>
        /// Old version of data source type
        /// </summary>
        private EntitySourceType m_eOldSourceType;

        /// <summary>
        /// Old version of entity type
        /// </summary>
        private Prirenor.Interfaces.Entities.EntityType m_eOldType;

        /// <summary>
        /// Old entity key source
        /// </summary>
        private string m_sOldEntityKeySource = null;

        /// <summary>
        /// Old version of surrogate key source
        /// </summary>
        string m_sOldSurrogateKey;

        /// <summary>
        /// Old version of surrogate guid key source
        /// </summary>
        string m_sOldSurrogateGuidKey;

        /// <summary>
        /// Old version of the salve key attributes
        /// </summary>
        private CAttributeMD _wfUserAttributeForStakeholder;

        /// <summary>
        /// Previous key attributes
        /// </summary>
        private CAttributeMD[] m_arrOldKeyAttribs = null;

        /// <summary>
        /// Previous Business Key attributes
        /// </summary>
        CAttributeMD[] m_arrOldBizKeyAttribs = null;

        /// <summary>
        /// Older version of extraMetadata string
        /// </summary>
        private string m_sOldEntityMetadata = "";

        /// <summary>
        /// Older version of provider extraMetadata string
        /// </summary>
        private string m_sOldProviderMetadata = "";

        /// <summary>
        /// Attribute data access object
        /// </summary>
        private CAttributeDA m_oAttributeDA;

        /// <summary>
        /// Facts data access object
        /// </summary>
        private CFactDA m_oFactDA;

        /// <summary>
        /// If the attributes metadata has been loaded
        /// </summary>
        bool m_bAttributesLoaded;

        /// <summary>
        /// If the facts metadata has been loaded
        /// </summary>
        bool m_bFactsLoaded;

        /// <summary>
        /// Entity old name
        /// </summary>
        private string m_sOldName;

        /// <summary>
        /// Assembly process
        /// </summary>
        private Guid _guidAssembly;

        /// <summary>
        /// Assembly Class Guid
        /// </summary>
        private Guid _GuidAssemblyClass;

        /// <summary>
        /// Provider guid
        /// </summary>
        private Guid _GuidProvider;

        /// <summary>
        /// Guid replication
        /// </summary>
        private Guid _guidReplication;

        /// <summary>
        /// Entity guid
        /// </summary>
        private string _guid;


        /// <summary>
        /// Default CEntityMD constructor
        /// </summary>
        internal CEntityMD()
        {

            InitializeFields();

            m_bIsNew = true;
        }

        /// <summary>
        /// CEntityMD parameterized constructor. Loads entity metadata from the DB.
        /// </summary>
        /// <param name="sEntName">Entity' name</param>
        /// <param name="iEntId">Entity's unique id</param>
        internal CEntityMD(string sEntName, int idEntity)
        {
            // Initialize fields values
            InitializeFields();

            if (idEntity > 0)
                m_idEntity = idEntity;
            else if (sEntName.Length > 0)
                m_idEntity = CEntityDA.GetEntityIdByName(sEntName);
            else
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_NoIdName,
					                  CResources.GetResourceString("CEntityMD_NoIdName", "CEntityMD - Neither entity id or name were specified."));

            GetEntityMetaData(); // Load properties from database
        }

        /// <summary>
        /// CEntityMD overloaded constructor. Load entity from the DB given rowx information
        /// </summary>
        /// <param name="idEntity"></param>unique id
        /// <param name="idEntity"></param>
        internal CEntityMD(Guid idEntity)
        {
            // Initialize fields values
            InitializeFields();

            m_idEntity = CEntityDA.GetEntityIdByGuid(idEntity);

            GetEntityMetaData(); // Load properties from database
        }

        /// <summary>
        /// Releases the facts and attributes held by this entity
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                foreach (CFactMD oFact in this.m_htFacts.Values)
                    oFact.Dispose();
                this.m_htFacts.Clear();
                this.m_htFactsID.Clear();

                this.DisposeAttrib(this.m_htAttributes);
                this.DisposeAttrib(this.m_htAttributesID);

                this.DisposeAttrib(this.htAttributesAssociatedUser);
                this.DisposeAttrib(this.htAttributesAssociatedUserID);

                m_bDisposed = true;
            }
        }

        /// <summary>
        /// GUID for extend Entities
        /// </summary>
        public Guid GuidAssembly
        {
            get { return _guidAssembly; }
            set
            {
                _guidAssembly = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Guid Assembly Class
        /// </summary>
        public Guid GuidAssemblyClass
        {
            get { return _GuidAssemblyClass; }
            set
            {
                _GuidAssemblyClass = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Guid provider
        /// </summary>
        public Guid GuidProvider
        {
            get { return _GuidProvider; }
            set
            {
                _GuidProvider = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// GUID for extend Entities
        /// </summary>
        public Guid GuidSrcReplication
        {
            get { return _guidReplication; }
            set
            {
                _guidReplication = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Entity unique ID field, only setting allowed. 
        /// </summary>
        internal int InternalId
        {
            set { m_idEntity = value; }
        }

        /// <summary>
        /// Entity's id
        /// </summary>
        public int Id
        {
            get { return (m_idEntity); }
        }

        /// <summary>
        /// Entity's name
        /// </summary>
        [StringLength(500)]
        public string Name
        {
            get { return (m_sName); }
            set
            {
                if (m_bIsNew) m_sOldName = value;
                m_sName = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Entity's display name
        /// </summary>
        [StringLength(500)]
        public string DisplayName
        {
            get { return (m_sDisplayName); }
            set
            {
                m_sDisplayName = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Entity's description
        /// </summary>
        [StringLength(500)]
        public string Description
        {
            get { return (m_sDescription); }
            set
            {
                m_sDescription = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Entity's value
        /// </summary>
        public Prirenor.Interfaces.Entities.EntityType Type
        {
            get { return (m_eType); }
            set
            {
                if (m_bIsNew) m_eOldType = value;
                Prirenor.Interfaces.Entities.EntityType eOldType = m_eType;
                m_eType = value;
                m_bChanged = true;
                if (m_bAdministrable && m_eType != Prirenor.Interfaces.Entities.EntityType.Parameter)
                    m_bAdministrable = false;
                else if (eOldType == Prirenor.Interfaces.Entities.EntityType.Master && m_eType == Prirenor.Interfaces.Entities.EntityType.Parameter && !m_bAdministrable)
                    m_bAdministrable = true;

                if (m_eType == Prirenor.Interfaces.Entities.EntityType.Master && m_eContentType != EntityContentType.Data)
                    m_eContentType = EntityContentType.Data;
            }
        }

        /// <summary>
        /// Entity's source
        /// </summary>
        [StringLength(1000)]
        public string Source
        {
            get { return (m_sSource); }
            set
            {
                if (m_bIsNew) m_sOldSrc = value;
                m_sSource = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Entity's data source type
        /// </summary>
        public EntitySourceType SourceType
        {
            get { return (m_eSourceType); }

            set
            {
                if (m_bIsNew) m_eOldSourceType = value;
                m_eSourceType = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Surrogate key source
        /// </summary>
        [StringLength(1000)]
        public string SurrogateKey
        {
            get { return (m_sSurrogateKey); }
            set
            {
                if (m_bIsNew) m_sOldSurrogateKey = value;
                m_sSurrogateKey = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Surrogate guid key source
        /// </summary>
        [StringLength(1000)]
        public string SurrogateGuidKey
        {
            get { return (m_sSurrogateGuidKey); }
            set
            {
                if (m_bIsNew) m_sOldSurrogateGuidKey = value;
                m_sSurrogateGuidKey = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Surrogate key type
        /// </summary>
        public EntityKeyType SurrogateKeyType
        {
            get { return (m_eKeyType); }

            set
            {
                if (m_bIsNew) m_eKeyType = value;
            }
        }

        /// <summary>
        /// Surrogate key type
        /// </summary>
        public EDataType SurrogateKeyTypeReal
        {
            get
            {
                if (!m_bAttributesLoaded)
                    GetAttributesMetaData();

                return (m_eKeyTypeReal);
            }

            set
            {
                if (m_bIsNew) m_eKeyTypeReal = value;
            }
        }

        /// <summary>
        /// Surrogate key type
        /// </summary>
        internal EntityKeyType InternalSurrogateKeyType
        {
            set { m_eKeyType = value; }
        }

        /// <summary>
        /// Surrogate key data type
        /// </summary>
        public EDataType SurrogateKeyDataType
        {
            get
            {
                if (m_eKeyType != EntityKeyType.Composite)
                    return EDataType.Int;
                else
                    return EDataType.NVarChar;
            }
        }

        /// <summary>
        /// Internal set for changed flag
        /// </summary>
        internal bool InternalChanged
        {
            set
            {
                m_bChanged = value;
                m_bIsNew = false;
            }
        }

        /// <summary>
        /// Parent Entity's Id
        /// </summary>
        public int IdParentEntity
        {
            get { return (m_idParentEntity); }

            set
            {
                if (value > 0 || value == -1)
                    m_idParentEntity = value;

                m_bChanged = true;
            }
        }

        /// <summary>
        /// Attribute of this entity that relates it with its parent
        /// </summary>
        [StringLength(500)]
        public string ParentEntityAttribute
        {
            get
            {
                if (m_sParentEntityAttribute == null)
                    FindParentEntityAttribute();

                return (m_sParentEntityAttribute);
            }
        }

        /// <summary>
        /// Id of attribute of this entity that relates it with its parent
        /// </summary>
        public int ParentEntityAttributeId
        {
            get
            {
                if (m_idParentEntityAttribute == 0)
                    FindParentEntityAttribute();

                return (m_idParentEntityAttribute);
            }
        }

        /// <summary>
        /// Parent entity object
        /// </summary>
        public CEntityMD ParentEntity
        {
            get
            {
                if (m_idParentEntity > 0)
                {
                    m_oParentEntity = new CEntityMD("", m_idParentEntity);
                    return (m_oParentEntity);
                }
                else
                    return (null);
            }
        }

        /// <summary>
        /// Next value for surrogate key attribute
        /// </summary>
        public long NextSurrogateKeyValue
        {
            get
            {
                switch (m_eKeyType)
                {
                    case EntityKeyType.SurrogateKey:
                        {
                            return (CEntityDA.GetNextKeyValue(m_sSource, m_sSurrogateKey));
                        }

                    case EntityKeyType.SurrogateKeyInCompositeKeyTable:
                        {
                            return (CEntityDA.GetNextKeyValue(m_sEntityKeySource, m_sSurrogateKey));
                        }

                    default:
                        {
                            return (-1); //error, doesn't have surrogate key!!
                        }
                }
            }
        }

        /// <summary>
        /// Entity Instance Display Attribute
        /// </summary>
        [StringLength(500)]
        public string DisplayAttrib
        {
            get { return (m_sDisplayAttrib); }
            set
            {
                m_sDisplayAttrib = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Entity guid
        /// </summary>
        [StringLength(500)]
        public string Guid
        {
            get { return (_guid); }
            set
            {
                _guid = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        ///  If this entity is administrable
        /// </summary>
        public bool Administrable
        {
            get { return (m_bAdministrable); }
            set
            {
                if (value && m_eType != Prirenor.Interfaces.Entities.EntityType.Parameter)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_Administrable,
						                  CResources.GetResourceString("CEntityMD_Administrable", "Only parameter Entities may be administrable."));
                else
                {
                    m_bAdministrable = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// If this entity is logged
        /// </summary>
        public bool Logged
        {
            get { return (m_bLogged); }
            set
            {
                m_bLogged = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Entity's content type
        /// </summary>
        public EntityContentType ContentType
        {
            get { return (m_eContentType); }
            set
            {
                if (m_eType == Prirenor.Interfaces.Entities.EntityType.Master && m_eContentType != EntityContentType.Data && value != EntityContentType.Data)
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_MasterContentType,
					                  CResources.GetResourceString("CEntityMD_MasterContentType", "CEntityMD - Master Entities must have content type Data."));
                }
                else 
                {
                    m_eContentType = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Returns the Metadata Hashtable
        /// </summary>
        public HybridDictionary EntityMetadata
        {
            get
            {
                if (m_htEntityMetadata == null)
                    m_htEntityMetadata = new HybridDictionary();

                m_bChanged = true;
                return (m_htEntityMetadata);
            }
        }

        /// <summary>
        /// Returns the Provider Metadata Hashtable
        /// </summary>
        public HybridDictionary ProviderMetadata
        {
            get
            {
                if (m_htProviderMetadata == null)
                    m_htProviderMetadata = new HybridDictionary();

                m_bChanged = true;
                return (m_htProviderMetadata);
            }
        }

        /// <summary>
        /// Source System for Replication Purposes
        /// </summary>
        public Guid GuidSourceSystem
        {
            get { return _guidSourceSystem; }
            set
            {
                _guidSourceSystem = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// The optional Provider name used when the data source is external 
        /// </summary>
        [StringLength(2500)]              
        public string ProviderName
        {
            get { return (m_sProviderName); }

            set
            {
                m_sProviderName = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Entity key source
        /// </summary>
        [StringLength(2500)]
        public string EntityKeySource
        {
            get { return (m_sEntityKeySource); }
            set
            {
                m_sEntityKeySource = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Filter definition for the external query
        /// </summary>
        [StringLength(2500)]
        public string ExternalSourceFilter
        {
            get { return HttpUtility.UrlDecode(this.GetExternalSourceFilterEncoded()); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    EntityMetadata.Remove(ExternalSourceFilterKey);
                else                    
                    EntityMetadata[ExternalSourceFilterKey] = HttpUtility.UrlEncode(value.ToString());

                m_bChanged = true;
            }
        }

        private const string ExternalSourceFilterKey = "ExternalSourceFilter";

        public string GetExternalSourceFilterEncoded()
        {
            var value = string.Empty;

            if (m_htEntityMetadata != null && EntityMetadata.Contains(ExternalSourceFilterKey))
            {
                var c = EntityMetadata[ExternalSourceFilterKey];
                if (c != null)
                {
                    value = c.ToString();
                }
            }
            return value;
        }

        /// <summary>
        /// Business key mapping information. This property should be null for master entities,
        /// and must have value for entities with virtual entity keys.
        /// </summary>
        private const string BusinessKeyMappingKey = "BusinessKeyMapping";

        internal BusinessKeyMapping BusinessKeyMapping
        {
            get
            {
                if (m_htEntityMetadata != null)
                {
                    if (EntityMetadata.Contains(BusinessKeyMappingKey))
                    {
                        var value = EntityMetadata[BusinessKeyMappingKey];
                        var serializedValue = value == null ? string.Empty : HttpUtility.UrlDecode(value.ToString());
                        return BusinessKeyMapping.Deserialize(serializedValue);
                    }
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    EntityMetadata.Remove(BusinessKeyMappingKey);
                }
                else
                {
                    EntityMetadata[BusinessKeyMappingKey] = HttpUtility.UrlEncode(value.Serialize());
                }

                m_bChanged = true;
            }
        }

        /// <summary>
        /// If this entity is replicated
        /// </summary>
        public Boolean EntReplicated
        {
            get { return m_entReplicated; }
            set
            {
                m_entReplicated = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Instance Cache Time Out
        /// </summary>
        public int InstanceCacheTimeOut
        {
            get { return m_iInstanceCacheTimeOut; }
            set
            {
                m_iInstanceCacheTimeOut = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Global cache timeout
        /// </summary>
        public int GlobalCacheTimeOut
        {
            get { return m_iGlobalCacheTimeOut; }
            set
            {
                m_iGlobalCacheTimeOut = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// External property source, this stores the encoded XML that will be used
        /// to refresh dynamically the external system.
        /// </summary>
        [StringLength(500)]
        public string ExternalSource
        {
            get { return m_sExternalSource; }
            set
            {
                m_sExternalSource = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Display form guid
        /// </summary>
        public Guid IdDisplayForm
        {
            get { return m_idDisplayForm; }
            set
            {
                m_idDisplayForm = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Edit form guid
        /// </summary>
        public Guid IdEditForm
        {
            get { return m_idEditForm; }
            set
            {
                m_idEditForm = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Add form guid
        /// </summary>
        public Guid IdAddForm
        {
            get { return m_idAddForm;}
            set
            {
                m_idAddForm = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Allow delete flag
        /// </summary>
        public bool AllowDelete
        {
            get { return m_bAllowDelete; }
            set
            {
                m_bAllowDelete = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// If there were any changes since last update was performed
        /// </summary>
        public bool Changed
        {
            get { return (m_bChanged); }
        }

        /// <summary>
        /// Number of instances
        /// </summary>
        public int InstanceCount
        {
            get
            {
                return (CEntityDA.GetEntityInstancesCount(m_eKeyType == EntityKeyType.SurrogateKeyInCompositeKeyTable ? m_sEntityKeySource : m_sSource, m_sSurrogateKey));
            }
        }

        /// <summary>
        /// Returns true if this instance is new
        /// </summary>
        public bool IsNew
        {
            get { return m_bIsNew; }
        }

        /// <summary>
        /// Return the source using quotes
        /// </summary>
        [StringLength(2500)]
        public string QuotedSource
        {
            get
            {
                return CDAUtil.DefaultDP.GetQuotedName(m_sSource);
            }
        }

        /// <summary>
        /// Return the disabled field column name if needed
        /// </summary>
        [StringLength(500)]
        public string DisabledColumnName
        {
            get
            {
                if (this.Type == Prirenor.Interfaces.Entities.EntityType.Parameter)
                    return "dsbl" + this.Source;
                else
                    return null;
            }
        }

        /// <summary>
        /// Form version
        /// </summary>
        public int FormsVersion
        {
            get { return m_formsVersion; }
            set { m_formsVersion = value; }
        }

        /// <summary>
        /// Close extend form
        /// </summary>
        public int Extend
        {
            get { return m_extend; }
            set
            {
                m_extend = value;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Indicator about its suitability for a workflow entity
        /// </summary>
        public bool IsProcessEntity
        {
            get { return _isProcessEntity; }
            set { _isProcessEntity = value; }
        }

        /// <summary>
        /// Internal entity source for storage
        /// </summary>
        public CEntityMD ExtendedEntity
        {
            get
            {
                if (m_extend > 0)
                {
                    _extendEntity = new CEntityMD("", m_extend);
                    return (_extendEntity);
                }

                return (null);
            }
        }

        /// <summary>
        /// Disable deploy in Integra Tables
        /// </summary>
        public Boolean ForceDeployOnParent { get; set; }


        #region Hash table's access

        /// <summary>
        /// Sets or gets attributes collection
        /// </summary>
        public CAttributesMDHashTable Attributes
        {
            get
            {
                if (!m_bAttributesLoaded)
                    GetAttributesMetaData();

                return (m_htAttributes);
            }
        }

        /// <summary>
        /// Sets or gets attributes collection 
        /// </summary>
        public CAttributesMDHashTable AttributesID
        {
            get
            {
                if (!m_bAttributesLoaded)
                    GetAttributesMetaData();

                return (m_htAttributesID);
            }
        }

        /// <summary>
        /// Sets or gets attributes collection
        /// </summary>
        public CAttributesMDHashTable AttributesAssociatedUser
        {
            get
            {
                if (!m_bAttributesLoaded)
                    GetAttributesMetaData();

                return (htAttributesAssociatedUser);
            }
        }

        /// <summary>
        /// Sets or gets attributes collection 
        /// </summary>
        public CAttributesMDHashTable AttributesAssociatedUserID
        {
            get
            {
                if (!m_bAttributesLoaded)
                    GetAttributesMetaData();

                return (htAttributesAssociatedUserID);
            }
        }

        /// <summary>
        /// Gets facts collection
        /// </summary>
        public CFactsMDHashTable Facts
        {
            get
            {
                if (!m_bFactsLoaded)
                    GetFactsMetadata();

                return (m_htFacts);
            }
        }

        /// <summary>
        /// Gets facts collection
        /// </summary>
        public CFactsMDHashTable FactsID
        {
            get
            {
                if (!m_bFactsLoaded)
                    GetFactsMetadata();

                return (m_htFactsID);
            }
        }
        /// <summary>Gets the facts keyed by their guid</summary>
        public Dictionary<Guid?, CFactMD> FactsGUID => this.Facts.Values.Cast<CFactMD>().GroupBy(f => (Guid?)f.GuidFact).ToDictionary(g => g.Key, g => g.First());
        /// <summary>Gets the attributes keyed by their guid</summary>
        public Dictionary<Guid?, CAttributeMD> AttributesGUID => this.Attributes.Values.Cast<CAttributeMD>().GroupBy(a => (Guid?)a.GuidAttrib).ToDictionary(g => g.Key, g => g.First());

        #endregion

        /// <summary>
        /// Surrogate and composite key attribute ids
        /// Gets or sets the key attributes
        /// </summary>
        public CAttributeMD[] KeyAttributes
        {
            get
            {
                if (Attributes.Count > 0 && m_arrBizKeyAttribs.Length == 0)
                    GetBusinessKeyMetaData();

                return (m_arrKeyAttribs);
            }

            set
            {
                m_bChanged = true;
                if (value != null)
                    m_arrKeyAttribs = value;
                else
                    m_arrKeyAttribs = new CAttributeMD[0];
            }
        }

        /// <summary>
        /// Surrogate and composite key attribute ids
        /// Gets or sets the Business Keys
        /// </summary>
        public CAttributeMD[] BizKeyAttributes
        {
            get
            {
                if (Attributes.Count > 0 && m_arrBizKeyAttribs.Length == 0)
                    GetBusinessKeyMetaData();

                return (m_arrBizKeyAttribs);
            }

            set
            {
                m_bChanged = true;
				m_arrBizKeyAttribs = value ?? new CAttributeMD[0];
            }
        }

        /// <summary>
        /// Complete Entity Table
        /// </summary>
        public DataTable EntityTable
        {
            get
            {
                return CEntityDA.GetEntityMetaData(m_idEntity, (Util.PrirenorInfoUtil.GetDataBaseBuild() > 38));
            }
        }

        /// <summary>
        /// Check if the facts for this entity are loaded
        /// </summary>
        /// <returns></returns>
        public bool AreFactsLoaded()
        {
            return m_bFactsLoaded;
        }

        /// <summary>
        /// Set old source
        /// </summary>
        /// <param name="oldSource"></param>
        internal void SetOldSource(string oldSource)
        {
            this.m_sOldSrc = oldSource;
        }

        /// <summary>
        /// Set old name
        /// </summary>
        /// <param name="oldSource"></param>
        public void SetOldName(string oldName)
        {
            this.m_sOldName = oldName;
        }

        /// <summary>
        /// Return true if the metadata has been changed
        /// </summary>
        /// <returns></returns>
        public bool IsChanged()
        {
            return this.m_bChanged;
        }

        /// <summary>
        /// Attribute data access object
        /// </summary>
        /// <returns></returns>
        public CAttributeDA GetAttributeDA()
        {
            return this.m_oAttributeDA;
        }

        /// <summary>
        /// Facts data acces object
        /// </summary>
        /// <returns></returns>
        public CFactDA GetFactDA()
        {
            return this.m_oFactDA;
        }

        /// <summary>
        /// Return true if the attributes metadata has been loaded
        /// </summary>
        /// <returns></returns>
        public bool IsAttributesLoaded()
        {
            return this.m_bAttributesLoaded;
        }

        /// <summary>
        /// Crates a new attribute given its name, data type and source; no max length has been specified,
        /// so attribute will get the datatype default max length (if it exists)
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="sSource">Attribute's source</param>
        /// <returns>The created attribute metadata object</returns>		
        public CAttributeMD AddAttribute(string sName, string sDisplayName, EDataType eType, string sSource)
        {

            // It can't have a max length if the type doesn't admit it!			
            if (CDAUtil.TypeHasLength(eType))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_TypeLength,
                                                  CResources.GetResourceString("CEntityMD_TypeLength", "CEntityMD - Type specified must have length."));

            return InternalAddAttribute(sName, sDisplayName, "", "", Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(eType), 0, sSource, -1, -1, null, "");
        }

        /// <summary>
        /// Crates a new attribute given its name, data type, maximum length and source
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>
		/// <param name="idEntRelated">new constructor with id Entity rearleted</param>  
        /// <returns>The created attribute metadata object</returns>		
        public CAttributeMD AddAttribute(string sName, string sDisplayName, EDataType eType, int iMaxLength, string sSource, int idEntRelated)
        {
            return InternalAddAttribute(sName, sDisplayName, "", "", Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(eType), iMaxLength, sSource, idEntRelated, -1, null, "");
        }

        /// <summary>
        /// Crates a new attribute given its name, data type, maximum length and source
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>
        /// <returns>The created attribute metadata object</returns>		
        public CAttributeMD AddAttribute(string sName, string sDisplayName, EDataType eType, int iMaxLength, string sSource)
        {
            return InternalAddAttribute(sName, sDisplayName, "", "", Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(eType), iMaxLength, sSource, -1, -1, null, "");
        }

        /// <summary>
        /// Crates a new attribute given its name, data type, maximum length and source
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="sDescrition">Attribute's description</param>
        /// <param name="sDescrition">Attribute's help text</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>
        /// <returns>The created attribute metadata object</returns>		
        public CAttributeMD AddAttribute(string sName, string sDisplayName, string sDescription, string sHelpText, EDataType eType, int iMaxLength, string sSource)
        {
            return InternalAddAttribute(sName, sDisplayName, sDescription, sHelpText, Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(eType), iMaxLength, sSource, -1, -1, null, "");
        }

        /// <summary>
        /// Crates a new attribute given its name, data type, maximum length and source
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="sDescrition">Attribute's description</param>
        /// <param name="sDescrition">Attribute's help text</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>
        /// <param name="iDisplayOrder">Attribute's display order</param>
        /// <returns>The created attribute metadata object</returns>		
        public CAttributeMD AddAttribute(string sName, string sDisplayName, string sDescription, string sHelpText, EDataType eType, int iMaxLength, string sSource, int iDisplayOrder)
        {
            return InternalAddAttribute(sName, sDisplayName, sDescription, sHelpText, Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(eType), iMaxLength, sSource, -1, iDisplayOrder, null, "");
        }


        /// <summary>
        /// Crates a new attribute given its name, data type, maximum length and source
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="sDescrition">Attribute's description</param>
        /// <param name="sDescrition">Attribute's help text</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>
        /// <param name="ecmAttrib">When attribute is of EDataType.ECM, determines what type of object the attribute stores</param>
        /// <returns>The created attribute metadata object</returns>		
        public CAttributeMD AddAttribute(string sName, string sDisplayName, string sDescription, string sHelpText, EDataType eType, Prirenor.BusinessEntities.Forms.RenderType eDisplayType, int iMaxLength, string sSource, int iDisplayOrder, Prirenor.Metadata.ECM.EcmContentType ecmAttrib)
        {
            return InternalAddAttribute(sName, sDisplayName, sDescription, sHelpText, Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeTypeFromRenderType(eDisplayType), iMaxLength, sSource, -1, iDisplayOrder, ecmAttrib, "");
        }


        /// <summary>
        /// Crates a new attribute given its name, data type, maximum length and source
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="sDescrition">Attribute's description</param>
        /// <param name="sDescrition">Attribute's help text</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>
        /// <param name="idEntRelated">id entity related</param>
        /// <returns>The created attribute metadata object</returns>
        public CAttributeMD AddAttribute(string sName, string sDisplayName, string sDescription, string sHelpText, EDataType eType, Prirenor.BusinessEntities.Forms.RenderType eDisplayType, int iMaxLength, string sSource, int idEntRelated)
        {
			IAttributeTypeMD attrType;
            if (eDisplayType != Prirenor.BusinessEntities.Forms.RenderType.None)
                attrType = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeTypeFromRenderType(eDisplayType);
            else
                attrType = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(eType);

            return InternalAddAttribute(sName, sDisplayName, sDescription, sHelpText, attrType, iMaxLength, sSource, idEntRelated, -1, null, "");
        }

        /// <summary>
        /// Crates a new attribute given its name, data type, maximum length and source
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="sDescrition">Attribute's description</param>
        /// <param name="sDescrition">Attribute's help text</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>
        /// <param name="ecmAttrib">When attribute is of EDataType.ECM, determines what type of object the attribute stores</param>
        /// <param name="idEntRelated">id entity related</param>
        /// <returns>The created attribute metadata object</returns>
        public CAttributeMD AddAttribute(string sName, string sDisplayName, string sDescription, string sHelpText, IAttributeTypeMD attributeType, int iMaxLength, string sSource, int iDisplayOrder, Prirenor.Metadata.ECM.EcmContentType newEcmAttrib, string defaultValue)
        {
            return InternalAddAttribute(sName, sDisplayName, sDescription, sHelpText, attributeType, iMaxLength, sSource, -1, iDisplayOrder, newEcmAttrib, defaultValue);
        }

        /// <summary>
        /// Crates a new attribute given its name, data type, maximum length and source
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="sDescrition">Attribute's description</param>
        /// <param name="sDescrition">Attribute's help text</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>
        /// <param name="idEntRelated">id entity related</param>
        /// <returns>The created attribute metadata object</returns>
        public CAttributeMD AddAttribute(string sName, string sDisplayName, string sDescription, string sHelpText, IAttributeTypeMD attributeType, int iMaxLength, string sSource, int idEntRelated)
        {
            return InternalAddAttribute(sName, sDisplayName, sDescription, sHelpText, attributeType, iMaxLength, sSource, idEntRelated, -1, null, "");
        }


        /// <summary>
        /// Deletes an attribute given it's database id. This function does not allow deletion
        /// of system attributes.
        /// </summary>
        /// <param name="idAttrib">Deletes the specified attribute</param>
        /// <returns></returns>			
        public bool DeleteAttribute(int idAttrib)
        {
            return (InternalDeleteAttribute("", idAttrib));
        }

        /// <summary>
        /// Deletes an attribute given it's name. This function does not allow deletion
        /// of system attributes.
        /// </summary>
        /// <param name="sName">Deletes the specified attribute</param>
        /// <returns></returns>
        public bool DeleteAttribute(string sName)
        {
            return (InternalDeleteAttribute(sName, -1));
        }

        /// <summary>
        /// Creates a new fact given its name and entity it relates to. This fuction should only be used in
        /// scenarios where the entity has been previously saved to (at least) database. Otherwise, fact
        /// would have no table (named Source) created and an exception will raise.
        /// The new fact is also attached to the entity for later utilization.
        /// </summary>		
        /// <param name="sName">Fact name</param>
        /// <param name="sDisplayName">Fact's display name</param>
        /// <param name="eRelationType">Entity relation type for fact</param>
        /// <param name="idRightEntity">Unique identifier of entity that is related</param>
        /// <returns>The fact object</returns>
        public CFactMD AddFact(string sName, string sDisplayName, Prirenor.BusinessEntities.Entities.FactRelationType eRelationType, int idRightEntity, bool isVisible)
        {
            return (InternalAddFact(sName, sDisplayName, eRelationType, "", idRightEntity, false, false, null, "", isVisible));
        }

        /// <summary>
        /// Creates a new fact given its name and entity it relates to. This fuction should only be used in
        /// scenarios where the entity has been previously saved to (at least) database. Otherwise, fact
        /// would have no table (named Source) created and an exception will raise.
        /// The new fact is also attached to the entity for later utilization.
        /// </summary>		
        /// <param name="sName">Fact name</param>
        /// <param name="sDisplayName">Fact's display name</param>
        /// <param name="eRelationType">Entity relation type for fact</param>
        /// <param name="sSource">Fact's source; if this is a nonstandard or many to many fact (e.g. tree-like structures),
        /// it is recommended that this string has at least the same character count as the entity having this fact
        /// for optimal table naming</param>
        /// <param name="idRightEntity">Unique identifier of entity that is related</param>
        /// <returns>The fact object</returns>
        public CFactMD AddFact(string sName, string sDisplayName, Prirenor.BusinessEntities.Entities.FactRelationType eRelationType, string sSource, int idRightEntity, bool isVisible)
        {
            return (InternalAddFact(sName, sDisplayName, eRelationType, sSource, idRightEntity, false, false, null, "", isVisible));
        }

        /// <summary>
        /// Creates a new fact given its name and entity it relates to. This fuction should only be used in
        /// scenarios where the entity has been previously saved to (at least) database. Otherwise, fact
        /// would have no table (named Source) created and an exception will raise.
        /// The new fact is also attached to the entity for later utilization.
        /// </summary>		
        /// <param name="sName">Fact name</param>
        /// <param name="sDisplayName">Fact's display name</param>
        /// <param name="eRelationType">Entity relation type for fact</param>
        /// <param name="sSource">Fact's source; if this is a nonstandard or many to many fact (e.g. tree-like structures),
        /// it is recommended that this string has at least the same character count as the entity having this fact
        /// for optimal table naming</param>
        /// <param name="idRightEntity">Unique identifier of entity that is related</param>
        /// <param name="enableMMFactLog">Identifies whether MxM Fact Log should be generated or not</param>
        /// <param name="isBidirectional">Identifies whether MxM fact is bidirectional</param>
        /// <param name="parentRelation">Relation that defines this fact</param>
        /// <returns>The fact object</returns>
        public CFactMD AddFact(string sName, string sDisplayName, Prirenor.BusinessEntities.Entities.FactRelationType eRelationType, string sSource, int idRightEntity, bool enableMMFactLog, bool isBidirectional, CFactMD parentRelation, string nameFactDestinationOrigin, bool isVisible)
        {
            return (InternalAddFact(sName, sDisplayName, eRelationType, sSource, idRightEntity, enableMMFactLog, isBidirectional, parentRelation, nameFactDestinationOrigin, isVisible));
        }

        /// <summary>
        /// Deletes a fact given its id
        /// </summary>				
        /// <param name="idFact">Fact id</param>
        /// <returns>True/False</returns>
        public bool DeleteFact(int idFact)
        {
            return (InternalDeleteFact("", idFact, false));
        }

        /// <summary>
        /// Deletes a fact given its id
        /// </summary>				
        /// <param name="idFact">Fact id</param>
        /// <param name="bRemoveRelatedEntityInAttrib">Specifies whether remove related entity attributes in its entity or not</param>
        /// <returns>True/False</returns>
        public bool DeleteFact(int idFact, bool bRemoveRelatedEntityInAttrib)
        {
            return (InternalDeleteFact("", idFact, bRemoveRelatedEntityInAttrib));
        }

        /// <summary>
        /// Deletes a fact given its name
        /// </summary>				
        /// <param name="sName">Fact name</param>
        /// <returns>True/False</returns>
        public bool DeleteFact(string sName)
        {
            return (InternalDeleteFact(sName, -1, false));
        }

        /// <summary>
        /// Deletes a fact given its name
        /// </summary>				
        /// <param name="sName">Fact name</param>
        /// <param name="bRemoveRelatedEntityInAttrib">Specifies whether remove related entity attributes in its entity or not</param>
        /// <returns>True/False</returns>
        public bool DeleteFact(string sName, bool bRemoveRelatedEntityInAttrib)
        {
            return (InternalDeleteFact(sName, -1, bRemoveRelatedEntityInAttrib));
        }

        /// <summary>
        /// Updates the entity metadata:
        /// *Interacts with database*
        /// Before this method is called, if we are us still unsure of what is actually going to be saved try using the lock mechanism.
        /// </summary>		
        /// <returns>True if update was successful, false otherwise</returns>
        public bool Update()
        {
            IDataProvider oProvider = null;
            bool metadataChanged = false;

            try
            {
                oProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);
                bool bInTransaction = oProvider.InTransaction;

                // If anything new with it's metadata, then Update
                if (m_bChanged)
                {
                    // A transaction is opened only when none is active, so a caller's outer
                    // transaction can wrap this update and commit or roll back everything
                    // together.
                    if (!bInTransaction)
                        oProvider.BeginTransaction();

                    // UpdateMetadata either returns true or throws, so reaching this block means
                    // the entity row was written and the cached entity copies must be dropped.
                    if (UpdateMetadata())
                    {
                        // Write only if something is useful to avoid a DataPackageVersion timestamp increase.
                        // In this way we avoided the timestamp increase on new explorer entity and fact creation, because with our internal crossEntity replication rules all this actions are useless for real cross database replication. (Because our relational replication over a metadata structure) 
                        // 1. This treatment doesn't need CrossDataBase Replication.
                        // 2. Doesn't make UIRegration over access to a database. 
                        CCacheManager.NotRemovableCache.Remove("EE", this.m_idEntity.ToString());
                        CCacheManager.NotRemovableCache.Remove("EAM", "*");
                        metadataChanged = true;
                    }

                    // These three calls always run whenever the entity is flagged as changed, even
                    // if UpdateMetadata threw nothing new, because key, attribute and fact edits
                    // are tracked separately from the entity flag.
                    bool metadataAdvancedChanged = UpdateAdvanced();
                    bool metadataAttributesChanged = UpdateAttributes();
                    bool metadataFactsChanged = UpdateFacts();

                    // Update values
                    this.m_sOldName = this.m_sName;
                    // The old-value snapshot is refreshed here so that a second Update on the same
                    // instance compares against what was just written rather than against the
                    // original load.
                    this.m_sOldSrc = this.m_sSource;
                    this.m_eOldSourceType = this.m_eSourceType;
                    this.m_eOldType = this.m_eType;
                    this.m_sOldSurrogateKey = this.m_sSurrogateKey;
                    this.m_sOldEntityKeySource = this.m_sEntityKeySource;

                    if (metadataAdvancedChanged || metadataAttributesChanged || metadataFactsChanged)
                    {
                        // Write only if something is useful to avoid a DataPackageVersion timestamp increase.
                        // In this way we avoided the timestamp increase on new explorer entity and fact creation, because with our internal crossEntity replication rules all this actions are useless for real cross database replication. (Because our relational replication over a metadata structure) 
                        // 1. This treatment doesn't need CrossDataBase Replication.
                        // 2. Doesn't make UIRegration over access to a database. 
                        CCacheManager.NotRemovableCache.Remove("EE", this.m_idEntity.ToString());
                        CCacheManager.NotRemovableCache.Remove("EAM", "*");

                        metadataChanged = true;
                    }

                    // Save to migration tables
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Save((IMigratorObject)this.GetRelationalObject());

                    // Commit only when this method opened the transaction; an outer owner commits
                    // otherwise.
                    if (!bInTransaction)
                        oProvider.Commit();
                }
            }
            catch (Exception ex)
            {
                // Rollback runs even for a transaction opened by a caller, so a failure here
                // undoes the caller's earlier work as well.
                if (oProvider != null)
                    oProvider.Rollback(true);
                // The original exception is kept as the inner exception; only its message is
                // copied to the new one.
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (oProvider != null)
                    oProvider.Dispose();
            }
            // False is also returned when nothing was flagged as changed, because the whole body
            // is skipped.
            return metadataChanged;

        }

        /// <summary>
        /// Deletes the entity
        /// </summary>
        /// <returns>True if delete was successful, false otherwise</returns>
        public bool Delete()
        {
            // Deletion order matters: keys and indexes are dropped before columns and tables,
            // facts before attributes, and metadata rows last, so no step meets a constraint that
            // still points at something already removed.
            IDataProvider oProvider = null;

            // An entity that is still referenced returns false without opening a transaction or
            // changing anything.
            try
            {
                // Avoid deleting entities in use
                if (IsEntityUsed())
                    return false;

                // Open transaction
                oProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);
                bool bInTransaction = oProvider.InTransaction;
                if (!bInTransaction)
                    oProvider.BeginTransaction();

                // Delete business key if requested
                if (this.BizKeyAttributes != null)
                {
                    // Clearing the business key and calling Update first removes its unique index
                    // and key metadata before the table is dropped. Update runs inside the
                    // transaction opened above.
                    this.BizKeyAttributes = null;
                    this.Update();
                }

                //First drop any primary key if it were the case
                CEntityDA.TogglePrimaryKeyInEntityTable(this.m_sSource, GetCompositeKeyColumns(), false);

                // With a separate key table, that table is dropped and a plain integer surrogate
                // column is put back on the source table, so the later table drop sees a
                // single-table entity.
                if (this.m_eKeyType == EntityKeyType.SurrogateKeyInCompositeKeyTable)
                {
                    CEntityDA.DeleteEntityTable(this.m_sEntityKeySource, this.m_sSource, this.m_eType, this.m_eKeyType); // Remove surrogate key columns						
                    CEntityDA.AddColumnToEntityTable(this.m_sSurrogateKey, EDataType.Int, 8, this.m_sSource, true); // Create entityKeySource								
                }

                //Then set our attributes default values to null
                SetDefaultValue(this.m_htAttributes);
                // Default values are cleared on both the regular and the associated-user
                // attributes, but UpdateAttributes writes only the regular ones.
                SetDefaultValue(this.htAttributesAssociatedUser);
                UpdateAttributes();

                // Delete all facts 
                DeleteFactsFromEntity();

                //Delete entity from Migration tables
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Delete(new Guid(this.Guid));

                // Delete all attributes 
                DeleteAttributesFromEntity();

                // Erase entity table
                CEntityDA.DeleteEntityTable(this.m_sSource, this.m_sSource, this.m_eType, this.m_eKeyType);

                // Remove entity metadata
                this.DeleteMetadata();


                // Write only if something is useful to avoid a DataPackageVersion timestamp increase.
                // In this way we avoided the timestamp increase on new explorer entity and fact creation, because with our internal crossEntity replication rules all this actions are useless for real cross database replication. (Because our relational replication over a metadata structure) 
                // 1. This treatment doesn't need CrossDataBase Replication.
                // 2. Doesn't make UIRegration over access to a database. 
                CCacheManager.NotRemovableCache.Remove("EE", this.m_idEntity.ToString());
                CCacheManager.NotRemovableCache.Remove("EAM", "*");


                // Commit all changes
                if (!bInTransaction)
                    oProvider.Commit();

                // True is returned only after every step succeeded and, if this method owns the
                // transaction, after the commit.
                return true;
            }
            catch
            {
                if (oProvider != null)
                    oProvider.Rollback(true);
                // The original exception is rethrown unchanged once the transaction is rolled
                // back.
                throw;
            }
            finally
            {
                if (oProvider != null)
                    oProvider.Dispose();

            }
        }

        /// <summary>
        /// Deletes facts entity
        /// </summary>
        private void DeleteFactsFromEntity()
        {
            // Only the in-memory fact tables are cleared here; no fact rows are deleted by this
            // method.
            m_htFacts.Clear();
            m_htFactsID.Clear();
        }

        /// <summary>
        /// Deletes attributes entity from data base and from CEntity
        /// </summary>
        private void DeleteAttributesFromEntity()
        {
            //Remove attributes metadata from database
            var attributes = CEntityManagerMD.GetAllAttributes(this.Id);
            // The attribute list is read from the manager, not from the local tables, so
            // attributes that were never loaded are deleted as well.
            foreach (var attribute in attributes)
            {
                InternalDeleteAttribute(attribute.Name, -1);
            }
            m_htAttributes.Clear();
            m_htAttributesID.Clear();
        }

        /// <summary>
        /// Check if the entity is referenced by an attribute or another objects
        /// </summary>
        /// <returns></returns>
        public bool IsEntityUsed()
        {
            //Search in entities that this entity was its parent
            return CEntityDA.GetChildEntitiesIDs(this.m_idEntity).Rows.Count > 0 ||
                   CEntityDA.GetRelatingAttribsIDs(this.m_idEntity).Rows.Count > 0 ||
                   CEntityDA.GetFactIDs(this.m_idEntity).Rows.Count > 0 ||
                   this.GetFormsInfo().Rows.Count > 0; //Search in forms references		
        }

        /// <summary>
        /// Refresh the attributes for the current entity
        /// </summary>
        public void RefreshAttributes()
        {
            //Remove all attributes
            this.DisposeAttrib(this.m_htAttributes);
            // Both the name-keyed and id-keyed tables hold the same attribute objects, so each
            // attribute is disposed twice; Dispose on an attribute must therefore tolerate
            // repeated calls.
            this.DisposeAttrib(this.m_htAttributesID);

            this.DisposeAttrib(this.htAttributesAssociatedUser);
            this.DisposeAttrib(this.htAttributesAssociatedUserID);

            // Resetting the flag makes the next Attributes access reload from the database.
            m_bAttributesLoaded = false;
        }

        /// <summary>
        /// Refresh the facts for the current entity
        /// </summary>
        public void RefreshFacts()
        {
            //Remove all facts
            foreach (CFactMD oFact in this.m_htFacts.Values)
                oFact.Dispose();
            this.m_htFacts.Clear();
            this.m_htFactsID.Clear();
            m_bFactsLoaded = false;
        }

        /// <summary>
        /// Returns a datatable with the forms information (only basic data) associated to the current entity
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormsInfo()
        {
            return CEntityDA.GetEntityForms(this.m_idEntity);
        }

        /// <summary>
        /// Allows you to check if an attribute is part of the composite keys.
        /// </summary>
        /// <param name="oAttribCheck">Attribute to check</param>
        /// <returns>True if it's a composite key; otherwise returns false.</returns>
        public bool IsKeyAttribute(CAttributeMD oAttribCheck)
        {
            // This reads the key array as it is and does not trigger a load; it is empty until
            // attributes and composite key metadata have been loaded.
            foreach (CAttributeMD oAttrib in m_arrKeyAttribs)
            {
                // Attributes are compared by Id, not by reference, so a copy loaded elsewhere
                // still matches.
                if (oAttrib.Id == oAttribCheck.Id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Allows you to check if an attribute is part of the business keys.
        /// </summary>
        /// <param name="oAttribCheck">Attribute to check</param>
        /// <returns>True if it's a business key; otherwise returns false.</returns>
        public bool IsBizKeyAttribute(CAttributeMD oAttribCheck)
        {
            // The business key array is loaded lazily, the first time it is empty while the entity
            // has attributes.
            if (Attributes.Count > 0 && m_arrBizKeyAttribs.Length == 0)
                GetBusinessKeyMetaData();

            foreach (CAttributeMD oAttrib in m_arrBizKeyAttribs)
            {
                if (oAttrib.Id == oAttribCheck.Id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Give a entity ID if it has field to protect (Encrypt) WARNING: this doesn't call directly to CACHE.
        /// </summary>
        /// <param name="Entity ID"></param>
        /// <returns>return True if it has fields to protect.</returns>
        public bool HaveEntityEncryptAttributes(int idEnt)
        {
            // The entity is fetched through the manager by id; the current instance is not
            // inspected.
            CEntityMD oEntityActual = CEntityManagerMD.GetEntityMD(idEnt);
            foreach (object oClave in oEntityActual.Attributes.Keys)
                if (oEntityActual.Attributes[oClave].AttributeType.IsEncrypted)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns a shallow copy of the entity
        /// </summary>
        /// <returns></returns>
        public CEntityMD Clone()
        {
            // The new instance shares the hashtables, arrays, metadata dictionaries and
            // data-access objects with this one, so changes made through either instance are
            // visible in both.
            return new CEntityMD() { m_arrBizKeyAttribs = m_arrBizKeyAttribs,
                m_arrKeyAttribs = m_arrKeyAttribs,
                m_arrOldBizKeyAttribs = m_arrOldBizKeyAttribs,
                m_arrOldKeyAttribs=m_arrOldKeyAttribs,
                m_bAdministrable=m_bAdministrable,
                m_bAllowDelete=m_bAllowDelete,
                m_bAttributesLoaded=m_bAttributesLoaded,
                m_bChanged=m_bChanged,
                m_bDeleted=m_bDeleted,
                m_bDisposed=m_bDisposed,
                m_bFactsLoaded=m_bFactsLoaded,
                m_bIsNew=m_bIsNew,
                m_bLogged=m_bLogged,
                m_eContentType=m_eContentType,
                m_eKeyType=m_eKeyType,
                m_entReplicated=m_entReplicated,
                m_eOldType=m_eOldType,
                m_eSourceType=m_eSourceType,
                m_eType=m_eType,
                m_htAttributes=m_htAttributes,
                m_htAttributesID=m_htAttributesID,
                htAttributesAssociatedUser=htAttributesAssociatedUser,
                htAttributesAssociatedUserID=htAttributesAssociatedUserID,
                m_htEntityMetadata=m_htEntityMetadata,
                m_htFacts=m_htFacts,
                m_htFactsID=m_htFactsID,
                m_htProviderMetadata=m_htProviderMetadata,
                m_idAddForm=m_idAddForm,
                GuidAssembly=GuidAssembly,
                GuidAssemblyClass=GuidAssemblyClass,
                m_idDisplayForm=m_idDisplayForm,
                m_idEditForm=m_idEditForm,
                m_idEntity=m_idEntity,
                m_idParentEntity=m_idParentEntity,
                m_idParentEntityAttribute=m_idParentEntityAttribute,
                _guidSourceSystem=_guidSourceSystem,
                m_iGlobalCacheTimeOut=m_iGlobalCacheTimeOut,
                m_iInstanceCacheTimeOut=m_iInstanceCacheTimeOut,
                m_oAttributeDA=m_oAttributeDA,
                m_oFactDA=m_oFactDA,
                m_oParentEntity=m_oParentEntity,
                m_sDescription=m_sDescription,
                m_sDisplayAttrib=m_sDisplayAttrib,
                m_sDisplayName=m_sDisplayName,
                m_sExternalSource=m_sExternalSource,
                m_sName=m_sName,
                m_sOldEntityMetadata=m_sOldEntityMetadata,
                m_sOldName=m_sOldName,
                m_sOldProviderMetadata=m_sOldProviderMetadata,
                m_sOldSrc=m_sOldSrc,
                m_eOldSourceType=m_eOldSourceType,
                m_sOldEntityKeySource=m_sOldEntityKeySource,
                m_sParentEntityAttribute=m_sParentEntityAttribute,
                m_sProviderName =m_sProviderName ,
                m_sSource=m_sSource,
                m_sSurrogateKey=m_sSurrogateKey,
                m_sOldSurrogateKey=m_sOldSurrogateKey,
                m_sEntityKeySource=m_sEntityKeySource,
                _guid=_guid,
                _isProcessEntity = _isProcessEntity,
                PkName=PkName,
                DplyEnt = DplyEnt,
                m_extend = m_extend,
                _extendEntity = _extendEntity
            };
        }

        /// <summary>
        /// Get the object to replication
        /// </summary>
        /// <returns></returns>
        public EntityRelational GetRelationalObject()
        {
            // This is the object handed to the migration store by Update, InternalAddAttribute and
            // the other save points.
            return MigratorUtil.GetEntityRelational(this);
        }

        public void SetOldSourceType(EntitySourceType entitySourceType)
        {
            m_eOldSourceType = entitySourceType;
        }

        public void SetOldType(Prirenor.Interfaces.Entities.EntityType entityType)
        {
            m_eOldType = entityType;
        }

        public void SetOldSurrogateKey(string oldSurrogateKey)
        {
            m_sOldSurrogateKey = oldSurrogateKey;
        }

        public void SetOldEntityKeySource(string oldEntityKeySource)
        {
            m_sOldEntityKeySource = oldEntityKeySource;
        }

        public void SetWFUserAttributeForStakeHolder(CAttributeMD oAttr)
        {
            this._wfUserAttributeForStakeholder = oAttr;
        }

        /// <summary>
        /// InitializeFields for private characteristics of the entities
        /// </summary>
        private void InitializeFields()
        {
            m_sName = m_sDisplayName = m_sDescription = m_sSource = m_sSurrogateKey = m_sDisplayAttrib = m_sOldProviderMetadata = m_sProviderName = m_sExternalSource = m_sOldEntityMetadata = "";
            m_eType = Prirenor.Interfaces.Entities.EntityType.Master;
            // New entities default to an identity surrogate key with integer type; loaded entities
            // have these values replaced by GetAttributesMetaData.
            m_eKeyType = EntityKeyType.Identity;
            m_eKeyTypeReal = EDataType.Int;
            // -1 means no parent entity; the IdParentEntity setter accepts only -1 or a positive
            // id.
            m_idParentEntity = -1;
            m_bDisposed = m_bChanged = m_bDeleted = m_bAllowDelete = false;
            // -1 marks a cache timeout that was not set; the loader uses the same value when the
            // column is null.
            m_iInstanceCacheTimeOut = m_iGlobalCacheTimeOut = -1;
            _guidSourceSystem = System.Guid.Empty;
            m_idEditForm = m_idAddForm = m_idDisplayForm = System.Guid.Empty;
            m_oAttributeDA = new CAttributeDA();
            m_oFactDA = new CFactDA();
            m_htAttributes = new CAttributesMDHashTable();
            m_htAttributesID = new CAttributesMDHashTable();
            htAttributesAssociatedUser = new CAttributesMDHashTable();
            htAttributesAssociatedUserID = new CAttributesMDHashTable();
            m_htFacts = new CFactsMDHashTable();
            m_htFactsID = new CFactsMDHashTable();
            // All four key arrays start as the same empty array instance. This is harmless because
            // an empty array has no elements to change; each is replaced by a new array before it
            // is filled.
            m_arrKeyAttribs = m_arrBizKeyAttribs = m_arrOldKeyAttribs = m_arrOldBizKeyAttribs = new CAttributeMD[0];
            m_bAttributesLoaded = false;
            m_bFactsLoaded = false;
            PkName = "";
            m_extend = 0;
            DplyEnt = 0;
        }

        /// <summary>
        /// Loads entity metadata from a specific entity id
        /// </summary>		
        /// <returns>Database data row</returns>
        private void GetEntityMetaData()
        {
            // The database build number decides which column set the catalog query returns; builds
            // above 38 include the assembly and provider columns read later.
            DataTable dtTemp = CEntityDA.GetEntityMetaData(m_idEntity, (Util.PrirenorInfoUtil.GetDataBaseBuild() > 38));

            // Exactly one row is expected. No row and several rows each raise their own error.
            if (dtTemp.Rows.Count == 1)
                GetPropertiesFromDatabase(dtTemp.Rows[0]);
            else
                if (dtTemp.Rows.Count == 0)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_MetadataNotFound,
					                  CResources.GetResourceString("CEntityMD_MetadataNotFound", "CEntity MD - Entity Metadata not found."));
                else if (dtTemp.Rows.Count > 1)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_MetadataDef,
					                  CResources.GetResourceString("CEntityMD_MetadataDef", "CEntityMD - Error in Entity Metadata definition: Key duplicated."));

            // The table is disposed only on the success path; the exceptions above leave disposal
            // to the garbage collector.
            dtTemp.Dispose();

        }

        /// <summary>
        /// Gets entity data from row
        /// </summary>
        /// <param name="row">Database data row</param>
        private void GetPropertiesFromDatabase(DataRow row)
        {
            // extends
            m_extend = UtilCommons.NullToInt(row["extend"], 0);

            //Entity basic data
            m_idEntity = Convert.ToInt32(row["idEnt"]);
            m_sName = row["entName"].ToString();
            // A null display name falls back to the entity name.
            m_sDisplayName = (row["entDisplayName"] == DBNull.Value ? row["entName"].ToString() : row["entDisplayName"].ToString());
            m_sDescription = row["entDescription"].ToString();
            m_eType = (Prirenor.Interfaces.Entities.EntityType)UtilCommons.NullToEnum(typeof(Prirenor.Interfaces.Entities.EntityType), row["entType"]);
            m_sSource = row["entSrc"].ToString();
            m_eSourceType = (EntitySourceType)UtilCommons.NullToEnum(typeof(EntitySourceType), row["entSrcType"]);
            m_idParentEntity = UtilCommons.NullToInt(row["idParentEnt"], -1);
            m_bAdministrable = Convert.ToBoolean(row["entAdministrable"]);
            m_bLogged = Convert.ToBoolean(row["entLogged"]);
            // When the content type column is null, a default derived from the entity type is
            // used.
            m_eContentType = (EntityContentType)UtilCommons.NullToEnum(typeof(EntityContentType), row["entContentType"], CEMUtil.GetContentTypeFromEntityType(m_eType));
            m_sEntityKeySource = !UtilCommons.IsNull(row["entEKSrc"]) ? row["entEKSrc"].ToString() : null;
            // Any value other than the text "0", including an empty string from a null column,
            // counts as a process entity.
            _isProcessEntity =  row["isEntityProcess"].ToString() != "0" ? true : false;
            PkName = row["pkName"].ToString();
            DplyEnt = Convert.ToInt16(row["dplyEnt"]);

            //Surrogate key source (table, stored procedure or view)
            m_sSurrogateKey = row["entSurrogateKey"] == DBNull.Value ? "id" + m_sSource : row["entSurrogateKey"].ToString();

            // Old values
            m_sOldName = m_sName;
            m_sOldSrc = m_sSource;
            m_eOldSourceType = m_eSourceType;
            m_eOldType = m_eType;
            m_sOldSurrogateKey = m_sSurrogateKey;
            m_sOldEntityKeySource = m_sEntityKeySource;

            m_sDisplayAttrib = UtilCommons.NullToString(row["entDisplayAttrib"], "");
            _guid = UtilCommons.NullToString(row["guidEnt"], "");
            m_bClosedInstancesTable = (m_eType == Prirenor.Interfaces.Entities.EntityType.Master);

            //Form references
            m_idDisplayForm = UtilCommons.NullToGuid(row["idDisplayForm"]);
            m_idEditForm = UtilCommons.NullToGuid(row["idEditForm"]);
            m_idAddForm = UtilCommons.NullToGuid(row["idAddForm"]);
            m_bAllowDelete = Convert.ToBoolean(row["AllowDelete"]);
            m_formsVersion = Convert.ToInt32(row["formsVersion"]);

            if (Util.PrirenorInfoUtil.GetDataBaseBuild() > 38)
            {
                //Entity data sources
                m_sEntityKeySource = UtilCommons.NullToString(row["entEKSrc"], "");
                LoadAssemblyFromCatalog(row);
                LoadProviderFromCatalog(row);
            }
            else
            {
                //Redundant information to assembly and provider
                AssignMetadataForAssemblyAndAssemblyClass(System.Guid.Empty, "", System.Guid.Empty, "");
                // AssignMetadataForAssemblyAndAssemblyClass uses the public Guid setters, which
                // set the changed flag. The flag is not reset later in this loader.
                AssignProviderMetadata("", "", CEMUtil.GetMetadataFromXML(""), "");
            }
            _guidSourceSystem = UtilCommons.NullToGuid(row["guidSystem"]);



            // This assignment also goes through a setter that marks the entity as changed.
            GuidSrcReplication = UtilCommons.NullToGuid(row["guidReplication"]);
            m_entReplicated = Convert.ToBoolean(row["entReplicated"]);
            m_sEntityAssemblyName = m_sAssemblyProviderName;
            m_sEntityFullClassName = m_sClassProviderName;
            // A null timeout column is stored as -1.
            m_iInstanceCacheTimeOut = !UtilCommons.IsNull(row["entSrcCacheTimeOut"]) ? Convert.ToInt32(row["entSrcCacheTimeOut"]) : -1;
            m_iGlobalCacheTimeOut = !UtilCommons.IsNull(row["entSrcGlobalTimeOut"]) ? Convert.ToInt32(row["entSrcGlobalTimeOut"]) : -1;
            m_sExternalSource = row["entExtSrc"].ToString();
            m_sOldEntityMetadata = row["entXML"].ToString();
            // The raw XML is kept so that UpdateXmlMetadata can tell whether the metadata changed.
            m_htEntityMetadata = CEMUtil.GetMetadataFromXML(m_sOldEntityMetadata);
        }

        /// <summary>
        /// Load the provider from the catalog
        /// </summary>
        /// <param name="row">Database data row</param>
        private void LoadProviderFromCatalog(DataRow row)
        {
            Prirenor.Metadata.Provider.Provider oProvider = null;

            // Provider
            Guid guidProvider = UtilCommons.NullToGuid(row["guidsrcProvider"]);
            // An empty provider guid means no provider; the values are filled with empty
            // placeholders instead.
            if (!guidProvider.Equals(System.Guid.Empty))
                oProvider = this.GetProvider(guidProvider);

            if (oProvider != null)
            {
                // Environment
                this.GuidProvider = oProvider.Id.Value;
                // The current environment is converted by name, so the two environment enums must
                // keep matching member names.
                Prirenor.Metadata.Configuration.Environment.EnvironmentType currentEnv = (Prirenor.Metadata.Configuration.Environment.EnvironmentType)System.Enum.Parse(typeof(Prirenor.Metadata.Configuration.Environment.EnvironmentType), Util.PrirenorInfoUtil.GetEnvironment().ToString());
                // Find returns null when no environment matches, so the later access to Customs
                // would fail for a provider that lacks an entry for the current environment.
                Dictionary<string, string> customEnvironment = oProvider.Environments == null
                                                                    ? new Dictionary<string, string>()
                                                                    : oProvider.Environments.Find(x => x.EnvironmentName == currentEnv).Customs;

                // AssemblyClass
                Prirenor.Metadata.Assembly.AssemblyClass oAssemblyClass = GetAssemblyClass(oProvider.Class);

                // Assign values
                AssignProviderMetadata(oProvider.CatalogName, "", CEMUtil.GetMetadataFromXML(customEnvironment), oAssemblyClass.FullName);
            }
            else
                AssignProviderMetadata("", "", CEMUtil.GetMetadataFromXML(""), "");                     //Redundant information
        }

        /// <summary>
        /// Gets the assembly to be used
        /// </summary>
        /// <param name="guidAssemblyClass">Assembly class</param>
        /// <returns>Assembly class definition</returns>
        private Prirenor.Metadata.Assembly.AssemblyClass GetAssemblyClass(Guid guidAssemblyClass)
        {
            Prirenor.Metadata.Assembly.AssemblyClass oAssemblyClass;
            // Double-checked cache lookup: a fast read without a lock, then a second read inside
            // the lock, so that only one thread loads a missing item and adds it to the global
            // cache.
            Object data = CCacheManager.GlobalCache.GetData("ASSEMBLYCLASS", guidAssemblyClass.ToString());
            if (data != null)
                return (Prirenor.Metadata.Assembly.AssemblyClass)data;

            lock (_lockObjectAssemblyClass)
            {
                data = CCacheManager.GlobalCache.GetData("ASSEMBLYCLASS", guidAssemblyClass.ToString());
                if (data == null)
                {
                    oAssemblyClass = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetById<Prirenor.Metadata.Assembly.AssemblyClass>(guidAssemblyClass);
                    // A null result from the metadata manager is also added to the cache, and
                    // later lookups then treat it as missing.
                    CCacheManager.GlobalCache.Add("ASSEMBLYCLASS", guidAssemblyClass.ToString(), oAssemblyClass);
                }
                else
                {
                    oAssemblyClass = (Prirenor.Metadata.Assembly.AssemblyClass)data;
                }
            }

            return oAssemblyClass;
        }

        /// <summary>
        /// Gets the provider to be used
        /// </summary>
        /// <param name="guidProvider">Provider guid</param>
        /// <returns>Provider configuration</returns>
        private Prirenor.Metadata.Provider.Provider GetProvider(Guid guidProvider)
        {
            Prirenor.Metadata.Provider.Provider oProvider;
            // Same double-checked cache pattern as GetAssemblyClass, with its own lock object.
            Object data = CCacheManager.GlobalCache.GetData("PROVIDER", guidProvider.ToString());
            if (data != null)
                return (Prirenor.Metadata.Provider.Provider)data;

            lock (_lockObjectProvider)
            {
                data = CCacheManager.GlobalCache.GetData("PROVIDER", guidProvider.ToString());
                if (data == null)
                {
                    oProvider = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetById<Prirenor.Metadata.Provider.Provider>(guidProvider);
                    CCacheManager.GlobalCache.Add("PROVIDER", guidProvider.ToString(), oProvider);
                }
                else
                {
                    oProvider = (Prirenor.Metadata.Provider.Provider)data;
                }
            }

            return oProvider;
        }

        /// <summary>
        /// Assigns provider data
        /// </summary>
        private void AssignProviderMetadata(string providerName, string mSOldProviderMetadata, HybridDictionary dictionary, string fullPathName)
        {
            m_sProviderName = providerName;
            m_sClassProviderName = fullPathName;
            m_sOldProviderMetadata = mSOldProviderMetadata;
            m_htProviderMetadata = dictionary;
        }

        /// <summary>
        /// Load the assembly from the catalog
        /// </summary>
        /// <param name="row">Database data row</param>
        private void LoadAssemblyFromCatalog(DataRow row)
        {
            Prirenor.Metadata.Assembly.AssemblyClass oAssemblyClass = null;

            //AssemblyClass
            Guid guidAssemblyClass = UtilCommons.NullToGuid(row["guidSrcClass"]);
            // An empty class guid leaves the assembly values empty.
            if (!guidAssemblyClass.Equals(System.Guid.Empty))
                oAssemblyClass = this.GetAssemblyClass(guidAssemblyClass);

            if (oAssemblyClass != null)
            {
                //Assembly
                Prirenor.Metadata.Assembly.Assembly oAssembly = GetAssembly(oAssemblyClass.ParentId.Value);

                //Assign values	
                AssignMetadataForAssemblyAndAssemblyClass(oAssembly.Id.Value, oAssembly.CatalogName, oAssemblyClass.Id.Value, oAssemblyClass.FullName);
                // This overwrites the class name that AssignMetadataForAssemblyAndAssemblyClass
                // just set from the assembly name.
                this.m_sEntityClassName = oAssemblyClass.CatalogName;
            }
            else
                AssignMetadataForAssemblyAndAssemblyClass(System.Guid.Empty, "", System.Guid.Empty, "");
        }

        /// <summary>
        /// Gets the assembly given its guid
        /// </summary>
        /// <param name="guidAssembly">Assembly guid</param>
        /// <returns>Assembly class definition</returns>
        private Prirenor.Metadata.Assembly.Assembly GetAssembly(Guid guidAssembly)
        {
            Prirenor.Metadata.Assembly.Assembly oAssemblyOut = null;
            // Same double-checked cache pattern as GetAssemblyClass, with its own lock object.
            Object data = CCacheManager.GlobalCache.GetData("ASSEMBLY", guidAssembly.ToString());
            if (data != null)
                return (Prirenor.Metadata.Assembly.Assembly)data;

            lock (_lockObjectAssembly)
            {
                data = CCacheManager.GlobalCache.GetData("ASSEMBLY", guidAssembly.ToString());
                if (data == null)
                {
                    oAssemblyOut = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetById<Prirenor.Metadata.Assembly.Assembly>(guidAssembly);
                    CCacheManager.GlobalCache.Add("ASSEMBLY", guidAssembly.ToString(), oAssemblyOut);
                }
                else
                {
                    oAssemblyOut = (Prirenor.Metadata.Assembly.Assembly)data;
                }
            }

            return oAssemblyOut;
        }

        /// <summary>
        /// Assigns the metadata for assembly and assemblyclass objects
        /// </summary>
        private void AssignMetadataForAssemblyAndAssemblyClass(Guid assemblyGuid, string assemblyProviderName, Guid assemblyClassGuid, string assemblyClassProviderName)
        {
            //Assembly
            GuidAssembly = assemblyGuid;
            m_sAssemblyProviderName = assemblyProviderName;

            //AssemblyClass
            GuidAssemblyClass = assemblyClassGuid;
            m_sClassProviderName = assemblyClassProviderName;
            // The entity class name is set to the assembly name here; LoadAssemblyFromCatalog then
            // replaces it with the class name when a class is found.
            this.m_sEntityClassName = assemblyProviderName;
        }

        /// <summary>
        /// Determines the business keys metadata information for the entity
        /// </summary>	
        private void GetBusinessKeyMetaData()
        {
            DataTable dtTemp = null;

            try
            {
                // Each row's attribute id is resolved against the id-keyed table, so attributes
                // must already be loaded; an unknown id leaves a null entry in the array.
                dtTemp = CEntityDA.GetEntityBizKeyAttribs(m_idEntity);
                if (dtTemp.Rows.Count > 0)
                {
                    m_arrBizKeyAttribs = new CAttributeMD[dtTemp.Rows.Count];
                    int index = 0;
                    foreach (DataRow row in dtTemp.Rows)
                        m_arrBizKeyAttribs[index++] = m_htAttributesID[Convert.ToInt32(row["idAttrib"])];
                    // A copy of the array is kept as the baseline that BizKeyAttribsChanged
                    // compares against.
                    m_arrOldBizKeyAttribs = (CAttributeMD[])m_arrBizKeyAttribs.Clone();
                }
            }
            finally
            {
                if (dtTemp != null) dtTemp.Dispose();
            }

        }

        /// <summary>
        /// Updates the entity advanced metadata, if necessary
        /// </summary>	
		/// <param name="entityHasData">Determine if the entity has data</param>
        private void OldUpdateAdvanced(bool entityHasData)
        {

            //Flag to update entity within transaction
            bool bUpdateTransactionMetadata = false;

            // The whole key rebuild is skipped when the key attributes are the same ids in the
            // same order.
            if (KeyAttribsChanged())
            {
                //Check composite key uniqueness only when data exists, so that entity update will be easier
                CheckKeyAttribUniqueness(entityHasData);


                //Update the key in master entity
                var keyArray = new string[m_arrOldKeyAttribs.Length];
                int i;
                for (i = 0; i < m_arrOldKeyAttribs.Length; i++)
                {
                    keyArray[i] = m_arrOldKeyAttribs[i].Source;
                }

                //Move entity data into temporary, to preserve data integrity in case of set null of 
                //old composite key field. This is only the case when entity has data.				
                if (entityHasData)
                    CEntityDA.MoveEntityDataToTempTable(m_sSource, m_sEntityKeySource, keyArray);

                //Add surrogate key attribute if null, and drop all key columns in master entity
                if (m_arrKeyAttribs.Length != 0)
                {
                    // Going from no composite key to a composite key: a new key table is created
                    // and the identity column is removed from the source table.
                    if (m_arrOldKeyAttribs.Length == 0)
                    {
                        CreateEntityKeyTable(this.m_sEntityKeySource);
                        CEntityDA.TogglePrimaryKeyInEntityTable(m_sSource, null, false);
                        CEntityDA.DeleteSurrogateKeyIdentityColumn(m_sSource, m_sSurrogateKey);
                        // Add parameters to entity source
                        if (m_eType == Prirenor.Interfaces.Entities.EntityType.Parameter)
                        {
                            CEntityDA.RemoveParameterColumnsToEntityTable(m_sSource, m_sSource, false);
                            CEntityDA.AddParameterColumnsToEntityTable(m_sEntityKeySource, m_sSource, m_sSurrogateKey, true);

                            bUpdateTransactionMetadata = true;
                        }

                        // Suffix "_EK" on the key source decides whether the extra columns are
                        // added to the key table.
                        if (m_eType == Prirenor.Interfaces.Entities.EntityType.Master || m_eType == Prirenor.Interfaces.Entities.EntityType.Application)
                        {
                            if (m_sEntityKeySource.EndsWith("_EK"))
                            {
                                CEntityDA.AddBAColumnsToTable(this.m_sEntityKeySource);
                            }
                        }

                        // Drop old business keys index
                        if (m_arrOldBizKeyAttribs.Length != 0)
                            CEntityDA.DeleteKeyAttribIndex(m_sSource, m_arrOldBizKeyAttribs.Select(x => x.Source).ToArray());
                    }
                    else
                    {
                        // Drop old business keys index
                        CEntityDA.DeleteKeyAttribIndex(m_sEntityKeySource, keyArray);

                        //Drop old key source columns
                        foreach (CAttributeMD oAttrib in m_arrOldKeyAttribs)
                            CEntityDA.DeleteColumnInEntityTable(oAttrib.Source, m_sEntityKeySource);

                        CEntityDA.TogglePrimaryKeyInEntityTable(m_sSource, null, false);
                    }

                    //Add new key columns to entity
                    foreach (CAttributeMD oAttrib in m_arrKeyAttribs)
                        CEntityDA.AddColumnToEntityTable(oAttrib.Source, oAttrib.GetDBDataType(), oAttrib.GetDBMaxLength(), m_sEntityKeySource, true);

                    CEntityDA.CreateKeyAttribIndex(m_sEntityKeySource, m_arrKeyAttribs.Select(x => x.Source).ToArray());

                    // Associated-user attributes are skipped; they have no column in the entity
                    // table. Key columns are made non-nullable, all others nullable.
                    foreach (CAttributeMD oAttrib in this.m_htAttributes.Values.Cast<CAttributeMD>().Where(oAtt => oAtt.AttributeType.AttributeType != Prirenor.DA.Defs.EAttributeType.attUser))
                        CEntityDA.ChangeColumnTypeInEntityTable(oAttrib.Source, oAttrib.GetDBDataType(), oAttrib.GetDBMaxLength(), m_sSource, !this.IsKeyAttribute(oAttrib));

                    // The primary key is rebuilt last, once every key column has its final type
                    // and nullability.
                    CEntityDA.TogglePrimaryKeyInEntityTable(m_sSource, GetCompositeKeyColumns(), true);


                    //Update entity keys info
                    m_arrOldKeyAttribs = (CAttributeMD[])m_arrKeyAttribs.Clone();
                    m_eKeyType = EntityKeyType.SurrogateKeyInCompositeKeyTable;
                    m_eKeyTypeReal = EDataType.Int;

                    bUpdateTransactionMetadata = true;
                }
                else
                {
                    // Removing the composite key: both key arrays are emptied and the entity goes
                    // back to an identity surrogate key.
                    m_arrKeyAttribs = m_arrOldKeyAttribs = new CAttributeMD[0];

                    //Move entity data drop all composite key columns, if any
                    CEntityDA.TogglePrimaryKeyInEntityTable(m_sSource, null, false);

                    foreach (CAttributeMD oAttrib in this.m_htAttributes.Values.Cast<CAttributeMD>().Where(oAtt => oAtt.AttributeType.AttributeType != Prirenor.DA.Defs.EAttributeType.attUser))
                        CEntityDA.ChangeColumnTypeInEntityTable(oAttrib.Source, oAttrib.GetDBDataType(), oAttrib.GetDBMaxLength(), m_sSource, true);

                    CEntityDA.CreateSurrogateKeyIdentityColumn(m_sSource, m_sSurrogateKey, true);
                    // Both the key table and the source table are dropped and the source table is
                    // recreated from scratch; the data saved in temporary tables is moved back
                    // below.
                    CEntityDA.DeleteEntityTable(m_sEntityKeySource, m_sSource, m_eType, m_eKeyType);
                    CEntityDA.DeleteEntityTable(m_sSource, m_sSource, m_eType, m_eKeyType);


                    //Update entity keys info
                    m_eKeyType = EntityKeyType.Identity;
                    CEntityDA.CreateEntityTable(m_sSource, m_sSurrogateKey, m_eKeyType);

                    // add parameters to a new master table
                    if (m_eType == Prirenor.Interfaces.Entities.EntityType.Parameter)
                    {
                        // Parameter entities get their parameter columns and every attribute
                        // re-added, including associated-user ones.
                        CEntityDA.AddParameterColumnsToEntityTable(m_sSource, m_sSource, m_sSurrogateKey, false);

                        // re-add all attributes to temporal entity. Why? Because this entity was deleted before.
                        foreach (CAttributeMD oAttrib in m_htAttributes.Values)
                            CEntityDA.AddColumnToEntityTable(oAttrib.Source, oAttrib.GetDBDataType(), oAttrib.GetDBMaxLength(), m_sSource, true);
                    }
                    else
                    {
                        foreach (CAttributeMD oAttrib in this.m_htAttributes.Values.Cast<CAttributeMD>().Where(oAtt => oAtt.AttributeType.AttributeType != Prirenor.DA.Defs.EAttributeType.attUser))
                            CEntityDA.AddColumnToEntityTable(oAttrib.Source, oAttrib.GetDBDataType(), oAttrib.GetDBMaxLength(), m_sSource, true);

                        if (m_eType == Prirenor.Interfaces.Entities.EntityType.Master || m_eType == Prirenor.Interfaces.Entities.EntityType.Application)
                        {
                            // Unlike the composite path, the extra columns are added to the source
                            // table only when its name does not end in "_EK".
                            if (!m_sSource.EndsWith("_EK"))
                            {
                                CEntityDA.AddBAColumnsToTable(this.m_sSource);
                            }
                        }
                    }

                    bUpdateTransactionMetadata = true;
                }

                //Move entity data from temporary table and drop the table
                if (entityHasData)
                {
                    // All attribute names are passed so the data move can copy each column from
                    // the temporary tables back.
                    string[] allAttributesArray = new string[m_htAttributes.Count];
                    m_htAttributes.Keys.CopyTo(allAttributesArray, 0);

                    CEntityDA.MoveEntityDataFromTempTables(m_sSource, m_sSurrogateKey, m_sEntityKeySource, m_sSource + "_tmp", m_sEntityKeySource + "_tmp", allAttributesArray, keyArray, m_arrKeyAttribs.Select(x => x.Source).ToArray(), m_eType == Prirenor.Interfaces.Entities.EntityType.Parameter,
                                                             false,
                                                             m_arrKeyAttribs.Select(x => x.Source).ToArray());
                }

                //Update key attributes named as (entityKeysColumn0,entityKeysColumn1,...)
                CEntityDA.UpdateEntityKeyAttributes(m_idEntity, m_arrKeyAttribs.Select(x => x.Id).ToArray());
            }

            // Business key changes are handled even when the composite key did not change.
            UpdateLocalBizKey();

            //Update advanced metadata
            UpdateAdvancedMetadata();

            // Constraint names are normalized only when the schema was rebuilt above.
            NormalizeConstraintNames(bUpdateTransactionMetadata, m_sEntityKeySource);

            //Update XML metadata, if any
            UpdateXmlMetadata();
        }

        /// <summary>
        /// Updates the entity advanced metadata, if necessary
        /// </summary>
        /// <param name="entityHasData">Determine if the entity has data</param>
        private void NewUpdateAdvanced(bool entityHasData)
        {
            //Flag to update entity within transaction
            bool bUpdateTransactionMetadata = false;

            // Unlike the older path, a change of the external source on a key attribute also
            // counts as a key change.
            if (this.KeyAttribsChangedNew())
            {
                // The mapping is read before the rebuild and written back at the end;
                // ConvertToVirtual replaces it with the mapping of the new key.
                var originalBK = this.BusinessKeyMapping;

                //Check composite key uniqueness only when data exists, so that entity update will be easier
                CheckKeyAttribUniqueness(entityHasData);


                //Update the key in master entity
                string[] keyArray = new string[m_arrOldKeyAttribs.Length];
                // The old key column names are copied before the arrays are replaced.
                m_arrOldKeyAttribs.Select(x => x.Source).ToArray().CopyTo(keyArray, 0);

                if (m_arrKeyAttribs.Length != 0)
                {
                    bUpdateTransactionMetadata = this.ConvertToVirtual(entityHasData, keyArray, ref originalBK);
                }
                else
                {
                    this.RemoveFromVirtual(this.m_sEntityKeySource, keyArray);
                    bUpdateTransactionMetadata = true;
                }

                //Update key attributes named as (entityKeysColumn0,entityKeysColumn1,...)
                CEntityDA.UpdateEntityKeyAttributes(m_idEntity, m_arrKeyAttribs.Select(x => x.Id).ToArray());
                // Writing the mapping back stores it, URL-encoded, in the entity metadata
                // dictionary, which UpdateXmlMetadata then persists.
                this.BusinessKeyMapping = originalBK;
            }

            // Business key changes are handled even when the composite key did not change.
            this.UpdateLocalBizKey();

            //Update advanced metadata
            this.UpdateAdvancedMetadata();

            // Constraint names are normalized only when the schema changed above.
            NormalizeConstraintNames(bUpdateTransactionMetadata, m_sEntityKeySource);

            //Update XML metadata, if any
            UpdateXmlMetadata();
        }

        /// <summary>
        /// The new key table is built under a temporary name and renamed into place only after the
        /// data has been rebuilt. The key source therefore keeps its old table until that point.
        /// </summary>
        private bool ConvertToVirtual(bool bEntityHasData, string[] arrsOldKeyAttribCols, ref BusinessKeyMapping newBKMapping)
        {
            // The temporary name is "tmpEK" followed by a generated suffix of 21 characters, so
            // repeated or concurrent runs do not collide on a fixed name.
            var tempEKTableName = "tmpEK" + TableNameGenerator.GetUniqueKey(21);
            bool originalEKTableExists = false;

            // Going from no composite key: the old business key index on the source table is
            // dropped, because the new key index replaces it.
            if (m_arrOldKeyAttribs.Length == 0)
            {
                originalEKTableExists = false;
                this.CreateEntityKeyTable(tempEKTableName);

                // Drop old business keys index
                if (m_arrOldBizKeyAttribs.Length != 0)
                    CEntityDA.DeleteKeyAttribIndex(this.m_sSource, m_arrOldBizKeyAttribs.Select(x => x.Source).ToArray());
            }
            else
            {
                originalEKTableExists = true;
                this.CreateEntityKeyTable(tempEKTableName);
                // With an existing composite key, its index on the source table is dropped before
                // the new one is created.
                CEntityDA.DeleteKeyAttribIndex(this.m_sSource, arrsOldKeyAttribCols);
            }

            var newBusinessKeyMetadata = this.BuildNewBusinessKeyMetadata(this.m_arrKeyAttribs);
            // The mapping is built from the new key metadata and returned through the ref
            // parameter to the caller.
            newBKMapping = BusinessKeyMapping.FromBusinessKey(newBusinessKeyMetadata);

            // Key columns in the new table are named pk0, pk1 and so on, as set by
            // BuildNewBusinessKeyMetadata.
            newBusinessKeyMetadata.ForEach(keyItem => CEntityDA.AddColumnToEntityTable(keyItem.LocalColumnName, keyItem.ColumnType, keyItem.MaxLength, tempEKTableName, true));

            //Change old key source columns
            foreach (CAttributeMD oAttrib in this.m_htAttributes.Values)
                CEntityDA.ChangeColumnTypeInEntityTable(oAttrib.Source, oAttrib.GetDBDataType(), oAttrib.GetDBMaxLength(), this.m_sSource, true);

            // Update @ Index
            CEntityDA.CreateKeyAttribIndex(this.m_sSource, this.m_arrKeyAttribs.Select(x => x.Source).ToArray());


            //Move entity data into temporary, to preserve data integrity in case of set null of 
            //old composite key field. This is only the case when entity has data.				
            if (bEntityHasData)
            {
                string[] allAttributesArray = new string[m_htAttributes.Count];
                m_htAttributes.Keys.CopyTo(allAttributesArray, 0);

                // Rebuilding runs only when rows exist; it is told whether an old key table
                // existed so it knows where to read existing keys from.
                new ReBuildEntityKey().ReBuild(CEntityDA.Configuration, this, newBusinessKeyMetadata, tempEKTableName, originalEKTableExists);
            }

            // DropOld EK
            VirtualEntityDA.DeleteTable(this.m_sEntityKeySource);
            VirtualEntityDA.RenameTable(tempEKTableName, this.m_sEntityKeySource);
            CEntityDA.CreateKeyAttribIndex(m_sEntityKeySource, newBusinessKeyMetadata.LocalColumns);

            //Update entity keys info
            this.m_arrOldKeyAttribs = (CAttributeMD[])m_arrKeyAttribs.Clone();
            // From here on the entity keeps its key in the separate key table, and the business
            // key is handled after the key change.
            this.m_eKeyType = EntityKeyType.SurrogateKeyInCompositeKeyTable;
            this.UpdateLocalBizKey();

            return true;
        }

        private void CreateEntityKeyTable(string sEntityKeyTable)
        {
            // Every key table gets an identity surrogate column with the entity's surrogate key
            // name plus two extra columns, a date and a flag.
            CEntityDA.CreateEntityTable(sEntityKeyTable, this.m_sSurrogateKey, EntityKeyType.Identity);
            CEntityDA.AddColumnToEntityTable("BAInstanceCacheDate", EDataType.DateTime, 0, sEntityKeyTable, true);
            CEntityDA.AddColumnToEntityTable("BAInstanceVirtualState", EDataType.Boolean, 0, sEntityKeyTable, true);
        }

        private void CheckKeyAttribUniqueness(bool bEntityHasData)
        {
            // Without data there is nothing to check, so new key columns are accepted as they are.
            if (bEntityHasData)
            {
                // Empty key lists skip the check; the database is asked only when there are key
                // columns.
                if (m_arrKeyAttribs.Select(x => x.Source).ToArray().Length != 0)
                {
                    switch (CEntityDA.CheckKeyAttribUniqueness(m_sSource, m_arrKeyAttribs.Select(x => x.Source).ToArray()))
                    {
                        case EKeyAttribUniqueness.NullValuesFound:
                            {
                                // Null values in a key column would break the non-null primary key
                                // columns created afterwards.
                                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_KeyAttribNull,
												  string.Format(CResources.GetResourceString("CEntityMD_KeyAttribNull", "CEntity {0} - Key attrib has null values"), this.m_sName, string.Join("),(", m_arrKeyAttribs.Select(x => x.Name).ToArray())), new ArgumentNullException());
                            }

                        case EKeyAttribUniqueness.RepeatedValuesFound:
                            {
                                // Repeated values would make the unique key index fail, so the
                                // error is raised earlier with a clearer message.
                                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_KeyAttribRepeated,
												  string.Format(CResources.GetResourceString("CEntityMD_KeyAttribRepeated", "CEntity {0} - Key attrib has repeated values"), this.m_sName, string.Join("),(", m_arrKeyAttribs.Select(x => x.Name).ToArray())), new ArgumentException());
                            }
                    }
                }
            }
        }

        private void RemoveFromVirtual(string sEntityKeyTable, string[] arrsOldKeyAttribCols)
        {
            // Both arrays are emptied so that KeyAttribsChangedNew reports no change on the next
            // update.
            m_arrKeyAttribs = m_arrOldKeyAttribs = new CAttributeMD[0];

            VirtualEntityDA.DeleteTable(sEntityKeyTable);

            // ConvertToVirtual kept the surrogate key column on the source table, so it is the key again.
            this.m_eKeyType = EntityKeyType.Identity;

            // The old key index on the source table is dropped only when there was a key.
            if (arrsOldKeyAttribCols.Length != 0)
            {
                CEntityDA.DeleteKeyAttribIndex(this.m_sSource, arrsOldKeyAttribCols);
            }
        }

        /// <summary>
        /// This method does:
        /// * Process new bizkeys definitions
        /// * Remove lost bizkey constraints
        /// </summary>
        private void UpdateLocalBizKey()
        {
            // Nothing is done when the business key holds the same ids in the same order.
            if (BizKeyAttribsChanged())
            {
                //Update the key in master entity
                int[] keyArray = new int[m_arrBizKeyAttribs.Length];
                string[] keyArraySource = new string[m_arrBizKeyAttribs.Length];
                bool dropBizKeyIndex = false;
                for (int i = 0; i < m_arrBizKeyAttribs.Length; i++)
                {
                    keyArray[i] = m_arrBizKeyAttribs[i].Id;
                    keyArraySource[i] = m_arrBizKeyAttribs[i].Source;
                }

                var attrArray = new string[m_arrOldBizKeyAttribs.Length];
                for (int i = 0; i < m_arrOldBizKeyAttribs.Length; i++)
                {
                    attrArray[i] = m_arrOldBizKeyAttribs[i].Source;
                }

                try
                {
                    // Drop old business keys index
                    if (m_arrOldBizKeyAttribs.Length != 0)
                    {
                        // The business key index is kept on the source table only while there is
                        // no composite key, so it is dropped there only in that case.
                        if (m_arrKeyAttribs.Length == 0)
                        {
                            CEntityDA.DeleteKeyAttribIndex(this.m_sSource, attrArray);
                            dropBizKeyIndex = true;
                        }
                    }

                    // Create new business keys index
                    if ((m_arrBizKeyAttribs.Length != 0 && m_arrKeyAttribs.Length == 0))
                    {
                        // The check runs before the index is created, so duplicates are reported
                        // instead of failing the index build.
                        CEntityDA.CheckBusinessKeyExists(m_idEntity, m_sSource, false);
                        CEntityDA.CreateKeyAttribIndex(this.m_sSource, keyArraySource);
                    }

                    //Update key attributes named as (entityKeysColumn0,entityKeysColumn1,...)
                    CEntityDA.UpdateEntityBizKeyAttributes(m_idEntity, keyArray);

                    if (dropBizKeyIndex)
                    {
                        // The second check, with true, runs after the key attributes were updated
                        // and only when an old index was dropped.
                        CEntityDA.CheckBusinessKeyExists(m_idEntity, m_sSource, dropBizKeyIndex);
                    }
                }
                catch (ProviderException e)
                {
                    // Provider errors are translated into messages that name the business key
                    // columns and the table.
                    throw TranslateProviderExceptionWhenDuplicatedBusinessKeysAreFound(e, this.m_sSource, keyArraySource);
                }
                catch (Exception ex)
                {
                    // Any other error is reported as an index that is not unique, keeping the
                    // original as the inner exception.
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_IndexNotUnique,
                            CResources.GetResourceString("CEntityMD_IndexNotUnique", "CEntityMD - Index parameters is not unique for this entity. " + ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// Updates advanced metadata
        /// 	m_bCascadeUpdate, m_bCascadeDelete
        /// </summary>
        private void UpdateAdvancedMetadata()
        {
            // Update forms & hierarchy advanced metadata
            CEntityDA.UpdateEntityAdvancedMetadata(m_idEntity,
                                                     m_idDisplayForm, m_idEditForm, m_idAddForm, m_bAllowDelete,
                                                     m_eSourceType, _guidSourceSystem, GuidProvider, GuidAssembly, GuidAssemblyClass,
                                                     m_iInstanceCacheTimeOut, m_iGlobalCacheTimeOut, m_sExternalSource, this.GuidSrcReplication, m_entReplicated, m_bLogged);
        }

        private void NormalizeConstraintNames(bool bFixConstraintNames, string sEntityKeyTable)
        {
            if (bFixConstraintNames)
            {
                CEntityDA.SetStandardNamesToEntityTableConstraints(this.m_sSource);

                if (m_arrKeyAttribs.Length != 0)
                    CEntityDA.SetStandardNamesToEntityTableConstraints(sEntityKeyTable);
            }
        }

        /// <summary>
        /// Update the xml metadata
        /// </summary>
        private void UpdateXmlMetadata()
        {
            // Writing is skipped when the XML is unchanged. An empty old value means no row exists
            // yet, so one is added; an empty new value removes the row.
            string newMetadata = CEMUtil.GetXMLFromMetadata(this.m_htEntityMetadata);
            if (newMetadata != this.m_sOldEntityMetadata)
            {
                if (this.m_sOldEntityMetadata.Length == 0)
                    CEntityDA.AddEntityEx(this.m_idEntity, newMetadata);
                else if (newMetadata.Length > 0)
                    CEntityDA.UpdateEntityEx(this.m_idEntity, newMetadata);
                else
                    CEntityDA.DeleteEntityEx(this.m_idEntity);
            }
            // The new XML becomes the baseline for the next comparison.
            this.m_sOldEntityMetadata = newMetadata;
        }

        private BusinessKeyMetadata BuildBusinessKeyMetadata(CAttributeMD[] keyAttributes)
        {
            IMetadataAttribute[] keyAttrsMetadata = keyAttributes.Select(keyAttrib => keyAttrib).ToArray();
            // The current business key mapping is passed in, so the built metadata follows the
            // stored mapping.
            return ((PublicBusinessKey)Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).BusinessKeyFacade.BuildMetadata(keyAttrsMetadata, this.BusinessKeyMapping);
        }

        private BusinessKeyMetadata BuildNewBusinessKeyMetadata(CAttributeMD[] keyAttributes)
        {
            IMetadataAttribute[] keyAttrsMetadata = keyAttributes.Select(keyAttrib => keyAttrib).ToArray();
            // No mapping is passed here; the mapping is built afresh and the local column names
            // are assigned below.
            var businessKeyMetadata = ((PublicBusinessKey)Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).BusinessKeyFacade.BuildMetadata(keyAttrsMetadata, null);

            var pkIndex = 0;
            // Local names follow the key order, so the first key attribute maps to pk0, the second
            // to pk1.
            foreach (var item in businessKeyMetadata)
            {
                // Rename the db.name to unquoted name
                item.ColumnName = UnquoteColumn(item.ColumnName);

                // Uses a new column name for EK mapping
                item.LocalColumnName = "pk" + pkIndex++;
            }

            return businessKeyMetadata;
        }

        /// <summary>
        /// Removes the quote character at the start and the end of a string
        /// </summary>
        /// <param name="dbName"></param>
        /// <returns></returns>
        private static string UnquoteColumn(string dbName)
        {
            // Null, empty or whitespace input is returned unchanged.
            if (string.IsNullOrWhiteSpace(dbName))
                return dbName;

            dbName = dbName.Trim();
            // Bracket quoting escapes a closing bracket by doubling it, so "[a]]b]" becomes "a]b".
            // Double-quote quoting is stripped without unescaping.
            if (dbName.StartsWith("[", StringComparison.Ordinal) && dbName.EndsWith("]", StringComparison.Ordinal))
            {
                return dbName.Substring(1, dbName.Length - 2).Replace("]]", "]");
            }

            if (dbName.StartsWith("\"", StringComparison.Ordinal) && dbName.EndsWith("\"", StringComparison.Ordinal))
            {
                return dbName.Substring(1, dbName.Length - 2);
            }

            return dbName;
        }

        

        private Exception TranslateProviderExceptionWhenDuplicatedBusinessKeysAreFound(ProviderException e,
                string sTableName, string[] businessKeyColumns)
        {

            // Only SQL Server and Oracle errors are mapped to specific messages; every other error
            // falls through to the generic message at the end.
            if (e.InnerException is SqlException)
            {
                SqlException oEx = (e.InnerException as SqlException);
                switch (oEx.Number)
                {
                    // Could not create unique index on table sqlserver
                    case 1505:
                        // The part in parentheses of the server message is taken as the duplicated
                        // values and added to the message.
                        var me = Regex.Match(oEx.Message, @"[(].*[)]");
                        if (me.Success)
                        {
                            return new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_IndexAttributesNotUniqueValues,
                                                               string.Format(
                                                                   CResources.GetResourceString(
                                                                       "CEntityMD_IndexAttributesNotUniqueValues",
                                                                       "CEntityMD - Attributes included in the Business Key '{0}' are not unique for entity: {1}. Duplicated Values = {2} \n" +
                                                                       e.Message),
                                                                   "(" + string.Join(",", businessKeyColumns) + ")", sTableName, me.Value), e);
                        }

                        return new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_IndexAttributesNotUniqueValues,
                                                                  string.Format(
                                                                      CResources.GetResourceString(
                                                                          "CEntityMD_IndexAttributesNotUnique",
                                                                          "CEntityMD - Attributes included in the Business Key '{0}' are not unique for entity: {1}. \n" +
                                                                          e.Message),
                                                                      "(" + string.Join(",", businessKeyColumns) + ")", sTableName), e);

                    // The size for column <column name> in index <table> is 13710,
                    // which is greater than the maximum allowable size of 900.
                    case 1919:
                        return new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_InvalidColumnDataType,
                                                           string.Format(
                                                               CResources.GetResourceString(
                                                                   "CEntityMD_InvalidColumnDataType",
                                                                   "CEntityMD - Attributes included in the Business Key '{0}' have an invalid data type column for entity: {1}. \n" +
                                                                   e.Message),
                                                                   "(" + string.Join(",", businessKeyColumns) + ")", sTableName), e);
                }
            }
            else if (e.InnerException is Oracle.DataAccess.Client.OracleException)
            {
                // These Oracle error numbers map to the same two messages used for SQL Server.
                switch (((Oracle.DataAccess.Client.OracleException)e.InnerException).Number)
                {
                    case 1452:
                        return new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_IndexAttributesNotUniqueValues,
                                                                  string.Format(
                                                                      CResources.GetResourceString(
                                                                          "CEntityMD_IndexAttributesNotUnique",
                                                                          "CEntityMD - Attributes included in the Business Key '{0}' are not unique for entity: {1}. \n" +
                                                                          e.Message),
                                                                      "(" + string.Join(",", businessKeyColumns) + ")", sTableName), e);

                    case 2327:
                        return new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_InvalidColumnDataType,
                                                           string.Format(
                                                               CResources.GetResourceString(
                                                                   "CEntityMD_InvalidColumnDataType",
                                                                   "CEntityMD - Attributes included in the Business Key '{0}' have an invalid data type column for entity: {1}. \n" +
                                                                   e.Message),
                                                                   "(" + string.Join(",", businessKeyColumns) + ")", sTableName), e);
                }
            }

            return new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_IndexNotUnique,
                CResources.GetResourceString("CEntityMD_IndexNotUnique", "CEntityMD - Index parameters is not unique for this entity. \n" + e.Message), e);
        }

        /// <summary>
        /// Determines if the key attributes have changed
        /// </summary>
        /// <returns>Indication if the key attributes have changed</returns>
        private bool KeyAttribsChanged()
        {
            bool bRetVal = false;

            // Arrays of different lengths count as a change; otherwise the ids are compared
            // position by position, so a reordered key also counts as a change.
            if (m_arrKeyAttribs.Length != m_arrOldKeyAttribs.Length)
            {
                bRetVal = true;
            }
            else if (m_arrKeyAttribs.Length != 0)
            {
                for (int i = 0; i < m_arrKeyAttribs.Length; i++)
                {
                    if (m_arrKeyAttribs[i].Id != m_arrOldKeyAttribs[i].Id)
                    {
                        bRetVal = true;
                        break;
                    }
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Determines if the key attributes have changed
        /// </summary>
        /// <returns>Indication if the key attributes have changed</returns>
        private bool KeyAttribsChangedNew()
        {
            if (m_arrKeyAttribs.Length != m_arrOldKeyAttribs.Length)
            {
                return true;
            }

            if (m_arrKeyAttribs.Length != 0)
            {
                for (int i = 0; i < m_arrKeyAttribs.Length; i++)
                {
                    var currentAttrib = m_arrKeyAttribs[i];
                    if (currentAttrib.Id != m_arrOldKeyAttribs[i].Id)
                    {
                        return true;
                    }

                    // Only the current and previous external source of the same attribute are
                    // compared, ignoring case.
                    if (string.Compare(currentAttrib.ExternalSource, currentAttrib.OldExternalSource, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the Business Key attributes have changed
        /// </summary>
        /// <returns>Indication if the key attributes have changed</returns>
        private bool BizKeyAttribsChanged()
        {
            bool bRetVal = false;

            // Same rule as KeyAttribsChanged: a different length or any different id at the same
            // position is a change.
            if (m_arrBizKeyAttribs.Length != m_arrOldBizKeyAttribs.Length)
            {
                bRetVal = true;
            }
            else if (m_arrBizKeyAttribs.Length != 0)
            {
                for (int i = 0; i < m_arrBizKeyAttribs.Length; i++)
                {
                    if (m_arrBizKeyAttribs[i].Id != m_arrOldBizKeyAttribs[i].Id)
                    {
                        bRetVal = true;
                        break;
                    }
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Returns the new configuration for the key attributes
        /// </summary>
        /// <returns>Array of keys</returns>
        private string[] GetCompositeKeyColumns()
        {
            // Column names follow key order, which is the order used for the primary key.
            string[] keyColumns = new string[m_arrKeyAttribs.Length];
            for (int i = 0; i < m_arrKeyAttribs.Length; i++)
            {
                keyColumns[i] = m_arrKeyAttribs[i].Source;
            }

            return keyColumns;
        }

        /// <summary>
        /// Deletes the entity metadata
        /// </summary>
        /// <returns>Indication if the metadata was deleted</returns>
        private bool DeleteMetadata()
        {
            // A second delete on the same instance is rejected.
            if (m_bDeleted)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_AlreadyDeleted,
                                                                  CResources.GetResourceString("CEntityMD_AlreadyDeleted", "CEntityMD - Entity already deleted"));
            }

            // Call database                 
            CEntityDA.DeleteEntityMetadata(m_idEntity, (Util.PrirenorInfoUtil.GetDataBaseBuild() > 38));


            m_bDeleted = true;

            return true;
        }

        /// <summary>
        /// Creates a new attribute given its name, data type and source; no max length has been specified,
        /// so attribute will get the datatype default max length (if it exists)
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="sDisplayName">Attribute's display name</param>
        /// <param name="sDescription">Attribute's description</param>
        /// <param name="sHelpText">Attribute's help text</param>
        /// <param name="eType">Attribute's type</param>
        /// <param name="iMaxLength">Attribute max length</param>
        /// <param name="sSource">Attribute's source</param>		
        /// <param name="idEntRelated">idEntRelated</param>
        /// <param name="iDisplayOrder">iDisplayOrder</param>
        /// <param name="Prirenor.Metadata.ECM.EcmContentType">Ecm Attribute</param>
        /// <returns>The created attribute metadata object</returns>						
        public CAttributeMD AddAttribute(CAttributeMD oAttr)
        {
            // Unlike the other overloads, this one passes on the attribute's localizable setting.
            return InternalAddAttribute(oAttr.Name, oAttr.DisplayName, oAttr.Description, oAttr.HelpText, oAttr.AttributeType, oAttr.MaxLength, oAttr.Source, oAttr.IdRelatedEntity, oAttr.DisplayOrder, oAttr.ECMAttribData, (oAttr.DefaultValue != null ? oAttr.DefaultValue.ToString() : null), oAttr.Localizable);
        }

        private CAttributeMD InternalAddAttribute(string sName, string sDisplayName, string sDescription, string sHelpText, IAttributeTypeMD attributeType, int iMaxLength, string sSource, int idEntRelated, int iDisplayOrder, Prirenor.Metadata.ECM.EcmContentType newEcmAttrib, string defaultValue, bool? localizable = null)
        {
			// Associated-user attributes are never created through this method; the call returns
			// null instead of throwing.
			if (attributeType.AttributeType == Prirenor.DA.Defs.EAttributeType.attUser)
            {
                return null;
            }

            CEntity oEntity = CEntityManager.GetEntity(m_idEntity);

            // Name, source and display name must all be free among this entity's attributes, and
            // the name and display name among its facts.
            if (m_oAttributeDA.ExistsAttrName(this.m_idEntity, sName, sSource, sDisplayName))
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_NotUniqueName,
                                                                  string.Format(CResources.GetResourceString("CEntityMD_NotUniqueName", "CEntityMD - Attribute name: {0} or source: {1} is not unique for entity {2}."), sName, sSource, oEntity.Name));
            }

            if (m_oFactDA.ExistsFactName(this.m_idEntity, sName, sDisplayName))
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_AttributeNameAlreadyInUseInFact,
                                                                  string.Format(CResources.GetResourceString("CEntityMD_AttributeNameAlreadyInUseInFact", "CEntityMD - Attribute name {0} already in use in a fact for entity {1}."), sName, oEntity.Name));
            }

            // Attributes are loaded before the new one is added, so a later load does not
            // overwrite the in-memory tables.
            if (!m_bAttributesLoaded)
                GetAttributesMetaData();

            //Create the attribute and add to entity class
            CAttributeMD oNewAttribute = new CAttributeMD(this);
            
                oNewAttribute.Name = sName;
                oNewAttribute.DisplayName = sDisplayName;
                oNewAttribute.Description = sDescription;
                oNewAttribute.HelpText = sHelpText;
                oNewAttribute.AttributeType = attributeType;
                oNewAttribute.MaxLength = iMaxLength;
                oNewAttribute.Source = sSource;
                oNewAttribute.InternalIdEntity = this.m_idEntity;
                oNewAttribute.IdRelatedEntity = idEntRelated;
                // The changed flag is cleared because the attribute is written directly by this
                // method rather than by a later Update.
                oNewAttribute.InternalChanged = false;
                oNewAttribute.DisplayOrder = iDisplayOrder;
                oNewAttribute.DefaultValue = defaultValue;

                // Setting ECM repository attributed
                
                if ((attributeType.AttributeType == Prirenor.DA.Defs.EAttributeType.att_ECM) && (newEcmAttrib != null) && (newEcmAttrib.ParentId != null))
                    oNewAttribute.ECMAttribData = newEcmAttrib;
                else
                    oNewAttribute.ECMAttribData = null;

                //When an attribute its created or added, excludeFromExternalSource its TRUE per defautl
                oNewAttribute.ExcludeFromExternalSource = true;    
            

            // Create attribute in entity source
            if (m_eType == Prirenor.Interfaces.Entities.EntityType.Master)
                CEntityDA.AddColumnToEntityTable(oNewAttribute.QuotedSource, ((IInternalAttributeTypeMD)attributeType).DBDataType, attributeType.CalculateMaxLengthBytes(iMaxLength), CEMUtil.GetClosedItemsTable(m_sSource, m_eType), true);

            // Always add in the original entity source
            CEntityDA.AddColumnToEntityTable(oNewAttribute.QuotedSource, ((IInternalAttributeTypeMD)attributeType).DBDataType, attributeType.CalculateMaxLengthBytes(iMaxLength), m_sSource, true);

            //Index attribute if it relates another entity                 
            if (m_eType != Prirenor.Interfaces.Entities.EntityType.Master && idEntRelated > 0)
                m_oFactDA.CreateFactIndex(oEntity.Source, oNewAttribute.Source, false);


            // Create the GUID attrib
            oNewAttribute.GuidAttrib = System.Guid.NewGuid();

            //Add to migration tables	
            oNewAttribute.InternalId = m_oAttributeDA.AddAttributeMetadata(oNewAttribute, defaultValue);

            //Add localized metadata
            oNewAttribute.Localizable = localizable;


            m_htAttributes.InternalAdd(sName, oNewAttribute);
            m_htAttributesID.InternalAdd(oNewAttribute.Id, oNewAttribute);            

            // Write only if something is useful to avoid a DataPackageVersion timestamp increase.
            // In this way we avoided the timestamp increase on new explorer entity and fact creation, because with our internal crossEntity replication rules all this actions are useless for real cross database replication. (Because our relational replication over a metadata structure) 
            // 1. This treatment doesn't need CrossDataBase Replication.
            // 2. Doesn't make UIRegration over access to a database. 
            CCacheManager.NotRemovableCache.Remove("EE", this.m_idEntity.ToString());
            CCacheManager.NotRemovableCache.Remove("EAM", "*");

            // Save to migration tables
            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Save((IMigratorObject)oNewAttribute.GetRelationalObject());

            return oNewAttribute;
        }

        /// <summary>
        /// Deletes an attribute given its id or name
        /// </summary>
        /// <param name="sName">Attribute name</param>
        /// <param name="idAttrib">Attribute id</param>
        /// <returns>True/False</returns>
        private bool InternalDeleteAttribute(string sName, int idAttrib)
        {
            if (!m_bAttributesLoaded)
                GetAttributesMetaData();

            bool isUser;
            CAttributeMD oAttribute;
            // The two new tables are replaced at once below; only the references matter.
            CAttributesMDHashTable htaTemp = new CAttributesMDHashTable();
            CAttributesMDHashTable htaTempIDS = new CAttributesMDHashTable();

            htaTemp = m_htAttributes;
            htaTempIDS = this.m_htAttributesID;

            if (!String.IsNullOrEmpty(sName))
            {
                // A name found among associated-user attributes switches the lookup to those
                // tables.
                if (htAttributesAssociatedUser.Contains(sName))
                {
                    htaTemp = htAttributesAssociatedUser;
                    htaTempIDS = htAttributesAssociatedUserID;
                }
            }

            //Get attribute
            try
            {
                // An empty name uses the id; an id of 0 or less with an empty name yields null,
                // and the null check below turns that into "attribute not found".
                oAttribute = sName.Length > 0 ? htaTemp[sName] : idAttrib > 0 ? htaTempIDS[idAttrib] : null;
                isUser = (oAttribute.AttributeType.AttributeType == Prirenor.DA.Defs.EAttributeType.attUser);
            }
            catch (System.NullReferenceException exNull)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_AttributeNotFound,
                                                                  CResources.GetResourceString("CEntityMD_AttributeNotFound", "CEntityMD - Attribute not found."), exNull);
            }

            // Remove default value if exists
            if (oAttribute.IsUsed() == false)
            {
                if (!UtilCommons.IsNull(oAttribute.DefaultValue))
                {
                    if (!isUser)
                    {
                        // The default value is cleared and saved before the column is dropped.
                        m_htAttributes[oAttribute.Name].DefaultValue = null;
                        m_htAttributes[oAttribute.Name].Update();
                    }
                    else
                    {
                        this.htAttributesAssociatedUser[oAttribute.Name].DefaultValue = null;
                        this.htAttributesAssociatedUser[oAttribute.Name].Update();
                    }
                }

                // Delete attribute from closed items table if necessary
                if (m_eType == Prirenor.Interfaces.Entities.EntityType.Master)
                    CEntityDA.DeleteColumnInEntityTable(oAttribute.QuotedSource, CEMUtil.GetClosedItemsTable(m_sSource, m_eType));

                //Delete related attribute data, if any
                CEntityDA.DeleteRelatedAttribData(oAttribute.Id);

                //Drop previous index if any (which name was auto-generated, so this function suits nicely)
                m_oFactDA.DeleteFactIndex(m_sSource, oAttribute.Source);

                //Delete attributes from hashtable
                if (!isUser)
                {
                    // Delete attribute from the original table
                    CEntityDA.DeleteColumnInEntityTable(htaTemp[oAttribute.Name].QuotedSource, this.m_sSource);

                    //Remove it
                    m_htAttributes[oAttribute.Name].Dispose();
                    m_htAttributes.InternalRemove(oAttribute.Name);
                    m_htAttributesID.InternalRemove(oAttribute.Id);
                }
                else
                {
                    //Remove it
                    htAttributesAssociatedUser[oAttribute.Name].Dispose();
                    htAttributesAssociatedUser.InternalRemove(oAttribute.Name);
                    htAttributesAssociatedUserID.InternalRemove(oAttribute.Id);
                }

                //Finally, call database		
                bool bResult = m_oAttributeDA.DeleteAttributeMetadata(oAttribute.Id);

                // Write only if something is useful to avoid a DataPackageVersion timestamp increase.
                // In this way we avoided the timestamp increase on new explorer entity and fact creation, because with our internal crossEntity replication rules all this actions are useless for real cross database replication. (Because our relational replication over a metadata structure) 
                // 1. This treatment doesn't need CrossDataBase Replication.
                // 2. Doesn't make UIRegration over access to a database. 
                CCacheManager.NotRemovableCache.Remove("EE", this.m_idEntity.ToString());
                CCacheManager.NotRemovableCache.Remove("EAM", "*");

                //Find attrib guid
                if (Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.ExistsById<Prirenor.Metadata.Entities.Attrib>(oAttribute.GuidAttrib))
                {
                    //Delete attribute from migration tables
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Delete(oAttribute.GuidAttrib);
                }

                return bResult;
            }
            return false;

        }

        /// <summary>
        /// Creates a new fact given its name and entity it relates to. This fuction should only be used in
        /// scenarios where the entity has been previously saved to (at least) database. Otherwise, fact
        /// would have no table (named Source) created and an exception will raise.
        /// The new fact is also attached to the entity for later utilization.
        /// </summary>
        /// <param name="sName">Fact name</param>
        /// <param name="sDisplayName">Fact's display name</param>
        /// <param name="eRelationType">Entity relation type for fact</param>
        /// <param name="sSource">Fact's source; if this is a nonstandard or many to many fact (e.g. tree-like structures),
        /// it is recommended that this string has at least the same character count as the entity having this fact
        /// for optimal table naming</param>
        /// <param name="idRightEntity">Unique identifier of entity that is related</param>
        /// <param name="enableMMFactLog">Identifies whether MxM Fact Log should be generated or not</param>
        /// <param name="isBidirectional">Identifies whether MxM fact is bidirectional</param>
        /// <param name="parentRelation">Relation that defines this fact</param>
        /// <returns>The fact object</returns>		
        private CFactMD InternalAddFact(string sName, string sDisplayName, FactRelationType eRelationType, string sSource, int idRightEntity, bool enableMMFactLog, bool isBidirectional, CFactMD parentRelation, string nameFactDestinationOrigin, bool isVisible)
        {
            // The fact name and display name must be free among both facts and attributes of this
            // entity.
            if (m_oFactDA.ExistsFactName(m_idEntity, sName, sDisplayName))
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_FactNotUnique,
			                  CResources.GetResourceString("CEntityMD_FactNotUnique", "CEntityMD - Fact name is not unique for this entity."));
            }

            if (m_oAttributeDA.ExistsAttrName(m_idEntity, sName, null, sDisplayName))
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_FactNameAlreadyInUseInAttribute,
			                  CResources.GetResourceString("CEntityMD_FactNameAlreadyInUseInAttribute", "CEntityMD - Fact name already in use in an attribute for this entity"));
            }

            // Facts are loaded before the new one is added, so a later load does not overwrite it.
            if (!m_bFactsLoaded)
                GetFactsMetadata();

            //Create CFactMD object and add to fact class
            CFactMD oNewFact = new CFactMD();
            oNewFact.Name = sName;
            oNewFact.DisplayName = sDisplayName;
            oNewFact.RelationType = eRelationType;
            // An empty source is stored as null.
            oNewFact.Source = !UtilCommons.IsEmpty(sSource) ? sSource : null;
            oNewFact.InternalIdLeftEntity = m_idEntity;
            oNewFact.IdRightEntity = idRightEntity;
            oNewFact.NameFactDestinationOrigin = nameFactDestinationOrigin;

            //Set this properties when they are MxM Facts
            if (eRelationType == FactRelationType.Multiple_Multiple)
            {
                oNewFact.IsMMFactLogEnabled = enableMMFactLog;
                oNewFact.IsMxMBidirectional = isBidirectional;
                oNewFact.ParentFact = parentRelation;
            }

            oNewFact.IsVisible = isVisible;

            // The fact is written before it goes into the tables, because its id is assigned by
            // that write.
            oNewFact.Update();

            //Relacionar por nombre
            if (m_htFacts.ContainsKey(sName))
                m_htFacts.InternalRemove(sName);

            m_htFacts.InternalAdd(sName, oNewFact);

            //Remover de la lista por Id si existiera (muy improbable que exista primero)
            if (m_htFactsID.ContainsKey(oNewFact.Id))
                m_htFactsID.InternalRemove(oNewFact.Id);

            m_htFactsID.InternalAdd(oNewFact.Id, oNewFact);


            // Write only if something is useful to avoid a DataPackageVersion timestamp increase.
            // In this way we avoided the timestamp increase on new explorer entity and fact creation, because with our internal crossEntity replication rules all this actions are useless for real cross database replication. (Because our relational replication over a metadata structure) 
            // 1. This treatment doesn't need CrossDataBase Replication.
            // 2. Doesn't make UIRegration over access to a database. 
            CCacheManager.NotRemovableCache.Remove("EE", this.m_idEntity.ToString());
            CCacheManager.NotRemovableCache.Remove("EAM", "*");

            // Save to migration tables
            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Save((IMigratorObject)oNewFact.GetRelationalObject());


            return oNewFact;
        }

        /// <summary>
        /// Deletes a fact given its id
        /// </summary>
        /// <param name="sName">Fact name</param>
        /// <param name="idFact">Fact id</param>
        /// <param name="bRemoveRelatedEntityInAttrib">If related entity attribute must be romeved</param>
        /// <returns>True/False</returns>
        private bool InternalDeleteFact(string sName, int idFact, bool bRemoveRelatedEntityInAttrib)
        {
            if (!m_bFactsLoaded)
                GetFactsMetadata();

            int iFactId;
            String sFactName;
            CFactMD oFactRemove;

            //Get fact
            try
            {
                // Either the name or the id is used; a name or id that is not in the tables gives
                // a null reference, which is reported as "fact not found".
                iFactId = (sName.Length > 0 ? m_htFacts[sName].Id : idFact);
                sFactName = (idFact > 0 ? m_htFactsID[idFact].Name : sName);
            }
            catch (System.NullReferenceException exNull)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_FactNotFound,
                                                                  CResources.GetResourceString("CEntityMD_FactNotFound", "CEntityMD - Fact not found."), exNull);
            }

            // The fact is read by name from the name-keyed table; a fact stored only under its id
            // would not be found.
            oFactRemove = m_htFacts[sFactName];
            // Delete only if necessary
            if (oFactRemove.IsUsed() == false)
            {
                //Update database
                oFactRemove.RelationType = FactRelationType.None;
                oFactRemove.Update();

                //Finally, call database		
                bool bResult = m_oFactDA.DeleteFactMetadata(iFactId);
                oFactRemove.Dispose();

                //Delete fact from hashtable				
                m_htFacts.InternalRemove(sFactName);
                m_htFactsID.InternalRemove(iFactId);

                // Write only if something is useful to avoid a DataPackageVersion timestamp increase.
                // In this way we avoided the timestamp increase on new explorer entity and fact creation, because with our internal crossEntity replication rules all this actions are useless for real cross database replication. (Because our relational replication over a metadata structure) 
                // 1. This treatment doesn't need CrossDataBase Replication.
                // 2. Doesn't make UIRegration over access to a database. 
                CCacheManager.NotRemovableCache.Remove("EE", this.m_idEntity.ToString());
                CCacheManager.NotRemovableCache.Remove("EAM", "*");

                // Replication deletion
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Delete(oFactRemove.GuidFact);

                return bResult;
            }
            return false;
        }

        /// <summary>
        /// Finds the name and id of the attribute that relates this entity with its parent
        /// </summary>
        private void FindParentEntityAttribute()
        {
            // Only the first attribute pointing at the parent entity is used. Without a parent, or
            // with no matching attribute, the cached name stays null and the id 0, so each access
            // searches again.
            if (m_idParentEntity > 0)
            {
                IDictionaryEnumerator oAttributeEnum = Attributes.GetEnumerator();
                while (oAttributeEnum.MoveNext())
                {
                    CAttributeMD oAttribute = (CAttributeMD)oAttributeEnum.Value;
                    if (oAttribute.IdRelatedEntity == m_idParentEntity)
                    {
                        this.m_idParentEntityAttribute = oAttribute.Id;
                        this.m_sParentEntityAttribute = oAttribute.Name;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Set the atributes default value to null
        /// </summary>
        /// <param name="attributes"></param>
        private void SetDefaultValue(CAttributesMDHashTable attributes)
        {
            // Only the in-memory values are cleared; nothing is saved here.
            foreach (CAttributeMD oAttribute in attributes.Values)
            {
                if (!UtilCommons.IsNull(oAttribute.DefaultValue))
                    oAttribute.DefaultValue = null;
            }
        }

        /// <summary>
        /// dispose the attributes 
        /// </summary>
        /// <param name="attributes"></param>
        private void DisposeAttrib(CAttributesMDHashTable attributes)
        {
            foreach (CAttributeMD oAttribute in attributes.Values)
            {
                oAttribute.Dispose();
            }
            // The table is cleared after disposal so that no disposed attribute stays reachable.
            attributes.Clear();
        }

        private void DeleteAttribute(Hashtable attributes)
        {
            // InternalDeleteAttribute removes entries from the attribute tables while this loop
            // enumerates a table's values.
            foreach (CAttributeMD oAttribute in attributes.Values)
            {
                InternalDeleteAttribute(oAttribute.Name, -1);
                oAttribute.Dispose();
            }
        }

        /// <summary>
        /// Retrieve the facts given an enity
        /// </summary>
        /// <param name="currentEntity"></param>
        private void LoadFacts(int currentEntity)
        {
            foreach (DataRow row in CEntityDA.GetEntityFactsMD(currentEntity).Rows)
            {
                CFactMD oFact = new CFactMD(row);

                // When several rows share a name, the first one keeps the name entry while every
                // fact is added by id.
                if (!m_htFacts.ContainsKey(oFact.Name))
                    m_htFacts.InternalAdd(oFact.Name, oFact);

                // InternalAdd by id is not guarded, so a duplicate id across the loaded entities
                // would be added twice.
                m_htFactsID.InternalAdd(oFact.Id, oFact);
            }
        }

        internal void AddStakeHolderAttribute()
        {
            CEntity oEntity = CEntityManager.GetEntity(m_idEntity);

            // The associatedUser name, source and display name must all be free before the
            // stakeholder attribute is added.
            if (m_oAttributeDA.ExistsAttrName(this.m_idEntity, "associatedUser", "associatedUser", "associatedUser"))
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_NotUniqueName,
                                                                  string.Format(CResources.GetResourceString("CEntityMD_NotUniqueName", "CEntityMD - Attribute name: {0} or source: {1} is not unique for entity {2}."), "associatedUser", "associatedUser", oEntity.Name));
            }

            // An existing workflow user attribute, if set through
            // SetWFUserAttributeForStakeHolder, is converted in place; otherwise a new one is
            // created.
            CAttributeMD oUserAttrib = _wfUserAttributeForStakeholder == null ? CreateStakeHolderAttribute() : ConvertWFUserToStakeHolderAttribute();

            htAttributesAssociatedUser.InternalAdd("associatedUser", oUserAttrib);
            htAttributesAssociatedUserID.InternalAdd(oUserAttrib.Id, oUserAttrib);

            // Save to migration tables
            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service.Save((IMigratorObject)oUserAttrib.GetRelationalObject());
        }

        private CAttributeMD CreateStakeHolderAttribute()
        {
            //Create the attribute and add to entity class
            CAttributeMD  oNewAttribute = new CAttributeMD(this);

            oNewAttribute.Name = "associatedUser";
            oNewAttribute.DisplayName = "associatedUser";
            oNewAttribute.Description = "";
            oNewAttribute.HelpText = "";
            oNewAttribute.AttributeType = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(Prirenor.DA.Defs.EAttributeType.attUser);
            oNewAttribute.Source = "associatedUser";
            oNewAttribute.InternalIdEntity = this.m_idEntity;
            // A related entity id of 1 marks the user reference for this attribute.
            oNewAttribute.IdRelatedEntity = 1; //handle it as a special case for users
            // Display order -1 is used for this built-in attribute, in the created one and in the
            // converted one.
            oNewAttribute.DisplayOrder = -1;
            oNewAttribute.ExcludeFromExternalSource = true;

            // Create the GUID attrib
            oNewAttribute.GuidAttrib = System.Guid.NewGuid();

            //Add to migration tables
            oNewAttribute.InternalId = m_oAttributeDA.AddAttributeMetadata(oNewAttribute, null);
            return oNewAttribute;
        }

        private CAttributeMD ConvertWFUserToStakeHolderAttribute()
        {
            _wfUserAttributeForStakeholder.Name = "associatedUser";
            _wfUserAttributeForStakeholder.DisplayName = "associatedUser";
            _wfUserAttributeForStakeholder.AttributeType = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(Prirenor.DA.Defs.EAttributeType.attUser);
            _wfUserAttributeForStakeholder.Source = "associatedUser";
            _wfUserAttributeForStakeholder.DisplayOrder = -1;
            _wfUserAttributeForStakeholder.ExcludeFromExternalSource = true;

            // The existing attribute keeps its id; only its metadata row is rewritten.
            m_oAttributeDA.UpdateAttributeMetadata(_wfUserAttributeForStakeholder.Id, _wfUserAttributeForStakeholder, null);
            return _wfUserAttributeForStakeholder;
        }

        internal void GetFactsMetadata()
        {
            int iRelatedEntityId = this.m_idEntity;

            // An unsaved entity with id 0 still loads facts once for id 0; the loop below never
            // runs for it.
            if (iRelatedEntityId == 0)
            {
                LoadFacts(iRelatedEntityId);
            }

            // Facts of the whole extend chain are loaded, following Extend until it is 0. A chain
            // that returns to an earlier entity would never end.
            while (iRelatedEntityId != 0)
            {
                //extend
                LoadFacts(iRelatedEntityId);
                iRelatedEntityId = UtilCommons.NullToInt(DataContext.Entities.GetEntityById(iRelatedEntityId).Extend, 0);

            }

            m_bFactsLoaded = true;
        }

        /// <summary>
        /// Updates the metadata for the entity
        /// </summary>
        /// <returns>Indicates if the update was successful</returns>
        internal bool UpdateMetadata()
        {
            // The checks before the write repeat the property rules, because fields can also be
            // set directly inside the assembly.
            if (m_bDeleted)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_AlreadyDeleted,
			                  CResources.GetResourceString("CEntityMD_AlreadyDeleted", "CEntityMD - Entity already deleted"));
            }

            if (m_bAdministrable && m_eType != Prirenor.Interfaces.Entities.EntityType.Parameter)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityDA_Administrable,
			                  CResources.GetResourceString("CEntityDA_Administrable", "CEntityDA - Only parameter Entities could be administrable."));
            }

            // Validate Entity type and content
            if (m_eType == Prirenor.Interfaces.Entities.EntityType.Master && m_eContentType != EntityContentType.Data)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_MasterContentType,
			                  CResources.GetResourceString("CEntityMD_MasterContentType", "CEntityMD - Master Entities must have content type Data."));
            }


            // Validate Type and IsProcessEntity value
            if (m_eType != m_eOldType)
                CEntityDA.IsValidTypeChange(this.m_idEntity, this.m_eType);           
 
            // When the type change is not allowed, nothing is written and the error below is
            // thrown.
            if (CEMUtil.CanConvertEntityType(m_eOldType, m_eType))
            {
                //Update old metadata
    	        CEntityDA.UpdateEntityMetadata(this.m_extend,
                    this.m_idEntity, m_sOldName, m_sName, m_sDisplayName, m_sDescription,
                    this.m_eOldType, m_eType, this.m_eOldSourceType, m_eSourceType,
                    m_sOldSrc, m_sSource, m_sOldEntityKeySource, m_sEntityKeySource, m_sOldSurrogateKey, m_sSurrogateKey, m_idParentEntity,
                    m_sDisplayAttrib, m_bAdministrable, m_eContentType, m_bLogged);

                //Create _wf_user attribute if the entity is process
                if(m_eOldType != Prirenor.Interfaces.Entities.EntityType.Application && m_eType == Prirenor.Interfaces.Entities.EntityType.Application)
                {
                    //Call to migrate this new field
                    this.AddStakeHolderAttribute();
                }

                //Update old values
                m_sOldName = m_sName;
                m_sOldSrc = m_sSource;
                m_eOldSourceType = m_eSourceType;
                m_eOldType = m_eType;
                m_sOldEntityKeySource = m_sEntityKeySource;

                return true;
            }

            string errorMessage = string.Format(CResources.GetResourceString("CEntityDA_CannotChangeEntityType", "Cannot change entity type '{0}' to '{1}'."),
            CResources.GetResourceString(string.Format("EntityType_{0}", this.m_eOldType.ToString()), this.m_eOldType.ToString()),
            CResources.GetResourceString(string.Format("EntityType_{0}", this.m_eType.ToString()), this.m_eType.ToString()));

            throw new CEntityManagerException(BaseApplicationException.ENumberError.GEN_ERROR_CANNOT_CHANGE_TYPE, errorMessage);
        }

        /// <summary>
        /// Updates the entity advanced metadata, if necessary:
        /// 	m_bCascadeUpdate, m_bCascadeDelete
        /// </summary>
        /// <returns>Indication if the update was successful</returns>
        internal bool UpdateAdvanced()
        {
            if (m_bDeleted)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_AlreadyDeleted,
                                                                  CResources.GetResourceString("CEntityMD_AlreadyDeleted", "CEntityMD - Entity already deleted"));
            }

            // The instance count is read before any key change, since the rebuild path depends on
            // whether rows exist.
            bool entityHasData = CEntityManager.GetEntity(this.m_idEntity).InstanceCount > 0;

            // The business key logic selector decides which rebuild path runs; both update
            // advanced metadata and XML metadata.
            EBusinessKeyType businessKeyType = BusinessKeyLogicSelector.GetBusinessKeyLogic();
            if (businessKeyType == EBusinessKeyType.LegacyBusinessKey)
            {
                this.OldUpdateAdvanced(entityHasData);
            }
            else
            {
                this.NewUpdateAdvanced(entityHasData);
            }

            // Always true; failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// Loads the attributes of this entity
        /// </summary>		
        internal void GetAttributesMetaData()
        {
            bool bCompositeKey = false;

            // Nothing is loaded for an unsaved entity or one without a source, and the loaded flag
            // stays false, so each access tries again.
            if (m_idEntity > 0 && m_sSource.Length > 0)
            {
                CEntityMD oEntity = this;
                while (true)
                {
                    // While the source is being renamed, the old name is used, because the
                    // physical table still has that name until the update is applied.
                    string sTempSource = string.Compare(oEntity.m_sSource, oEntity.m_sOldSrc, true) != 0 ? oEntity.m_sOldSrc : oEntity.m_sSource;
                    DataTable dtTemp = CEntityDA.GetEntityAttributes(oEntity.Id, sTempSource, oEntity.m_sSurrogateKey);   
                    
                    // Get attrib array
                    if (dtTemp.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTemp.Rows)
                        {
                            // Rows with an id of 0 or less describe the surrogate key column
                            // instead of an attribute.
                            if (Convert.ToInt32(row["idAttrib"]) > 0)
                            {
                                CAttributeMD oAttribute = new CAttributeMD(row, this);
                                oAttribute.InternalChanged = false;

                                // Associated-user attributes are kept in their own tables, apart
                                // from regular attributes.
                                if (oAttribute.AttributeType.AttributeType != Prirenor.DA.Defs.EAttributeType.attUser)
                                {
                                    // A name or id already loaded from this entity wins over the
                                    // same one found further up the extend chain.
                                    if (!m_htAttributes.Contains(oAttribute.Name))
                                        m_htAttributes.InternalAdd(oAttribute.Name, oAttribute);

                                    if (!m_htAttributesID.Contains(oAttribute.Id))
                                        m_htAttributesID.InternalAdd(oAttribute.Id, oAttribute);
                                }
                                else
                                {
                                    if (!htAttributesAssociatedUser.Contains(oAttribute.Name))
                                        htAttributesAssociatedUser.InternalAdd(oAttribute.Name, oAttribute);

                                    if (!htAttributesAssociatedUserID.Contains(oAttribute.Id))
                                        htAttributesAssociatedUserID.InternalAdd(oAttribute.Id, oAttribute);
                                }
                            }
                            else
                            {
                                //Get entity key type from source definition (only valid for source entities)
                                m_eKeyType = row["DATA_TYPE"].ToString() != "" ? CEMUtil.GetEntityKeyType(row) : EntityKeyType.NoSurrogateOrCompositeKey;

                                //Get entity key data type from source definition (only valid for source entities)
                                m_eKeyTypeReal = row["DATA_TYPE"].ToString() != "" ? CDAUtil.GetProviderType(row["DATA_TYPE"].ToString(), row["CHARACTER_MAXIMUM_LENGTH"], row["NUMERIC_PRECISION"], row["NUMERIC_SCALE"]) : EDataType.Boolean;
                                bCompositeKey = true;
                            }
                        }
                    }
                    dtTemp.Dispose();
                    // The extend chain is followed until an entity has no extend. Attributes from
                    // extended entities are built with this entity as their owner.
                    if (oEntity.m_extend == 0)
                        break;
                    else
                        oEntity = new CEntityMD("", oEntity.m_extend);
                    
                }

                

                // If surrogate key not in attrib array, get composite key array
                //EntityKeyType.CompositeKey or EntityKeyType.SurrogateKeyInCompositeKeyTable
                if (!bCompositeKey)
                    GetCompositeKeyMetaData();

                m_bAttributesLoaded = true;
            }
        }

        /// <summary>
        /// Determines compositekey metadata information for the entity
        /// </summary>	
        private void GetCompositeKeyMetaData()
        {
            DataTable dtTemp = null;

            try
            {
                dtTemp = CEntityDA.GetEntityKeyAttribs(m_idEntity);
                if (dtTemp.Rows.Count == 0)
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CEntityMD_NoCompositeKey,
                                                                  string.Format(CResources.GetResourceString("CEntityMD_NoCompositeKey", "CEntity (Id {0}) - No composite key metadata found for entity."), m_idEntity));
                }
                else
                {
                    m_arrKeyAttribs = new CAttributeMD[dtTemp.Rows.Count];
                    int index = 0;
                    foreach (DataRow row in dtTemp.Rows)
                    {
                        // Key attribute ids are looked up in the id table, so all attributes must
                        // be loaded first; an unknown id leaves a null entry.
                        m_arrKeyAttribs[index++] = m_htAttributesID[Convert.ToInt32(row["idAttrib"])];
                    }
                    // The loaded key becomes the baseline for change detection.
                    m_arrOldKeyAttribs = (CAttributeMD[])m_arrKeyAttribs.Clone();
                    m_eKeyType = EntityKeyType.SurrogateKeyInCompositeKeyTable;
                }
            }
            finally
            {
                if (dtTemp != null) dtTemp.Dispose();
            }
        }

        /// <summary>
        /// Updates the attributes for this entity
        /// </summary>
        /// <returns>A boolean value indicating if the update was successful</returns>
        internal bool UpdateAttributes()
        {
            //Loop through attributes; update if any changes
            foreach (CAttributeMD oAttribute in m_htAttributes.Values)
            {
                if (oAttribute.Changed)
                    oAttribute.Update();
            }

            return true;
        }

        /// <summary>
        /// Update metadata facts
        /// </summary>
        internal bool UpdateFacts()
        {
            //Loop through facts; update if any changes
            foreach (CFactMD oFact in m_htFacts.Values)
            {
                if (oFact.Changed)
                    oFact.Update();
            }

            return true;
        }

        /// <summary>
        /// Separate locks let assembly classes, providers and assemblies load in parallel without
        /// blocking one another.
        /// </summary>
        private static readonly object _lockObjectAssemblyClass = new object();

        private static readonly object _lockObjectProvider = new object();

        private static readonly object _lockObjectAssembly = new object();

        #region IMetadataEntity implementation
        int IMetadataEntity.Id
        {
            get { return this.Id; }
        }

        [StringLength(50)]
        string IMetadataEntity.Name
        {
            get { return this.Name; }
        }

        [StringLength(50)]
        string IMetadataEntity.Source
        {
            get { return this.Source; }
        }

        string IMetadataEntity.EntityKeySource
        {
            get { return this.EntityKeySource; }
        }

        [StringLength(28)]
        string IMetadataEntity.SurrogateKey
        {
            get { return this.SurrogateKey; }
        }

        /// <summary>
        /// Reading this property always throws.
        /// </summary>
        object IMetadataEntity.SurrogateKeyValue
        {
            get { throw new NotSupportedException(); }
        }

        EntityKeyType IMetadataEntity.SurrogateKeyType
        {
            get { return this.SurrogateKeyType; }
        }

        BusinessKeyMetadata IMetadataEntity.BusinessKeyMetadata
        {
            get
            {
                // Reading Attributes forces the attribute load, so KeyAttributes is filled before
                // it is used.
                var value = this.Attributes;
                return this.BuildBusinessKeyMetadata(this.KeyAttributes);
            }
        }

        IMetadataAttribute[] IMetadataEntity.KeyAttributesMetadata
        {
            get
            {
                var value = this.Attributes;
                return this.KeyAttributes.Select(keyAttrib => keyAttrib).ToArray();
            }
        }

        string[] IMetadataEntity.KeyAttributeColumns
        {
            get
            {
                var value = this.Attributes;
                return this.KeyAttributes.Select(keyAttrib => keyAttrib.Source).ToArray();
            }
        }

        Entity.ExternalSourceProperties.IExternalSourceProperties IMetadataEntity.ExternalSourceProperties
        {
            get { throw new NotSupportedException(); }
        }

        bool IMetadataEntity.IsVirtual
        {
            // An entity counts as virtual only when its source is external and it is replicated.
            get { return this.SourceType == EntitySourceType.ExternalSource && this.EntReplicated; }
        }

        bool IMetadataEntity.Replicated
        {
            get { return this.EntReplicated; }
        }

        Prirenor.Interfaces.Entities.EntityType IMetadataEntity.Type
        {
            get { return this.Type; }
        }

        EntitySourceType IMetadataEntity.SourceType
        {
            get { return this.SourceType; }
        }

        bool IMetadataEntity.ClosedInstancesTable
        {
            get { throw new NotSupportedException(); }
        }

        string IMetadataEntity.UnquoteDBNameOnExternalSource(string externalSource)
        {
            throw new NotSupportedException();
        }
        #endregion
    };
}
