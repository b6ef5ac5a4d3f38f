/*
 * Checks that a virtualization provider and an entity's virtualization class can be built from
 * stored metadata and then exercises the provider's connection and transaction calls; it also
 * builds an XML change log as a tree of nodes keyed by dotted attribute paths. CVirtualTest loads
 * the provider through the metadata manager (GetProvider) and the entity from a database row
 * (GetEntityData), either of which sets a shared loaded flag. The Test methods then create the
 * provider data access object from the cached names and metadata, call into it, and release it
 * through ReleaseProviderVirtualDA. CXPathLogXml walks each path in addElement, creates or reuses
 * child nodes, resolves list references to display values, stores one XML value tag per attribute,
 * and ToString renders the tree recursively.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.Metadata.Provider;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.Injection;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata;
using Prirenor.UtilCommon;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Assembly;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager{

    /// <summary>
    /// Tests the configuration of virtualization providers and entities
    /// </summary>
    public class CVirtualTest
    {
        /// <summary>
        /// Guards Dispose so the provider data access object is released at most once through this
        /// path.
        /// </summary>
        protected bool m_bDisposed = false;

        /// <summary>
        /// These three ids are filled by GetProvider and overwritten by GetEntityData; Guid.Empty
        /// means "not defined" and is what the Test methods check before building any class.
        /// </summary>
        private Guid _guidProvider = Guid.Empty;
        private Guid _guidAssembly = Guid.Empty;
        private Guid _guidClass = Guid.Empty;

        /// <summary>
        /// Store Provider Name
        /// </summary>
        private string m_sProviderName;
        /// <summary>
        /// Store Assembly Provider Name
        /// </summary>
        private string m_sAssemblyProviderName;
        /// <summary>
        /// Store Class Provider Name
        /// </summary>
        private string m_sClassProviderName;
        /// <summary>
        /// Store Provider Metadata
        /// </summary>
        private Dictionary<string, string> m_sProviderMetadata;
        /// <summary>
        /// Provider custom properties converted by CEMUtil.GetMetadataFromXML; passed as-is to the
        /// class factory and turned into a string dictionary for Init.
        /// </summary>
        private HybridDictionary m_htProviderMetadata;

        /// <summary>
        /// Store indicate
        /// </summary>
        private bool m_bIsLoad;

        /// <summary>
        /// Owned by this instance: created by TestProviderClass or TestEntityClass, and disposed
        /// and cleared by ReleaseProviderVirtualDA, which most Test methods call on exit.
        /// </summary>
        private ICustomProviderDA m_providerVirtualDA;

        #region Entity

        /// <summary>
        /// Entity Identificator
        /// </summary>
        private int m_idEntity;
        /// <summary>
        /// Entity Assembly Identificator
        /// </summary>
        private int m_idAssemblyEntity;
        /// <summary>
        /// Entity Class Identificator
        /// </summary>
        private int m_idClassEntity;

        /// <summary>
        /// Entity Assembly Name
        /// </summary>
        private string m_sAssemblyEntityName;
        /// <summary>
        /// Entity Class Name
        /// </summary>
        private string m_sClassEntityName;
        /// <summary>
        /// Entity Metadata
        /// </summary>
        private string m_sEntityMetadata;
        /// <summary>
        /// Stays null when the entity row's entXML column is empty, and is then handed to the
        /// entity class factory as null.
        /// </summary>
        private HybridDictionary m_htEntityMetadata;

        /// <summary>
        /// Entity Virtualization DataAccess Class
        /// </summary>
        private ICustomVirtualizationDA m_entityVirtualDA;

        #endregion

        /// <summary>
        /// Nothing is loaded at construction; the first Test call triggers the loaders because
        /// m_bIsLoad is false.
        /// </summary>
        public CVirtualTest()
        {
            m_bIsLoad = false;
        }

        /// <summary>
        /// Repeated calls do nothing after the first, since m_bDisposed is set after releasing the
        /// data access object.
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                ReleaseProviderVirtualDA();
                m_bDisposed = true;
            }
        }

        /// <summary>
        /// Disposes the provider data access object, if any, and clears the field.
        /// </summary>
        private void ReleaseProviderVirtualDA()
        {
            // The field is typed by interface, so it is cast to IDisposable to release it; the
            // field is cleared either way so later Test calls see null and rebuild.
            if (m_providerVirtualDA != null)
                ((IDisposable)m_providerVirtualDA).Dispose();
            m_providerVirtualDA = null;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the provider identifier
        /// </summary>
        public Guid idProvider
        {
            // Read by GetProvider as the id to look up, so it must be set before the first
            // provider test; GetEntityData replaces it with the entity's provider id.
            get{ return _guidProvider; }
            set{ _guidProvider = value; }
        }

        /// <summary>
        /// Entity Identificator
        /// </summary>
        public int idEntity
        {
            // The id passed to CEntityDA.GetEntityMetaData; set it before any entity test, because
            // the loaders run only while m_bIsLoad is false.
            get { return m_idEntity; }
            set { m_idEntity = value; }
        }

        #endregion

        #region Access Metadata Methods

        /// <summary>
        /// Gets Provider metadata from database.
        /// </summary>
        public void GetProvider()
        {
            Provider provider;
            try
            {
                // Any failure of the lookup is reported as a missing provider, so the original
                // exception type is not passed on to callers.
                provider = ServiceLocator
                    .GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                        .GetById<Provider>(
                            _guidProvider,
                            LoadType.FullLoad);
            }
            catch (Exception)
            {
                throw new PrireNor.Defs.CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_PROVIDER_NOT_EXIST,
                            Prirenor.UtilCommon.CResources.GetResourceString("CVirtualTest_ProviderNotExist", "Provider not exist"));
            }

            // A lookup that succeeds but returns null is reported with the same error as a failed
            // lookup.
            if (provider == null)
                throw new PrireNor.Defs.CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_PROVIDER_NOT_EXIST,
                        Prirenor.UtilCommon.CResources.GetResourceString("CVirtualTest_ProviderNotExist", "Provider not exist"));

            // Gets Provider assembly-class
            var assemblyClass = ServiceLocator
                .GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                    .GetById<AssemblyClass>(provider.Class, LoadType.NoRelations);


            // Get Ensembly object
            Assembly assembly =
                ServiceLocator
                    .GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                        .GetById<Assembly>((Guid)assemblyClass.ParentId, LoadType.NoRelations);

            // Gets assembly identificator
            _guidAssembly = assemblyClass.ParentId ?? Guid.Empty;
            // Store Provider Class FullName
            m_sClassProviderName = assemblyClass.FullName;

            // Update some record attributes
            _guidClass = provider.Class;
            // These names are all that TestProviderClass uses later to rebuild the Provider,
            // Assembly and AssemblyClass objects it passes to the factory.
            m_sProviderName = provider.CatalogName;
            m_sAssemblyProviderName = assembly.CatalogName;

            // Default environment used when the configured name cannot be read or parsed.
            Prirenor.Metadata.Configuration.Environment.EnvironmentType envName = 0; // Web

            // Try update EnvironmentName from Prirenor Info
            try
            {
                // Reads the environment name from the platform info store and parses it as the
                // enum; the empty catch keeps the default when the key is missing or not a valid
                // member.
                envName = (Prirenor.Metadata.Configuration.Environment.EnvironmentType)Enum.Parse(typeof(Prirenor.Metadata.Configuration.Environment.EnvironmentType),
                    ServiceLocator
                        .GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service
                        .GetValue(PrirenorInfoKeys.EnvironmentName, null, false));
            }
            catch { }

            // Get the customs property towards the default environment or current environment
            m_sProviderMetadata = provider.Environments
                .Find(x => x.EnvironmentName == envName).Customs;

            // A provider whose environment has no custom properties fails here, before m_bIsLoad
            // is set, so a later call tries the whole load again.
            if (m_sProviderMetadata != null && m_sProviderMetadata.Count > 0)
                m_htProviderMetadata = CEMUtil.GetMetadataFromXML(m_sProviderMetadata);
            else
                throw new CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_PROVIDER_NOT_METADATA, Prirenor.UtilCommon.CResources.GetResourceString("CVirtualTest_ProviderNotMetadata", "Provider not contains any Metadata"));

            // Metadata is loaded
            m_bIsLoad = true;
        }

        /// <summary>
        /// Loads the entity's row and fills the entity assembly and class names, the provider id
        /// and the entity metadata; it throws when the row count is not exactly one, and on success
        /// sets the same loaded flag as GetProvider.
        /// </summary>
        public void GetEntityData()
        {
            // Get Entity Class Name
            DataTable entity = CEntityDA.GetEntityMetaData(m_idEntity, true);

            // Zero rows or more than one row both count as a missing entity.
            if (entity.Rows.Count == 1)
            {
                DataRow myRow = entity.Rows[0];

                // Gets Provider Entity Assembly
                _guidClass = UtilCommons.NullToGuid(myRow["guidSrcClass"]);
                // Without a source class the entity assembly and class names are left as they
                // were, and _guidAssembly keeps any value set earlier by GetProvider.
                if (!_guidClass.Equals(Guid.Empty))
                {
                    // Gets Provider assembly-class
                    var assemblyClass = ServiceLocator
                        .GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                            .GetById<AssemblyClass>(
                                _guidClass,
                                LoadType.NoRelations);
                    // Gets assembly identificator
                    _guidAssembly = assemblyClass.ParentId != null ? (Guid)assemblyClass.ParentId : Guid.Empty;
                    m_sAssemblyEntityName = assemblyClass.CatalogName;
                    m_sClassEntityName = assemblyClass.FullName;
                }

                // Replaces the provider id, so later provider lookups in this instance use the
                // entity's provider rather than the one set by the caller.
                _guidProvider = UtilCommons.NullToGuid(myRow["guidsrcProvider"]);
                // ToString turns a DBNull column into an empty string, which the next check treats
                // as "no metadata".
                m_sEntityMetadata = myRow["entXML"].ToString();

                // Convert Metadata
                if (m_sEntityMetadata != "")
                {
                    m_htEntityMetadata = CEMUtil.GetMetadataFromXML(m_sEntityMetadata);
                }
            }
            else
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_ENTITY_NOT_EXIST,
                    Prirenor.UtilCommon.CResources.GetResourceString("CVirtualEntityTest_EntityNotExist", "Entity not exist"));
            }

            // Metadata is loaded
            m_bIsLoad = true;
        }


        #endregion


        #region Providers Methods

        /// <summary>
        /// Test Provider Class
        /// </summary>
        public void TestProviderClass()
        {
            // Loads provider metadata if needed, checks that the assembly and class ids are set,
            // then builds and initialises a fresh provider data access object; on failure the
            // object is released, and the operation cache registered here is always unregistered.
            try
            {
                // Registers operation Cache at Thread level
                PrireNor.Cache.CCacheManager.RegisterOperationCache();

                // Loading Provider metadata from database
                if (!m_bIsLoad) GetProvider();

                // Ensures we have a valid Assembly
                if (UtilCommons.NullToGuid(_guidAssembly).Equals(Guid.Empty))
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_PROVIDER_NO_ASSEMBLY,
                        Prirenor.UtilCommon.CResources.GetResourceString("CVirtualTest_NotAsm", "Assembly not defined for Provider"));

                // Checked after the assembly so that a provider missing both reports the missing
                // assembly first.
                if (UtilCommons.NullToGuid(_guidClass).Equals(Guid.Empty))
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_PROVIDER_NO_CLASS,
                        Prirenor.UtilCommon.CResources.GetResourceString("CVirtualTest_NotClass", "Class not defined for Provider"));

                // Disposes any object left from an earlier test before replacing the field.
                ReleaseProviderVirtualDA();

                // Gets Provider DataAccess Class
                Provider provider = new Provider() { CatalogName = m_sProviderName };
                Assembly providerAssembly = new Assembly() { CatalogName = m_sAssemblyProviderName };
                AssemblyClass providerClass = new AssemblyClass() { CatalogName = m_sClassProviderName, Id = _guidClass };
                // The factory gets the cached names and the class id; the provider metadata is
                // passed both here and, as a string dictionary, to Init.
                m_providerVirtualDA = CEntityAssemblyManager.GetCustomProviderDAClass(
                                provider, providerAssembly, providerClass, m_htProviderMetadata);

                // ConvertToDictionary throws on duplicate keys after ToString, so provider
                // metadata must have distinct key strings.
                m_providerVirtualDA.Init(ConvertToDictionary(m_htProviderMetadata));
            }
            catch (Exception)
            {
                // Clearing the field on failure makes the next test rebuild the object instead of
                // reusing one that was never initialised.
                ReleaseProviderVirtualDA();
                throw;
            }
            finally
            {

                // Unregisters operation cache at thread level
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Reuses an existing provider data access object when there is one, otherwise builds it
        /// through TestProviderClass, then opens a connection; the object is kept on success so a
        /// caller can keep using it, and released on failure.
        /// </summary>
        public void TestOpenConnection()
        {
            try
            {
                // Loading Provider metadata from database
                if (!m_bIsLoad) GetProvider();

                // TestProviderClass sets the field or throws, so the OpenConnection call below
                // never runs on a null field.
                if (m_providerVirtualDA == null)
                    TestProviderClass();

                m_providerVirtualDA.OpenConnection();
            }
            catch (Exception)
            {
                ReleaseProviderVirtualDA();
                throw;
            }
        }

        /// <summary>
        /// Runs one commit cycle and one rollback cycle on the provider connection; the object is
        /// released in every case, so each call starts from a fresh build unless one was already
        /// present.
        /// </summary>
        public void TestTransactions()
        {
            try
            {
                // Loading Provider metadata from database
                if (!m_bIsLoad) GetProvider();

                // Going through TestOpenConnection both builds and opens, which the transaction
                // calls below rely on; a pre-existing object is used as it is, without opening.
                if (m_providerVirtualDA == null)
                    TestOpenConnection();

                // Begin and Commit, then Begin and Rollback, so both ends of a transaction are
                // exercised once.
                m_providerVirtualDA.BeginTransaction();
                m_providerVirtualDA.Commit();
                m_providerVirtualDA.BeginTransaction();
                m_providerVirtualDA.Rollback();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ReleaseProviderVirtualDA();
            }
        }

        /// <summary>
        /// Always calls TestOpenConnection, which reuses an existing object, then closes the
        /// connection; the object is released whether or not the close succeeds.
        /// </summary>
        public void TestCloseConnection()
        {
            try
            {
                // Loading Provider metadata from database
                if (!m_bIsLoad) GetProvider();

                TestOpenConnection();
                m_providerVirtualDA.CloseConnection();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ReleaseProviderVirtualDA();
            }
        }

        #endregion

        #region Entity Methods

        /// <summary>
        /// Test Entity Class
        /// </summary>
        public void TestEntityClass()
        {
            // Registers operation Cache at Thread level
            PrireNor.Cache.CCacheManager.RegisterOperationCache();

            // Loads provider and entity metadata when needed, checks the provider, assembly and
            // class ids, builds and initialises the provider data access object, then creates the
            // entity virtualization class from it and initialises that with the provider object;
            // only the provider object is released on failure.
            try
            {
                // Loading Provider and Entity metadata from database
                if (!m_bIsLoad)
                {
                    // Both loaders run here only when neither has run before; if GetProvider
                    // already ran alone, GetEntityData is skipped because the shared flag is
                    // already set.
                    GetProvider();
                    GetEntityData();
                }

                // Ensure have a valid Provider without getting metadata again
                if (UtilCommons.NullToGuid(_guidProvider).Equals(Guid.Empty))
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_ENTITY_NO_PROVIDER,
                        Prirenor.UtilCommon.CResources.GetResourceString("CVirtualEntityTest_NotProvider", "Provider not defined for Entity"));

                if (UtilCommons.NullToGuid(_guidAssembly).Equals(Guid.Empty))
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_ENTITY_NO_ASSEMBLY,
                        Prirenor.UtilCommon.CResources.GetResourceString("CVirtualEntityTest_NotAsm", "Assembly not defined for Entity"));

                if (UtilCommons.NullToGuid(_guidClass).Equals(Guid.Empty))
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.VIRTUAL_ENTITY_NO_CLASS,
                        Prirenor.UtilCommon.CResources.GetResourceString("CVirtualEntityTest_NotClass", "Class not defined for Entity"));

                // Same build sequence as TestProviderClass, using the names cached by GetProvider
                // and whatever _guidClass holds after the loaders.
                ReleaseProviderVirtualDA();

                // Gets Provider DataAccess Class
                Provider provider = new Provider() { CatalogName = m_sProviderName };
                Assembly providerAssembly = new Assembly() { CatalogName = m_sAssemblyProviderName };
                AssemblyClass providerClass = new AssemblyClass() { CatalogName = m_sClassProviderName, Id = _guidClass };
                // The entity class name is passed twice, in both name positions the factory takes,
                // together with the entity assembly name read by GetEntityData.
                m_providerVirtualDA = CEntityAssemblyManager.GetCustomProviderDAClass(
                                provider, providerAssembly, providerClass, m_htProviderMetadata);

                m_providerVirtualDA.Init(ConvertToDictionary(m_htProviderMetadata));

                // Tries to Create Entity Class from Provider
                m_entityVirtualDA = CEntityAssemblyManager.GetCustomVirtualizationDAClass(
                                m_providerVirtualDA,
                                new Assembly() { CatalogName = m_sAssemblyEntityName }, m_sClassEntityName,
                                m_sClassEntityName,
                                m_htEntityMetadata);

                // Initialize the Operation class
                m_entityVirtualDA.Init(m_providerVirtualDA);

            }
            catch (Exception)
            {
                // m_entityVirtualDA is not cleared here, so it can still reference an object from
                // an earlier successful call.
                ReleaseProviderVirtualDA();
                throw;
            }
            finally
            {
                // Unregisters operation cache at thread level
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Copies each entry using ToString on key and value; a null value throws, and two keys
        /// with the same text throw on Add.
        /// </summary>
        private static Dictionary<string, string> ConvertToDictionary(HybridDictionary mHtProviderMetadata)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (DictionaryEntry item in mHtProviderMetadata)
            {
                // Dictionary.Add rejects a key already present, unlike an indexer assignment.
                result.Add(item.Key.ToString(), item.Value.ToString());
            }
            return result;
        }


        /// <summary>
        /// Builds the provider and entity classes through TestEntityClass if no provider object
        /// exists, then opens and closes one connection; the provider object is released in every
        /// case.
        /// </summary>
        public void TestGetEntityInstance()
        {
            try
            {
                // Loading Provider and Entity metadata from database
                if (!m_bIsLoad)
                {
                    GetProvider();
                    GetEntityData();
                }

                // TestEntityClass either sets m_providerVirtualDA or throws, so the calls below
                // always have an object.
                if (m_providerVirtualDA == null)
                    TestEntityClass();

                m_providerVirtualDA.OpenConnection();
                m_providerVirtualDA.CloseConnection();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ReleaseProviderVirtualDA();
            }
        }

        /// <summary>
        /// Same sequence as TestGetEntityInstance: build if needed, open and close one connection,
        /// then release.
        /// </summary>
        public void TestGetEntityInstancesTable()
        {
            try
            {
                // Loading Provider and Entity metadata from database
                if (!m_bIsLoad)
                {
                    GetProvider();
                    GetEntityData();
                }

                if (m_providerVirtualDA == null)
                    TestEntityClass();

                m_providerVirtualDA.OpenConnection();
                m_providerVirtualDA.CloseConnection();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ReleaseProviderVirtualDA();
            }
        }

        /// <summary>
        /// Same sequence as TestGetEntityInstance: build if needed, open and close one connection,
        /// then release.
        /// </summary>
        public void TestGetAttributeValue()
        {
            try
            {
                // Loading Provider and Entity metadata from database
                if (!m_bIsLoad)
                {
                    GetProvider();
                    GetEntityData();
                }

                if (m_providerVirtualDA == null)
                    TestEntityClass();

                m_providerVirtualDA.OpenConnection();
                m_providerVirtualDA.CloseConnection();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ReleaseProviderVirtualDA();
            }
        }

        /// <summary>
        /// Same sequence as TestGetEntityInstance: build if needed, open and close one connection,
        /// then release.
        /// </summary>
        public void TestExistsEntityInstance()
        {
            try
            {
                // Loading Provider and Entity metadata from database
                if (!m_bIsLoad)
                {
                    GetProvider();
                    GetEntityData();
                }

                if (m_providerVirtualDA == null)
                    TestEntityClass();

                m_providerVirtualDA.OpenConnection();
                m_providerVirtualDA.CloseConnection();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ReleaseProviderVirtualDA();
            }
        }

        /// <summary>
        /// Same sequence as TestGetEntityInstance: build if needed, open and close one connection,
        /// then release.
        /// </summary>
        public void TestIntExistsEntityInstance()
        {
            try
            {
                // Loading Provider and Entity metadata from database
                if (!m_bIsLoad)
                {
                    GetProvider();
                    GetEntityData();
                }

                if (m_providerVirtualDA == null)
                    TestEntityClass();

                m_providerVirtualDA.OpenConnection();
                m_providerVirtualDA.CloseConnection();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ReleaseProviderVirtualDA();
            }
        }

        #endregion

        /// <summary>
        /// Convert EDataType to correct value
        /// </summary>
        static object FormatValue(string sValue, EDataType eDataType)
        {
            // Converts text to a typed value by data type; empty text becomes DBNull for the
            // decimal, integer and date types, while other types return the text unchanged.
            object oValue = null;
            switch (eDataType)
            {
                case EDataType.Float:
                    // Float is the one type whose empty text gives a number: "" becomes 0.0 rather
                    // than DBNull.
                    oValue = UtilCommons.IsEmpty(sValue) ? 0.0 : Convert.ToDouble(sValue);
                    break;
                case EDataType.Money:
                case EDataType.Decimal:
                case EDataType.Numeric:
                    // Money, Decimal and Numeric share this branch; non-empty text that
                    // Convert.ToDecimal cannot read throws a FormatException.
                    if (!UtilCommons.IsEmpty(sValue))
                        oValue = Convert.ToDecimal(sValue);
                    else
                        oValue = DBNull.Value;
                    break;
                case EDataType.Int:
                    if (!UtilCommons.IsEmpty(sValue))
                        oValue = Convert.ToInt32(sValue);
                    else
                        oValue = DBNull.Value;
                    break;
                case EDataType.DateTime:
                    if (!UtilCommons.IsEmpty(sValue))
                        oValue = DateTime.Parse(sValue);
                    else
                        oValue = DBNull.Value;
                    break;
                default:
                    oValue = sValue;
                    break;
            }
            return oValue;
        }

        /// <summary>
        /// This method creates a SQL filter expression from the arrays received.
        /// The resultant expression is made of both parts to be AND combined
        /// </summary>
        public string AddFilterWhereClause(string[] arrsKeyColumns, object[] arroKeyValues)
        {
            // Pairs columns and values by index, so arroKeyValues needs at least as many items as
            // arrsKeyColumns; with no columns the trailing removal throws because the builder is
            // shorter than five characters.
            StringBuilder sbWhere = new StringBuilder();
            // Example: columns {"A","B"} with values {1,"x"} build "A = q1 AND B = qx AND ", where
            // q1 and qx are GetQuotedValue results; removing four characters starting five from
            // the end leaves "A = q1 AND B = qx ".
            for (int i = 0; i < arrsKeyColumns.Length; i++)
            {
                sbWhere.Append(arrsKeyColumns[i]);
                sbWhere.Append(" = ");
                sbWhere.Append(CDAUtil.GetQuotedValue(arroKeyValues[i]));
                sbWhere.Append(" AND ");
            }
            //remove the ending " AND"
            sbWhere.Remove(sbWhere.Length - 5, 4);

            return sbWhere.ToString();
        }

    }

    /// <summary>
    /// One node of a change-log tree: a key, an optional surrogate key or index, a list of rendered
    /// value tags, and child nodes sorted by key; ToString turns the subtree into nested XML text.
    /// </summary>
    public class CXPathLogXml
    {

        #region Class Members

        private string sKey;
        /// <summary>
        /// Zero means no surrogate key, and ToString then omits the key attribute.
        /// </summary>
        private long surrogateKeyValue= 0;
        private ArrayList alValue;
        private ArrayList alNewValue;
        private SortedList htChildren;
        /// <summary>
        /// Negative means no index, and ToString then omits the index attribute.
        /// </summary>
        int m_iIndex= -1;

        #endregion

        #region Get - Set

        /// <summary>
        /// Gets or sets the key
        /// </summary>
        /// <value></value>
        public string Key
        {
            get { return sKey; }
            set { sKey = value; }
        }

        public long SurrogateKeyValue
        {
            get { return surrogateKeyValue; }
            set { surrogateKeyValue = value; }
        }

        public int Index
        {
            get { return m_iIndex; }
            set { m_iIndex = value; }
        }

        public ArrayList Value
        {
            get { return alValue; }
            set { alValue = value; }
        }

        public SortedList Children
        {
            get { return htChildren; }
            set { htChildren = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with empty value and child collections, no surrogate key and index -1.
        /// </summary>
        public CXPathLogXml()
        {
            alValue = new ArrayList();
            alNewValue = new ArrayList();
            htChildren = new SortedList();
            surrogateKeyValue = 0;
            m_iIndex = -1;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the name of the entity to which the relation, defined by the fact parameter, points.
        /// </summary>
        /// <param name="sFact">The name of the desired Fact.</param>
        /// <param name="leftEntityId">The id of the base entity from which the Fact starts.</param>
        /// <returns>The name of the entity to which the relation, defined by the fact parameter, points.</returns>
        private static string GetRightEntityFromFact(string sFact, int leftEntityId)
        {
            // Single quotes in the fact name are doubled so the name fits inside the SQL string
            // literal built below.
            string sSafeFact = (sFact ?? string.Empty).Replace("'", "''");
            return CDataServiceFactory.getDatabaseFactory().createDataProvider().RunQueryScalar(@"SELECT ENTITY.entName FROM FACT INNER JOIN ENTITY ON FACT.idRightEntity = ENTITY.idEnt WHERE (FACT.factName = '" + sSafeFact + "') and (FACT.idLeftEntity = " + leftEntityId + ")").ToString();
        }

        /// <summary>
        /// Records one changed attribute. A dotted path is walked segment by segment, creating or
        /// reusing child nodes and moving parentEntity along related attributes or facts; the value
        /// is stored on the last node reached. A path without dots is stored on this node. List
        /// references are turned into display values before storing.
        /// </summary>
        public void addElement(CEntity appEntity, string sEntName, long surrogateKey, string sXPath, string sOldValue, string sValue, string sParentEntityName, string sFactXPath)
        {
            string[] arrsXPath;
            string sEntityAttr = "", sEntityName = "", sAttrType = "", sAttrDisplayType = "", sDisplayValue = "";
            string Factvalue = "";
            CEntity infEntity;
            CEntity parentEntity;
            CAttribute infAttribute = null;
            bool bFromFact = false;

            // The entity whose attributes and facts are checked for the first path segment; it
            // moves to each related or fact target entity as the walk goes deeper.
            parentEntity = CEntityManager.GetEntity(sEntName, surrogateKey);

            // Only a path with a dot builds child nodes; a plain name is stored directly on this
            // node in the else branch.
            if (sXPath.IndexOf(".") >= 0)
            {

                // A dotted path always has at least two segments, so the first one always enters
                // the node-building branch and sets son before the final attribute is stored.
                arrsXPath = sXPath.Split('.');
                CXPathLogXml father = this;
                CXPathLogXml son = null;

                int iCont;
                for (iCont = 0; iCont < arrsXPath.Length; iCont++)
                {
                    // A segment becomes a node when it is not the last segment, or when it has a
                    // bracket and the text before the bracket is a fact of the current entity; a
                    // plain last segment is left as the attribute name.
                    string s = arrsXPath[iCont];

                    // the xPath is different from the ids format about addition of fact info, if it
                    // has a fact is an array,so we should aim related and non-related xPaths the
                    // same way.
                    if ((s.IndexOf('[') > 0 && parentEntity.Facts.ContainsKey(s.Substring(0, s.IndexOf("[")))) || arrsXPath.Length - 1 > iCont)
                    {
                        // Zero or below for either value means the child is keyed by name alone.
                        int iSurrogateObjectIndex = -1;
                        long lSurrogateKeyValue = 0;

                        if (s.IndexOf('[') > 0)
                        {
                            // Example: "Orders[id=42]" has '[' at 6 and ']' at 12, giving
                            // parameterName "Orders" and contents "id=42"; contents with "id" give
                            // surrogate key 42 from the text after '=', and contents like "3" give
                            // index 3.
                            int iStartParameter = s.IndexOf('[') + 1;
                            int iEndParameter = s.IndexOf(']') - 1;
                            string parameterName = s.Substring(0, iStartParameter - 1);
                            string parameterIndexOrValues = s.Substring(iStartParameter, iEndParameter + 1 - iStartParameter);

                            // see that the field has not an index but a surrogateKeyValue a list.
                            if (parameterIndexOrValues.IndexOf("id") >= 0)
                                lSurrogateKeyValue = Convert.ToInt64(parameterIndexOrValues.Substring(parameterIndexOrValues.IndexOf("=") + 1));
                            else
                                iSurrogateObjectIndex = Convert.ToInt32(parameterIndexOrValues);

                            // The segment is replaced by the fact's target entity name, so the
                            // child created below is named after that entity, not the fact.
                            s = GetRightEntityFromFact(parameterName, parentEntity.Id);
                            bFromFact = true;

                            // An intermediate node keyed by the fact name is reused or created,
                            // and the target entity node is placed under it.
                            son = father.getChild(parameterName);

                            if (son == null)
                            {
                                son = new CXPathLogXml();
                                son.Key = parameterName;
                                father.addChild(parameterName, son);
                            }

                            father = son;
                        }

                        // Example: index 3 looks up key "Name00003" and surrogate key 42 looks up
                        // "Name00042", while index 0 falls into the name-only lookup.
                        if (iSurrogateObjectIndex < 1 && lSurrogateKeyValue < 1)
                            son = father.getChild(s);
                        else if (iSurrogateObjectIndex > 0)
                            son = father.getChild(s, iSurrogateObjectIndex);
                        else if (lSurrogateKeyValue > 0)
                            son = father.getChild(s, lSurrogateKeyValue);

                        if (son == null)
                        {
                            son = new CXPathLogXml();
                            son.Key = s;

                            // A surrogate key takes precedence; otherwise Index is set, including
                            // -1 or 0 from a segment without a usable index.
                            if (lSurrogateKeyValue > 0)
                                son.SurrogateKeyValue = lSurrogateKeyValue;
                            else
                                son.Index = iSurrogateObjectIndex;

                            // The same three-way choice as the lookup above, so a node is stored
                            // under the key it will later be found by.
                            if (iSurrogateObjectIndex < 1 && lSurrogateKeyValue < 1)
                                father.addChild(s, son);
                            else if (iSurrogateObjectIndex > 0)
                                father.addChild(s, iSurrogateObjectIndex, son);
                            else if (lSurrogateKeyValue >0)
                                father.addChild(s, lSurrogateKeyValue, son);
                        }

                        // Descends so the next segment is looked up under the node just found or
                        // created.
                        father = son;
                        // we have changed the entName with the entName of the "relation's target"
                        // entity.
                        if (!bFromFact)
                        {
                            // For a plain segment, the walk moves to the attribute's related
                            // entity when there is one; otherwise parentEntity stays the same for
                            // the next segment.
                            if (parentEntity.Attributes.ContainsKey(s))
                                if (parentEntity.Attributes[s].RelatedEntity != null)
                                    parentEntity = parentEntity.Attributes[s].RelatedEntity;
                        }
                        else
                        {
                            // After a fact segment the walk moves to the fact's target entity by
                            // name, and the flag is reset so the next plain segment uses
                            // attributes again.
                            parentEntity = CEntityManager.GetEntity(s);
                            bFromFact = false;
                        }
                    }
                }

                // The last segment names the attribute; if the entity reached has no such
                // attribute, nothing is recorded for the dotted path.
                sEntityAttr = arrsXPath[arrsXPath.Length - 1];
                if (parentEntity.Attributes.ContainsKey(sEntityAttr))
                {

                    infAttribute = parentEntity.Attributes[sEntityAttr];

                    sAttrType = infAttribute.Type.ToString();

                    sAttrDisplayType = infAttribute.AttributeType.AttributeType.ToString();

                    if (infAttribute.RelatedEntity != null)
                    {
                        sEntityName = infAttribute.RelatedEntity.Name;

                        if (infAttribute.RelatedEntity.Type == Prirenor.Interfaces.Entities.EntityType.entityType_List)
                        {
                            // "NULL" is the text used for a missing value; a real value of a list
                            // reference is an integer id whose display attribute becomes
                            // sDisplayValue.
                            if (sValue != "NULL")
                            {
                                infEntity = CEntityManager.GetEntity(sEntityName, Convert.ToInt32(sValue));
                                sDisplayValue = infEntity.Attributes[infEntity.DisplayAttrib].Value.ToString();
                            }

                            // A non-null old id also replaces sOldValue with its display text;
                            // when the new value is "NULL" it first takes the old id, so the tag
                            // keeps the last id instead of "NULL".
                            if (sOldValue != "NULL")
                            {
                                if (sValue == "NULL")
                                    sValue = sOldValue;

                                infEntity = CEntityManager.GetEntity(sEntityName, Convert.ToInt32(sOldValue));
                                sOldValue = infEntity.Attributes[infEntity.DisplayAttrib].Value.ToString();
                            }
                        }
                        else
                        {
                            // For a non-list related entity, only the "NULL" substitution applies,
                            // and no display value is looked up.
                            if (sOldValue != "NULL" && sValue == "NULL")
                                sValue = sOldValue;
                        }
                    }


                    // Stored on the deepest node reached; an existing tag for the same attribute
                    // on that node is replaced.
                    son.addValue(sEntityAttr, sValue, sOldValue, sAttrType, sAttrDisplayType, sEntityName, sDisplayValue, Factvalue);

                    return;
                }
            }
            else
            {
                // When this node is named after the entity, the path itself is the attribute name;
                // otherwise the node's own key is used.
                sEntityAttr = sKey == parentEntity.Name ? sXPath : sKey;

                if (parentEntity.Attributes.ContainsKey(sEntityAttr))
                {

                    infAttribute = parentEntity.Attributes[sEntityAttr];

                    sAttrType = infAttribute.Type.ToString();

                    sAttrDisplayType = infAttribute.AttributeType.AttributeType.ToString();

                    if (infAttribute.RelatedEntity != null)
                    {
                        sEntityName = infAttribute.RelatedEntity.Name;

                        if (infAttribute.RelatedEntity.Type == Prirenor.Interfaces.Entities.EntityType.entityType_List)
                        {

                            if (sValue != "NULL")
                            {
                                infEntity = CEntityManager.GetEntity(sEntityName, Convert.ToInt32(sValue));
                                sDisplayValue = infEntity.Attributes[infEntity.DisplayAttrib].Value.ToString();
                            }

                            if (sOldValue != "NULL")
                            {
                                if (sValue == "NULL")
                                    sValue = sOldValue;

                                infEntity = CEntityManager.GetEntity(sEntityName, Convert.ToInt32(sOldValue));
                                sOldValue = infEntity.Attributes[infEntity.DisplayAttrib].Value.ToString();
                            }
                        }
                        else
                        {
                            if (sOldValue != "NULL" && sValue == "NULL")
                                sValue = sOldValue;
                        }

                    }
                }

                // Unlike the dotted branch, the value is stored even when the attribute is not
                // found, with empty type and display fields.
                addValue(sKey == parentEntity.Name ? sXPath : sKey, sValue, sOldValue, sAttrType, sEntityName, sAttrDisplayType, sDisplayValue, Factvalue);
            }
        }

        /// <summary>
        /// Renders this node as an element named by its key, with key and index attributes when
        /// set, followed by its value tags and then each child's XML in sorted key order, then a
        /// closing tag.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sbRetorno = new StringBuilder();
            // An unset surrogate key (0) or index (below 0) gives an empty string, so those
            // attributes only appear when set.
            sbRetorno.AppendFormat("<{0} {1} {2}>", sKey, surrogateKeyValue == 0 ? string.Empty : string.Format("key=\"{0}\"", surrogateKeyValue), m_iIndex < 0 ? string.Empty : string.Format("index=\"{0}\"", m_iIndex));

            // Builds children log XML
            // First value attributes
            foreach (string atrib in alValue)
            {
                sbRetorno.Append(atrib);
            }

            // and children
            System.Collections.IDictionaryEnumerator myEnumerator = htChildren.GetEnumerator();
            // SortedList enumerates by key order, and the five-digit zero padding in child keys
            // keeps numbered siblings in numeric order, e.g. "Line00002" before "Line00010".
            while (myEnumerator.MoveNext())
            {
                CXPathLogXml son = (CXPathLogXml)myEnumerator.Value;
                sbRetorno.Append(son.ToString());
            }

            // The closing tag uses only the key text before " attribType", and the trimmed text is
            // stored back into sKey.
            if (sKey.IndexOf(" attribType") > 0)
            {
                sKey = sKey.Substring(0, sKey.IndexOf(" attribType"));
            }

            sbRetorno.AppendFormat("</{0}>", sKey);
            return sbRetorno.ToString();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// SortedList.Add throws on a duplicate key, so callers look the key up with getChild
        /// first.
        /// </summary>
        private void addChild(string sKey, CXPathLogXml child)
        {
            htChildren.Add(sKey, child);
        }

        private void addChild(string sKey, object iSurrogateKeyValue, CXPathLogXml child)
        {
            // The number is padded to five digits and appended to the name, e.g. name "Line" with
            // 7 gives key "Line00007".
            string sValue = iSurrogateKeyValue.ToString().PadLeft(5, '0');
            htChildren.Add(sKey + sValue, child);
        }

        /// <summary>
        /// Metodo que recupra el hijo que corresponde con la key pasada por parametros
        /// </summary>
        /// <param name="sKey">llave del hijo q se desea consultar</param>
        /// <returns>retorna el hijo q se desea consultar</returns>
        private CXPathLogXml getChild(string sKey)
        {
            // Returns null when no child has this key, which callers use as the signal to create
            // one.
            CXPathLogXml child = null;
            if (htChildren.ContainsKey(sKey))
            {
                child = (CXPathLogXml)htChildren[sKey];
            }

            return child;
        }

        /// <summary>
        /// Metodo que recupra el hijo que corresponde con la key pasada por parametros
        /// </summary>
        /// <param name="sKey">llave del hijo q se desea consultar</param>
        /// <param name="iSurrogateKeyValue">llave del hijo q se desea consultar</param>
        /// <returns>retorna el hijo q se desea consultar</returns>
        private CXPathLogXml getChild(string sKey, object iSurrogateKeyValue)
        {
            CXPathLogXml child = null;
            // Builds the same padded key as the matching addChild, so a lookup finds a child added
            // with the same name and number.
            string sValue = iSurrogateKeyValue.ToString().PadLeft(5, '0');
            if (htChildren.ContainsKey(sKey + sValue))
            {
                child = (CXPathLogXml)htChildren[sKey + sValue];
            }

            return child;
        }

        /// <summary>
        /// Builds one XML tag for the attribute with type, display value and old value attributes
        /// and the escaped new value as its text, then replaces the first stored tag for the same
        /// attribute or appends it.
        /// </summary>
        private void addValue(string sKey, string sValue, string sOldValue, string sAttribType, string sAttribDisplayType, string sEntityName, string sDisplayValue, string FactValue)
        {
            // Search if actual value has been already added
            bool alreadyExists = false;

            // Create the value XML tag
            string sTempLE = string.Format("<{0} attribType=\"{3}\" displayValue=\"{5}\" OldValue=\"{2}\">{1}</{0}>",
                sKey, System.Security.SecurityElement.Escape(sValue), System.Security.SecurityElement.Escape(sOldValue), sAttribType, sEntityName, System.Security.SecurityElement.Escape(sDisplayValue), sAttribDisplayType, FactValue);

            // Search for old assignations
            for (int i = 0; i < alValue.Count; i++)
            {
                // Matches on the text "<key " anywhere in a stored tag, so the trailing space
                // keeps a key from matching a longer name that starts with it.
                if (alValue[i].ToString().IndexOf(string.Format("<{0} ", sKey)) >= 0)
                {
                    alValue[i] = sTempLE;
                    alreadyExists = true;
                    break;
                }
            }

            // Just add the new value XML tag
            if (!alreadyExists)
                alValue.Add(sTempLE);
        }

        #endregion

    }
}
