/*
 * Resolves and instantiates the data-access classes behind virtual and custom entities: providers,
 * entities and replication handlers, either built in (assembly catalog name "EntityManager") or
 * taken from assemblies whose binaries are stored in metadata. Loading goes through
 * LoadAssemblyIntoCurrentApplication, which writes the stored binary beside the application, loads
 * it with Assembly.LoadFrom and keeps it in a process-wide dictionary held by the private
 * singleton. Providers and replication handlers are kept per operation in the operation cache
 * under the PRVDA and REPDA keys, and entity instances are registered under ENTDA. The creation
 * methods that use these caches first check that the operation cache is enabled.
 * CommitExternalTransactions and RollbackExternalTransactions then walk the providers gathered
 * during the operation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.EntityManager.Implementation;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using PrireNor.Log;
using PrireNor.Log.Extended;
using Prirenor.Expression;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.MD;
using Prirenor.Metadata.Provider;
using Prirenor.UtilCommon;
using Oracle.DataAccess.Client;
using Assembly = System.Reflection.Assembly;
using IMetadataManager = Prirenor.Metadata.Interfaces.IMetadataManager;
using Prirenor.Metadata.Assembly;

namespace PrireNor.EntityManager
{
   /// <summary>
   /// Entity Assembly Manager
   /// Controls loading of virtual entities cause performance reason
   /// </summary>
   public class CEntityAssemblyManager: IDisposable
   {
      #region Singleton

      /// <summary>
      /// Checks if this class is already defined, if not creates an instance
      /// </summary>

      private static readonly CEntityAssemblyManager assemblyManager = new CEntityAssemblyManager();

      #endregion
      /// <summary>
      /// Set by Dispose so that a second call does nothing.
      /// </summary>
      private bool m_bDisposed = false;
      /// <summary>
      /// Process-wide map from assembly catalog name to the loaded System.Reflection.Assembly,
      /// filled only by LoadAssemblyIntoCurrentApplication. Writes happen under a lock on the
      /// dictionary itself, while the lookup that comes before them does not take the lock. Keys
      /// compare case-sensitively because the HybridDictionary uses its default comparer.
      /// </summary>
      internal System.Collections.Specialized.HybridDictionary m_htEMAssemblies;

      /// <summary>
      /// Private, so the static field is the only instance and its assembly map lives as long as
      /// the AppDomain.
      /// </summary>
      private CEntityAssemblyManager()
      {
         m_htEMAssemblies = new System.Collections.Specialized.HybridDictionary();
      }

      /// <summary>
      /// Empties the assembly map so that later loads go back to metadata and disk. Assemblies
      /// already loaded stay in the AppDomain, because the runtime does not unload single
      /// assemblies from it.
      /// </summary>
      public void Dispose()
      {
         if (!this.m_bDisposed)
         {
            // Releases resources
            lock (this.m_htEMAssemblies)
            {
               this.m_htEMAssemblies.Clear();
            }

            m_bDisposed = true;
         }
      }

      /// <summary>
      /// Gets a Provider Virtualization DA class instance
      /// </summary>
      /// <param name="shallowProvider">The provider metadata object</param>
      /// <param name="shallowAssembly">The assembly metadata object</param>
      /// <param name="shallowAssemblyClass">The assembly class metadata object</param>
      /// <param name="htProviderMetadata">Dictionary that represents metadata of provider virtualization</param>
      /// <returns>Returns an instance that can be used to access Virtualization DA interface</returns>
      public static ICustomProviderDA GetCustomProviderDAClass(
         Provider shallowProvider, Prirenor.Metadata.Assembly.Assembly shallowAssembly, AssemblyClass shallowAssemblyClass,
         HybridDictionary htProviderMetadata)
      {
         // Public entry point. The out flag is discarded and the transactional wrapper is
         // unwrapped through its Provider property, so the caller gets the bare ICustomProviderDA
         // while the wrapper itself stays in this operation's PRVDA map.
         bool justCreated;
         return GetTransactionalCustomProviderDAClass(shallowProvider, shallowAssembly, shallowAssemblyClass,
            htProviderMetadata, false, out justCreated).Provider;
      }

      /// <summary>
      /// Builds a CustomTransactionalProvider through a transactional facade layered over the plain
      /// custom facade. reuseConnection is passed as false, so a provider already cached in this
      /// operation is re-initialized with htProviderMetadata on every call.
      /// </summary>
      internal static ITransactionalProvider<ICustomProviderDA> GetTransactionalCustomProviderDAClass(
         Provider shallowProvider, Prirenor.Metadata.Assembly.Assembly shallowAssembly, AssemblyClass shallowAssemblyClass,
         HybridDictionary htProviderMetadata, bool bUseGlobalTransaction, out bool justCreated)
      {
         return GetAnyProviderVirtualDAClass<CustomTransactionalProvider>(
            shallowProvider, shallowAssembly, shallowAssemblyClass, htProviderMetadata,
            new CustomTransactionalProviderInstantiationFacade(new CustomProviderInstantiationFacade()), false,
            out justCreated);
      }

      /// <summary>
      /// Core lookup-or-create for provider classes of any type T, with creation, the interface
      /// check and initialization delegated to instantionFacade. Instances are cached per operation
      /// in the PRVDA map keyed by provider catalog name. Within one operation the first call
      /// creates, initializes and stores the instance; later calls return the same object and
      /// re-initialize it unless reuseConnection is true. justCreated reports which of the two
      /// happened, and every failure leaves as an ExternalProviderException.
      /// </summary>
      internal static T GetAnyProviderVirtualDAClass<T>(
         Prirenor.Metadata.Provider.Provider shallowProvider, Prirenor.Metadata.Assembly.Assembly shallowAssembly,
         AssemblyClass shallowAssemblyClass, HybridDictionary htProviderMetadata,
         IProviderInstantionFacade<T> instantionFacade, bool reuseConnection, out bool justCreated)
         where T : class
      {
         // Without the operation cache there is nowhere to keep the per-operation provider map
         // that this method and Commit/RollbackExternalTransactions share.
         if (!CCacheManager.OperationCache.Enabled)
            throw new ExternalProviderException(
               BaseApplicationException.ENumberError.eCEntityInstantiationWithoutOperationCache,
               "CEntityAssemblyManager - Operation cache must be enabled in order to use interface entities");

         try
         {
            // The inner ArgumentNullException only labels which of the two names was missing: the
            // assembly when its catalog name is null or empty, otherwise the class.
            if (UtilCommons.IsNull(shallowAssembly.CatalogName) ||
                UtilCommons.IsNull(shallowAssemblyClass.CatalogName) || shallowAssemblyClass.CatalogName.Length == 0)
            {
               var argNullException =
                  new ArgumentNullException(
                     shallowAssembly.CatalogName == null || shallowAssembly.CatalogName.Length == 0
                        ? "sAssemblyProviderName"
                        : "sClassProviderName");
               throw new ExternalProviderException(
                  BaseApplicationException.ENumberError.eCEntityIncompleteData,
                  CResources.GetResourceString("CEntityAssemblyMgr_NotSpec",
                     "CEntityManager - Either assembly name or class name not specified"), argNullException);
            }

            HybridDictionary htProviders = GetCurrentProviderDAClasses();

            // The key is the provider's catalog name alone, so two calls for the same provider
            // within an operation share one instance whatever assembly or class they pass.
            var providerVirtualDA = htProviders[shallowProvider.CatalogName] as T;

            if (providerVirtualDA == null)
            {
               // Creates instance and initializes
               if (shallowAssembly.CatalogName == "EntityManager")
               {
                  providerVirtualDA = instantionFacade.CreatePredefinedVirtualProvider(
                     htProviderMetadata["Provider"]
                        .ToString());
               }
               else
               {
                  // Loads assembly
                  Assembly assemblyLibrary = LoadAssemblyIntoCurrentApplication(shallowAssembly);

                  // Gets data access class
                  var metadataManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
                  // The type comes from the provider's own metadata and not from
                  // shallowAssemblyClass, which serves only for validation and messages.
                  // provider.Class is the id of an AssemblyClass, and its FullName is resolved in
                  // the loaded assembly case-insensitively, with GetType throwing when the type is
                  // absent.
                  var provider = metadataManager.GetByName<Prirenor.Metadata.Provider.Provider>(shallowProvider.CatalogName);
                  var assemblyClass = metadataManager.GetById<AssemblyClass>(provider.Class);
                  Type classType = assemblyLibrary.GetType(assemblyClass.FullName, true, true);

                  // The facade decides which interface counts. A type without it is rejected with
                  // a dedicated error number instead of being instantiated.
                  if (instantionFacade.ImplementsInterface(classType))
                  {
                     providerVirtualDA = instantionFacade.CreateCustomVirtualProvider(classType);
                  }
                  else
                  {
                     // Throws exception because the provider virtual class does not implement the
                     // interface
                     throw new ExternalProviderException(
                        BaseApplicationException.ENumberError
                           .eCEntityDoesNotImplementProviderVirtualization,
                        string.Format(
                           CResources.GetResourceString("CEntityAssemblyMgr_IProviderDA",
                              "CEntityManager - Class {0} in assembly {1} does not implement Provider Virtualization interface"),
                           shallowAssemblyClass.CatalogName, shallowAssembly.CatalogName));
                  }
               }

               // Initialization runs before the instance is cached, so a provider whose
               // initialization throws is never stored and the next call starts again from
               // scratch.
               instantionFacade.InitalizeProvider(providerVirtualDA, htProviderMetadata);
               htProviders.Add(shallowProvider.CatalogName, providerVirtualDA);
               justCreated = true;
            }
            else
            {
               // With reuseConnection true the cached instance is returned untouched, keeping
               // whatever state its earlier initialization set up. With false it is re-initialized
               // with this call's metadata.
               if (!reuseConnection)
               {
                  instantionFacade.InitalizeProvider(providerVirtualDA, htProviderMetadata);
               }
               justCreated = false;
            }

            return providerVirtualDA;
         }
         catch (ExternalProviderException)
         {
            // Rethrown unchanged so that the specific error numbers raised above are not replaced
            // by the generic load error.
            throw;
         }
         catch (CustomVirtualizationException exp)
         {
            // The CustomVirtualizationException message is prefixed to the default text, and the
            // original is kept as the inner exception.
            throw new ExternalProviderException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_NotLoad",
                     exp.Message + "CEntityManager - Could not load class {0} in assembly {1}"),
                  shallowAssemblyClass.CatalogName, shallowAssembly), exp);
         }
         catch (Exception exp)
         {
            // Database errors from the OLE DB, SQL Server or Oracle clients, raised while creating
            // or initializing the provider, get eCEntityExternalSrcError. Callers can then tell a
            // failing data source apart from a class that would not load.
            if (exp is OleDbException || exp is SqlException || exp is OracleException)
            {
               throw new ExternalProviderException(BaseApplicationException.ENumberError.eCEntityExternalSrcError,
                  "The process cannot be continue, because on external source: " +
                  exp.Message, exp);
            }

            // Any other failure, including reflection errors from GetType, is reported as
            // eCEntityDoesNotLoad.
            throw new ExternalProviderException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_NotLoad",
                     exp.Message + "CEntityManager - Could not load class {0} in assembly {1}"),
                  shallowAssemblyClass.CatalogName, shallowAssembly), exp);
         }
      }

      /// <summary>
      /// Gets a Provider Virtualization DA class instance
      /// </summary>
      /// <param name="shallowAssembly">The Assembly Metadata Object</param>
      /// <param name="sClassProviderName">Class name</param>
      /// <param name="htProviderMetadata">Dictionary that represents metadata of provider virtualization</param>
      /// <returns>Returns an instance that can be used to access Virtualization DA interface</returns>
      internal static IProviderVirtualDA GetInitProviderVirtualDAClass(
         Prirenor.Metadata.Assembly.Assembly shallowAssembly, string sClassProviderName, HybridDictionary htProviderMetadata)
      {
         // Unlike the provider lookup above, this method does not need the operation cache and
         // caches nothing: each call returns a newly created IProviderVirtualDA, either built in
         // from the "Provider" metadata entry or loaded from the assembly.
         try
         {
            if (shallowAssembly.CatalogName == "EntityManager")
            {
               //Creates an instance of thepredefined virtual provider
               return CExternalSourceFactory.createDataProvider(htProviderMetadata["Provider"].ToString());
            }
            else
            {
               // Loads assembly
               return GetAndLoadAssemblyForVirtualProvider(shallowAssembly,
                  sClassProviderName);
            }
         }
         catch (Exception exp)
         {
            // A CEntityManagerException from the loader or from the interface check passes through
            // with its own number. Anything else is wrapped as eCEntityDoesNotLoad, naming the
            // class and the assembly.
            if (exp is CEntityManagerException)
            {
               throw;
            }

            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_NotLoad",
                     "CEntityManager - Could not load class {0} in assembly {1}"),
                  sClassProviderName, shallowAssembly.CatalogName), exp);
         }
      }

      /// <summary>
      /// Loads the assembly for virtual provider.
      /// </summary>
      /// <param name="shallowAssembly">The assembly.</param>
      /// <param name="sClassProviderName">Name of the class provider.</param>
      /// <returns>IProviderVirtualDA.</returns>
      /// <exception cref="CEntityManagerException">CEntityAssemblyMgr_IProviderDA - CEntityManager - Class  + sClassProviderName +  in assembly</exception>
      private static IProviderVirtualDA GetAndLoadAssemblyForVirtualProvider(Prirenor.Metadata.Assembly.Assembly shallowAssembly,
         string sClassProviderName)
      {
         // Shared loading path for IProviderVirtualDA classes. It loads the assembly or reuses it
         // from the map, resolves sClassProviderName case-insensitively, checks the interface by
         // name and lets CExternalSourceFactory create the instance.
         IProviderVirtualDA providerVirtualDA;
         Assembly assemblyLibrary = LoadAssemblyIntoCurrentApplication(shallowAssembly);

         // Gets type
         Type classType = assemblyLibrary.GetType(sClassProviderName, true, true);

         // ImplementsInterface matches interfaces by their full type name, so a copy of
         // IProviderVirtualDA loaded in another context still passes.
         if (ImplementsInterface(classType, typeof (IProviderVirtualDA)))
         {
            providerVirtualDA = CExternalSourceFactory.createDataProvider(classType);
         }
         else
         {
            // Throws exception because the provider virtual class does not implement the
            // interface
            throw new CEntityManagerException(
               BaseApplicationException.ENumberError.eCEntityDoesNotImplementProviderVirtualization,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_IProviderDA",
                     "CEntityManager - Class {0} in assembly {1} does not implement IProviderVirtualDA interface"),
                  sClassProviderName, shallowAssembly.CatalogName));
         }
         return providerVirtualDA;
      }

      /// <summary>
      /// Gets the entity virtual da class.
      /// </summary>
      /// <param name="providerVirtualDA">The provider virtual da.</param>
      /// <param name="shallowAssembly">The assembly library.</param>
      /// <param name="sClassEntityName">Name of the class entity.</param>
      /// <param name="sFullClassEntityName">Full name of the class entity.</param>
      /// <param name="htMetadata">The ht metadata.</param>
      /// <returns>IEntityVirtualDA.</returns>
      internal static IEntityVirtualDA GetEntityVirtualDAClass(IProviderVirtualDA
         providerVirtualDA, Prirenor.Metadata.Assembly.Assembly shallowAssembly,
         string sClassEntityName, string sFullClassEntityName, HybridDictionary htMetadata)
      {
         // Requires the operation cache because the created entity is registered in the
         // operation's ENTDA map.
         if (!CCacheManager.OperationCache.Enabled)
            throw new CEntityManagerException(
               BaseApplicationException.ENumberError.eCEntityInstantiationWithoutOperationCache,
               "CEntityAssemblyManager - Operation cache must be enabled in order to use interface entities");

         try
         {
            // Both names must be non-null and non-empty. The inner exception names the assembly
            // when its catalog name is missing, otherwise the class.
            if (UtilCommons.IsNull(shallowAssembly.CatalogName) || UtilCommons.IsNull(sClassEntityName) ||
                shallowAssembly.CatalogName.Length == 0 || sClassEntityName.Length == 0)
            {
               var argNullException =
                  new ArgumentNullException(
                     shallowAssembly.CatalogName == null || shallowAssembly.CatalogName.Length == 0
                        ? "sAssemblyName"
                        : "sClassName");
               throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityIncompleteData,
                  CResources.GetResourceString("CEntityAssemblyMgr_NotSpec",
                     "CEntityManager - Either assembly name or class name not specified"), argNullException);
            }

            HybridDictionary htEntities = GetCurrentEntityDAClasses();

            IEntityVirtualDA entityVirtualDA;

            // Built-in entities are created around the given providerVirtualDA, while loaded ones
            // are created from their type and only receive the provider through Init below.
            if (shallowAssembly.CatalogName == "EntityManager")
            {
               //Creates an instance of thepredefined virtual provider
               entityVirtualDA = CExternalSourceFactory.createVirtualEntity(providerVirtualDA);
            }
            else
            {
               // Loads assembly
               entityVirtualDA = GetAndLoadAssemblyForVirtualEntity(shallowAssembly,
                  sFullClassEntityName);
            }

            // A new instance is created on every call, but the ENTDA map keeps only the first one
            // registered under a given short class name. Later instances are returned and
            // initialized without replacing that entry.
            if (!(htEntities.Contains(sClassEntityName)))
            {
               htEntities.Add(sClassEntityName, entityVirtualDA);
            }

            // Inits the entity
            entityVirtualDA.Init(providerVirtualDA, htMetadata);

            return entityVirtualDA;
         }
         catch (Exception exp)
         {
            // CEntityManagerException, including failures from Init, keeps its own number.
            // Anything else becomes eCEntityDoesNotLoad.
            if (exp is CEntityManagerException)
            {
               throw;
            }

            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_NotLoad",
                     "CEntityManager - Could not load class {0} in assembly {1}"),
                  sFullClassEntityName, shallowAssembly.CatalogName), exp);
         }
      }

        /// <summary>
        /// Loads the assembly for virtual entity.
        /// </summary>
        /// <param name="shallowAssembly">The assembly library.</param>
        /// <param name="sFullClassEntityName">Full name of the class entity.</param>
        /// <returns>IEntityVirtualDA.</returns>
        /// <exception cref="CEntityManagerException">
        /// CEntityAssemblyMgr_IEntityDA - CEntityManager - Class  + sFullClassEntityName +
        /// in asses
        /// </exception>
        private static IEntityVirtualDA GetAndLoadAssemblyForVirtualEntity(
         Prirenor.Metadata.Assembly.Assembly shallowAssembly, string sFullClassEntityName)
      {
         // Resolves the full, namespace-qualified class name case-insensitively, not the short
         // name used as the ENTDA key, and accepts the type only if it implements
         // IEntityVirtualDA.
         IEntityVirtualDA entityVirtualDA;
         Assembly assemblyLibrary = LoadAssemblyIntoCurrentApplication(shallowAssembly);

         // Gets type
         Type classType = assemblyLibrary.GetType(sFullClassEntityName, true, true);

         if (ImplementsInterface(classType, typeof (IEntityVirtualDA)))
         {
            // Creates an instance
            entityVirtualDA = CExternalSourceFactory.createVirtualEntity(classType);
         }
         else
         {
            // Throws exception because the entity class does not implement IProviderVirtualDA
            // interface
            throw new CEntityManagerException(
               BaseApplicationException.ENumberError.eCEntityDoesNotImplementEntityVirtualization,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_IEntityDA",
                     "CEntityManager - Class {0} in assembly {1} does not implement IEntityDA interface"),
                  sFullClassEntityName, shallowAssembly.CatalogName));
         }
         return entityVirtualDA;
      }

      /// <summary>
      /// Creates a new ICustomVirtualizationDA on every call and caches nothing, although the
      /// operation cache must still be enabled. Init receives only the provider, not entity
      /// metadata; entityMetadata is used by nothing in this method.
      /// </summary>
      internal static ICustomVirtualizationDA GetCustomVirtualizationDAClass(
         ICustomProviderDA provider, Prirenor.Metadata.Assembly.Assembly shallowAssembly,
         string sClassEntityName, string sFullClassEntityName, HybridDictionary entityMetadata)
      {
         if (!CCacheManager.OperationCache.Enabled)
            throw new CEntityManagerException(
               BaseApplicationException.ENumberError.eCEntityInstantiationWithoutOperationCache,
               "CEntityAssemblyManager - Operation cache must be enabled in order to use interface entities");

         try
         {
            if (UtilCommons.IsNull(shallowAssembly.CatalogName) || UtilCommons.IsNull(sClassEntityName) ||
                shallowAssembly.CatalogName.Length == 0 || sClassEntityName.Length == 0)
            {
               var argNullException =
                  new ArgumentNullException(
                     shallowAssembly.CatalogName == null || shallowAssembly.CatalogName.Length == 0
                        ? "sAssemblyName"
                        : "sClassName");
               throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityIncompleteData,
                  CResources.GetResourceString("CEntityAssemblyMgr_NotSpec",
                     "CEntityManager - Either assembly name or class name not specified"), argNullException);
            }

            ICustomVirtualizationDA entity;
            // Three catalog names, EntityManager, CEntityVirtualDAOleDb and
            // CReplicationEntityDAOleDb, select the built-in implementation created around
            // provider. Any other name is loaded as an external assembly.
            if (shallowAssembly.CatalogName == "EntityManager" || 
                shallowAssembly.CatalogName == "CEntityVirtualDAOleDb" || 
                shallowAssembly.CatalogName == "CReplicationEntityDAOleDb")
            {
               //Creates an instance of thepredefined virtual provider
               entity = CExternalSourceFactory.CreateVirtualEntity(provider);
            }
            else
            {
               // Loads assembly
               entity = GetAndLoadAssemblyForCustomVirtualization(shallowAssembly,
                  sFullClassEntityName);
            }

            // Inits the entity
            entity.Init(provider);

            return entity;
         }
         catch (CEntityManagerException)
         {
            // Throws child exception class
            throw;
         }
         catch (Exception exp)
         {
            // Reached by non-CEntityManagerException failures, such as a failing Init or a type
            // that GetType cannot find, and reported as eCEntityDoesNotLoad.
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_NotLoad",
                     "CEntityManager - Could not load class {0} in assembly {1}"),
                  sFullClassEntityName, shallowAssembly.CatalogName), exp);
         }
      }

      /// <summary>
      /// Same load, resolve and check sequence as the IEntityVirtualDA loader, but it requires
      /// ICustomVirtualizationDA and creates the instance through the CreateVirtualEntity overload
      /// that takes a Type.
      /// </summary>
      private static ICustomVirtualizationDA GetAndLoadAssemblyForCustomVirtualization(
         Prirenor.Metadata.Assembly.Assembly shallowAssembly, string sFullClassEntityName)
      {
         ICustomVirtualizationDA entityVirtualDA;
         Assembly assemblyLibrary = LoadAssemblyIntoCurrentApplication(shallowAssembly);

         // Gets type
         Type classType = assemblyLibrary.GetType(sFullClassEntityName, true, true);

         if (ImplementsInterface(classType, typeof (ICustomVirtualizationDA)))
         {
            // Creates an instance
            entityVirtualDA = CExternalSourceFactory.CreateVirtualEntity(classType);
         }
         else
         {
            // Throws exception because the entity class does not implement IProviderVirtualDA
            // interface
            throw new CEntityManagerException(
               BaseApplicationException.ENumberError.eCEntityDoesNotImplementEntityVirtualization,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_IEntityDA",
                     "CEntityManager - Class {0} in assembly {1} does not implement IEntityDA interface"),
                  sFullClassEntityName, shallowAssembly.CatalogName));
         }
         return entityVirtualDA;
      }

      /// <summary>
      /// Gets the init entity virtual da class.
      /// </summary>
      /// <param name="shallowAssembly">The shallow assembly.</param>
      /// <param name="sFullClassEntityName">Full name of the class entity.</param>
      /// <returns>IEntityVirtualDA.</returns>
      internal static IEntityVirtualDA GetInitEntityVirtualDAClass(
         Prirenor.Metadata.Assembly.Assembly shallowAssembly, string sFullClassEntityName)
      {
         // Creates an entity class without a provider, without metadata and without the operation
         // cache; this method does not call Init on the result. Built-in entities are a bare
         // CEntityVirtualDAOleDb.
         IEntityVirtualDA entityVirtualDA;
         try
         {
            // The test is inverted compared with the other methods, so a null or empty catalog
            // name also takes the loading branch. LoadAssemblyIntoCurrentApplication rejects it
            // with eCEntityAssemblyNameNotSpecified, which passes through the catch unchanged.
            if (shallowAssembly.CatalogName != "EntityManager")
            {
               // Loads assembly
               entityVirtualDA = GetAndLoadAssemblyForVirtualEntity(shallowAssembly,
                  sFullClassEntityName);
            }
            else
            {
               //Creates an instance of the predefined virtual provider
               entityVirtualDA = new CEntityVirtualDAOleDb();
            }
         }
         catch (Exception exp)
         {
            if (exp is CEntityManagerException)
            {
               throw;
            }

            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_NotLoad",
                     "CEntityManager - Could not load class {0} in assembly {1}"),
                  sFullClassEntityName, shallowAssembly.CatalogName), exp);
         }

         return entityVirtualDA;
      }

      /// <summary>
      /// Gets the replication entity da class.
      /// </summary>
      /// <param name="providerVirtualDA">The provider virtual da.</param>
      /// <param name="sProviderName">Name of the s provider.</param>
      /// <param name="shallowAssembly">The shallow assembly.</param>
      /// <param name="sClassReplicationName">Name of the s class replication.</param>
      /// <param name="sFullClassReplicationName">Full name of the s class replication.</param>
      /// <param name="htMetadata">The ht metadata.</param>
      /// <returns>IReplicationEntDA.</returns>
      internal static IReplicationEntDA GetReplicationEntityDAClass(IProviderVirtualDA
         providerVirtualDA, string sProviderName, Prirenor.Metadata.Assembly.Assembly shallowAssembly,
         string sClassReplicationName, string sFullClassReplicationName, HybridDictionary htMetadata)
      {
         // Requires the operation cache because replication handlers are kept per operation in the
         // REPDA map.
         if (!CCacheManager.OperationCache.Enabled)
            throw new CEntityManagerException(
               BaseApplicationException.ENumberError.eCEntityInstantiationWithoutOperationCache,
               "CEntityAssemblyManager - Operation cache must be enabled in order to use interface entities");

         try
         {
            if (UtilCommons.IsNull(shallowAssembly.CatalogName) || UtilCommons.IsNull(sClassReplicationName) ||
                shallowAssembly.CatalogName.Length == 0 || sClassReplicationName.Length == 0)
            {
               var argNullException =
                  new ArgumentNullException(
                     shallowAssembly.CatalogName == null || shallowAssembly.CatalogName.Length == 0
                        ? "sAssemblyName"
                        : "sClassName");
               throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityIncompleteData,
                  CResources.GetResourceString("CEntityAssemblyMgr_NotSpec",
                     "CEntityManager - Either assembly name or class name not specified"), argNullException);
            }

            HybridDictionary htReplicates = GetCurrentReplicationDAClasses();

            IReplicationEntDA entityVirtualDA;

            // Handlers are keyed by provider name, not by class name, so there is one handler per
            // provider per operation. A second call for the same provider with a different class
            // gets the first handler back.
            if (htReplicates[sProviderName] == null)
            {
               if (shallowAssembly.CatalogName == "EntityManager")
               {
                  //Creates an instance of thepredefined virtual provider
                  entityVirtualDA = CExternalSourceFactory.createReplicateEntity(providerVirtualDA);
               }
               else
               {
                  // Loads assembly
                  Assembly assemblyLibrary = LoadAssemblyIntoCurrentApplication(shallowAssembly);

                  // Gets type
                  Type classType = assemblyLibrary.GetType(sFullClassReplicationName, true, true);

                  // The replication class must implement IReplicationEntDA, checked by interface
                  // name; otherwise the call fails with
                  // eCEntityDoesNotImplementReplicationEntVirtualization.
                  if (ImplementsInterface(classType, typeof(IReplicationEntDA)))
                  {
                     entityVirtualDA = CExternalSourceFactory.createReplicateEntity(classType);
                  }
                  else
                  {
                     // Throws exception because the entity class does not implement IProviderVirtualDA
                     // interface
                     throw new CEntityManagerException(
                        BaseApplicationException.ENumberError.eCEntityDoesNotImplementReplicationEntVirtualization,
                        string.Format(
                           CResources.GetResourceString("CEntityAssemblyMgr_IRepDA",
                              "CEntityManager - Class {0} in assembly {1} does not implement IReplicationDA interface"),
                           sFullClassReplicationName, shallowAssembly.CatalogName));
                  }
               }

               // Stored before Init runs, so if Init throws, the instance still stays cached and a
               // later call in the operation runs Init on it again.
               htReplicates.Add(sProviderName, entityVirtualDA);
            }
            else
            {
               // A reused handler is re-initialized below with the provider and metadata of this
               // call, just like a new one.
               entityVirtualDA = (IReplicationEntDA)htReplicates[sProviderName];
            }

            // Inits the entity
            entityVirtualDA.Init(providerVirtualDA, htMetadata);

            return entityVirtualDA;
         }
         catch (Exception exp)
         {
            if (exp is CEntityManagerException)
            {
               throw;
            }

            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_NotLoad",
                     "CEntityManager - Could not load class {0} in assembly {1}"),
                  sFullClassReplicationName, shallowAssembly.CatalogName), exp);
         }
      }

      /// <summary>
      /// Variant that takes the assembly only by name. It shares the REPDA map and its
      /// provider-name key with GetReplicationEntityDAClass, so an entry stored by that method
      /// under the same provider name reaches the cast in the reuse branch. If that entry is not an
      /// ICustomReplicationDA, the cast fails and the failure is reported as eCEntityDoesNotLoad.
      /// </summary>
      internal static ICustomReplicationDA GetCustomReplicationDAClass(ICustomProviderDA provider, string sProviderName, string sAssemblyReplicationName, string sClassReplicationName, string sFullClassReplicationName, HybridDictionary htMetadata)
      {
         if (!CCacheManager.OperationCache.Enabled)
            throw new CEntityManagerException(
               BaseApplicationException.ENumberError.eCEntityInstantiationWithoutOperationCache,
               "CEntityAssemblyManager - Operation cache must be enabled in order to use interface entities");

         try
         {
            if (UtilCommons.IsNull(sAssemblyReplicationName) || UtilCommons.IsNull(sClassReplicationName) ||
                sAssemblyReplicationName.Length == 0 || sClassReplicationName.Length == 0)
            {
               var argNullException =
                  new ArgumentNullException(
                     sAssemblyReplicationName == null || sAssemblyReplicationName.Length == 0
                        ? "sAssemblyName"
                        : "sClassName");
               throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityIncompleteData,
                  CResources.GetResourceString("CEntityAssemblyMgr_NotSpec",
                     "CEntityManager - Either assembly name or class name not specified"), argNullException);
            }

            HybridDictionary replicates = GetCurrentReplicationDAClasses();

            ICustomReplicationDA entityVirtualDA;

            if (replicates[sProviderName] == null)
            {
               if (sAssemblyReplicationName == "EntityManager")
               {
                  //Creates an instance of thepredefined virtual provider
                  entityVirtualDA = CExternalSourceFactory.CreateReplicateEntity(provider);
               }
               else
               {
                  // Loads assembly
                  Prirenor.Metadata.Assembly.Assembly library = new Prirenor.Metadata.Assembly.Assembly { CatalogName = sAssemblyReplicationName };
                  // A metadata object carrying only CatalogName is enough, because
                  // LoadAssemblyIntoCurrentApplication reads nothing else from its argument.
                  Assembly assemblyLibrary = LoadAssemblyIntoCurrentApplication(library);

                  // Gets type
                  Type classType = assemblyLibrary.GetType(sFullClassReplicationName, true, true);

                  if (ImplementsInterface(classType, typeof(ICustomReplicationDA)))
                  {
                     entityVirtualDA = CExternalSourceFactory.CreateReplicateEntity(classType);
                  }
                  else
                  {
                     // Throws exception because the entity class does not implement IProviderVirtualDA
                     // interface
                     throw new CEntityManagerException(
                        BaseApplicationException.ENumberError.eCEntityDoesNotImplementReplicationEntVirtualization,
                        string.Format(
                           CResources.GetResourceString("CEntityAssemblyMgr_IRepDA",
                              "CEntityManager - Class {0} in assembly {1} does not implement IReplicationDA interface"),
                           sFullClassReplicationName, sAssemblyReplicationName));
                  }
               }

               replicates.Add(sProviderName, entityVirtualDA);
            }
            else
            {
               entityVirtualDA = (ICustomReplicationDA)replicates[sProviderName];
            }

            // Inits the entity
            entityVirtualDA.Init(provider);

            return entityVirtualDA;
         }
         catch (CEntityManagerException)
         {
            // Throws child exception class
            throw;
         }
         catch (Exception exp)
         {
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
               string.Format(
                  CResources.GetResourceString("CEntityAssemblyMgr_NotLoad",
                     "CEntityManager - Could not load class {0} in assembly {1}"),
                  sFullClassReplicationName, sAssemblyReplicationName), exp);
         }
      }

      /// <summary>
      ///   Commit external transactions
      /// </summary>
      public static void CommitExternalTransactions()
      {
         // The foreach casts each value of this operation's PRVDA map to ITransactionalProvider,
         // so every cached provider must implement it. Providers are committed in enumeration
         // order, and an exception from one stops the loop before the rest. If no provider was
         // created, an empty map is created and registered, and nothing is committed.
         foreach (ITransactionalProvider providerInterface in GetCurrentProviderDAClasses().Values)
            providerInterface.Commit();
      }

      /// <summary>
      ///   Rollback external transactions
      /// </summary>
      public static void RollbackExternalTransactions()
      {
         // Same walk as the commit: each cached provider must be an ITransactionalProvider, and a
         // throwing rollback leaves the remaining providers untouched.
         foreach (ITransactionalProvider providerInterface in GetCurrentProviderDAClasses().Values)
            providerInterface.Rollback();
      }

      /// <summary>
      ///   Loads an external library
      /// </summary>
      /// <param name = "shallowAssembly">The assembly metadata object</param>
      /// <returns>Returns loaded assembly</returns>
      private static Assembly LoadAssemblyIntoCurrentApplication(Prirenor.Metadata.Assembly.Assembly shallowAssembly)
      {
         // Checked outside the try, so this error keeps eCEntityAssemblyNameNotSpecified instead
         // of being wrapped as eCEntityDoesNotLoadAss.
         if (UtilCommons.IsNull(shallowAssembly.CatalogName) || shallowAssembly.CatalogName.Length == 0)
         {
            var argNullException = new ArgumentNullException("sAssemblyName");
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityAssemblyNameNotSpecified,
                                              CResources.GetResourceString("CEntityAssemblyMgr_NotName",
                                                                           "CEntityManager - Assembly name not specified"),
                                              argNullException);
         }

         Assembly assembly;

         try
         {
            // Fast path for an assembly already loaded under this exact catalog name, with no lock
            // and no metadata access.
            if (assemblyManager.m_htEMAssemblies.Contains(shallowAssembly.CatalogName))
            {
               // Gets assembly from collection
               return (Assembly)assemblyManager.m_htEMAssemblies[shallowAssembly.CatalogName];
            }
            else
            {
               // Load assembly file from database
               var metadataManager =
               Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
               // Starts from the assembly record with this name, then scans every AssemblyClass.
               // When one has the requested name as its catalog name, its parent assembly replaces
               // the record, and the last such match wins, so a class catalog name also resolves
               // to the assembly that contains it. A matching class with a null ParentId throws
               // from .Value.
               Prirenor.Metadata.Assembly.Assembly assemblyMetadata =
                  metadataManager.GetByName<Prirenor.Metadata.Assembly.Assembly>(
                     shallowAssembly.CatalogName);
               foreach (AssemblyClass expEntity in Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetAll<AssemblyClass>())
               {
                  if (expEntity.CatalogName.Equals(shallowAssembly.CatalogName))
                  {
                     var metadataManager2 =
                        Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
                     assemblyMetadata =
                        metadataManager2.GetById<Prirenor.Metadata.Assembly.Assembly>(
                           expEntity.ParentId.Value);
                  }
               }

               // Null only when neither the name lookup nor the class scan produced a record.
               if (assemblyMetadata == null)
               {
                  throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityAssemblyNotFound, "CEntityAssemblyManager - Assembly not found: " + shallowAssembly.CatalogName);
               }

               // The stored file name is placed under the application's assembly folder; for
               // example, folder C:\app\bin and File Custom.dll give C:\app\bin\Custom.dll.
               string sPathResolvedAssembly = Path.Combine(GetAssemblyLocation(), assemblyMetadata.File);

               // Store the .dll file
               CheckAndReplaceAssemblyWhenChanges(assemblyMetadata, sPathResolvedAssembly);

               // validate the binary file has been loaded
               if (UtilCommons.IsEmpty(assemblyMetadata.BinaryFile))
               {
                  throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityInvalidAssembly,
                                                    "CEntityAssemblyManager - Assembly file not found in database: " +
                                                    assemblyMetadata.CatalogName);
               }

               // Loads the assembly into memory
               assembly = Assembly.LoadFrom(sPathResolvedAssembly);

               // Stores the assembly loaded
               lock (assemblyManager.m_htEMAssemblies)
               {
                  // Checked again under the lock because two threads can miss the fast path and
                  // load the same assembly at once. The first Assembly stored wins, and both
                  // callers return that one.
                  if (!assemblyManager.m_htEMAssemblies.Contains(assemblyMetadata.CatalogName))
                  {
                     assemblyManager.m_htEMAssemblies.Add(assemblyMetadata.CatalogName, assembly);
                  }
               }

               // Read back under the metadata record's catalog name, which is also the key stored
               // above. When a class name resolved to its parent assembly, this key differs from
               // the requested name, so such requests never hit the fast path.
               return (Assembly)assemblyManager.m_htEMAssemblies[assemblyMetadata.CatalogName];
            }
         }
         catch (Exception exp)
         {
            // Every failure inside the try, including assembly-not-found and empty-binary errors,
            // is wrapped as eCEntityDoesNotLoadAss, with the original kept as the inner exception.
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityDoesNotLoadAss,
                                              string.Format(
                                                 CResources.GetResourceString("CEntityAssemblyMgr_NotLoadAss",
                                                                              "CEntityManager - Could not load assembly {0}"
                                                                                )
                                                        , shallowAssembly.CatalogName), exp);
         }
      }

      /// <summary>
      /// Chooses the folder that stored assemblies are written to and loaded from: the AppDomain
      /// base directory, or its private search path when one is set, as ASP.NET does for its bin
      /// folder.
      /// </summary>
      private static string GetAssemblyLocation()
      {
         string sRelativePath = AppDomain.CurrentDomain.RelativeSearchPath;
         string sBase = AppDomain.CurrentDomain.BaseDirectory;

         if (!string.IsNullOrEmpty(sRelativePath))
         {
            // A relative search path is joined to the base by plain concatenation with no
            // separator added, so base C:\app\ and relative bin give C:\app\bin. A search path
            // that already contains the base is used unchanged.
            if (!sRelativePath.Contains(sBase))
            {
               return sBase + sRelativePath;
            }

            return sRelativePath;
         }

         return sBase;
      }

      /// <summary>
      /// Keeps the file on disk identical to the binary stored in metadata. The file is left alone
      /// only when it exists, has exactly the binary's length and matches it byte for byte; in
      /// every other case it is recreated from the binary.
      /// </summary>
      private static void CheckAndReplaceAssemblyWhenChanges(Prirenor.Metadata.Assembly.Assembly assembly, string assemblyPath)
      {
         bool update = true;
         byte[] assemblyToLoad = assembly.BinaryFile;
         // A null binary counts as length 0, so an existing empty file matches it.
         int bufferSize = 0;

         if (assemblyToLoad != null)
         {
            bufferSize = assemblyToLoad.Length;
         }

         if (File.Exists(assemblyPath) && new FileInfo(assemblyPath).Length == bufferSize)
         {
            update = false;

            using (var fileStream = File.OpenRead(assemblyPath))
            {
               var fileSize = fileStream.Length;

               // Stops at the first differing byte. The array index is evaluated before ReadByte
               // advances the stream, so byte i of the file is compared with element i of the
               // binary.
               while (fileStream.Position < fileSize && !update)
               {
                  update = (assemblyToLoad[fileStream.Position] != fileStream.ReadByte());
               }

               fileStream.Close();
            }
         }

         if (update)
         {
            // File.Create truncates an existing file, so the rewritten file holds exactly
            // bufferSize bytes.
            FileStream fileStream = File.Create(assemblyPath, bufferSize);
            fileStream.Write(assemblyToLoad, 0, bufferSize);
            fileStream.Close();
         }
      }

      /// <summary>
      /// Matches interfaces through FindInterfaces with InterfaceFilter, which compares type names
      /// instead of Type identity. An interface of the same full name loaded from another copy of
      /// its assembly therefore still counts as implemented. A failure during the check becomes
      /// eCEntityGeneric.
      /// </summary>
      internal static bool ImplementsInterface(Type tTypeToCheck, Type tInterfaceToCheck)
      {
         try
         {
            var tf = new TypeFilter(InterfaceFilter);
            return tTypeToCheck.FindInterfaces(tf, tInterfaceToCheck).Length != 0;
         }
         catch (Exception e)
         {
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityGeneric,
                                              string.Format(
                                                 CResources.GetResourceString("CEntityAssemblyMgr_NotListener",
                                                                              "Could not validate if type {0} implements {1} listener interface"
                                                                                )
                                                        , tTypeToCheck.ToString(), tInterfaceToCheck.ToString()), e);
         }
      }

      /// <summary>
      /// oCriteria is the interface Type passed to FindInterfaces, and ToString on both sides
      /// yields the namespace-qualified names that are compared.
      /// </summary>
      private static bool InterfaceFilter(Type oType, object oCriteria)
      {
         return (oType.ToString() == oCriteria.ToString());
      }

      /// <summary>
      /// Returns this operation's provider map, creating an empty one and registering it on first
      /// use; the region and the key are both "PRVDA".
      /// </summary>
      private static HybridDictionary GetCurrentProviderDAClasses()
      {
         HybridDictionary providers;

         var providerCache = PrireNor.Cache.CCacheManager.OperationCache.GetData("PRVDA",
                                                                        "PRVDA");

         if (providerCache == null)
         {
            providers = new HybridDictionary();
            CCacheManager.OperationCache.Add("PRVDA", "PRVDA",
                                             providers);
         }
         else
         {
            providers = (HybridDictionary)providerCache;
         }

         return providers;
      }

      /// <summary>
      /// Same lazy creation for the entity map under region and key "ENTDA".
      /// </summary>
      private static HybridDictionary GetCurrentEntityDAClasses()
      {
         HybridDictionary entities;

         var entitiesCache = PrireNor.Cache.CCacheManager.OperationCache.GetData("ENTDA",
                                                                        "ENTDA");

         if (entitiesCache == null)
         {
            entities = new HybridDictionary();
            CCacheManager.OperationCache.Add("ENTDA", "ENTDA",
                                             entities);
         }
         else
         {
            entities = (HybridDictionary)entitiesCache;
         }

         return entities;
      }

      /// <summary>
      /// Same lazy creation for the replication map under region and key "REPDA". It is shared by
      /// both replication lookup methods.
      /// </summary>
      private static HybridDictionary GetCurrentReplicationDAClasses()
      {
         HybridDictionary replicates;

         var replicationCache = PrireNor.Cache.CCacheManager.OperationCache.GetData("REPDA",
                                                                        "REPDA");

         if (replicationCache == null)
         {
            replicates = new HybridDictionary();
            CCacheManager.OperationCache.Add("REPDA", "REPDA",
                                             replicates);
         }
         else
         {
            replicates = (HybridDictionary)replicationCache;
         }

         return replicates;
      }
   }
}
