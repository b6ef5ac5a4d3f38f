/*
 * Creates data-access objects for a chosen database backend by reflection. A provider is picked
 * from an EProviderType value or from a provider string. The entity and replication objects are
 * then picked from that provider's runtime class name, so callers create the provider first and
 * pass it in. Each kind of object also has an overload that instantiates any given Type directly.
 * The only shared state is two static lookup tables, each filled on first read.
 */
using System;
using System.Collections;
using PrireNor.Defs;
using PrireNor.EntityManager.Implementation.Ora;
using PrireNor.EntityManager.Implementation.OleDb;
using PrireNor.EntityManager.Implementation.SqlServer;
using PrireNor.EntityManager.Interfaces;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.Implementation
{

    public class CExternalSourceFactory
    {
        // PROPIEDADES PRIVADAS PARA LA INSTANCIACION DE LOS OBJETOS //
        static Hashtable m_htProviderTypes;
        static Hashtable m_htEntityTypes;
        /// <summary>
        /// Maps each EProviderType to the provider class to instantiate; the table is built on
        /// first access and the same table is returned afterwards.
        /// </summary>
        static Hashtable ProviderTypes
        {
            get
            {
                // The null check makes the three Add calls run once, on first read; Hashtable.Add
                // throws on a repeated key, so refilling the same table would fail.
                if (m_htProviderTypes == null)
                {
                    m_htProviderTypes = new Hashtable();
                    m_htProviderTypes.Add(EProviderType.MSSqlClient, typeof(CProviderVirtualDASqlServer));
                    m_htProviderTypes.Add(EProviderType.Oracle, typeof(CProviderVirtualDAOracle));
                    m_htProviderTypes.Add(EProviderType.MSOleDb, typeof(CProviderVirtualDAOleDB));
                }
                return m_htProviderTypes;
            }
        }
        /// <summary>
        /// Pairs each EProviderType with the entity class for that backend, built lazily in the
        /// same way as ProviderTypes.
        /// </summary>
        static Hashtable EntityTypes
        {
            get
            {
                if (m_htEntityTypes == null)
                {
                    m_htEntityTypes = new Hashtable();
                    m_htEntityTypes.Add(EProviderType.MSSqlClient, typeof(CEntityVirtualDASqlServer));
                    m_htEntityTypes.Add(EProviderType.Oracle, typeof(CEntityVirtualDAOracle));
                    m_htEntityTypes.Add(EProviderType.MSOleDb, typeof(CEntityVirtualDAOleDb));
                }
                return m_htEntityTypes;
            }
        }

        /// <summary>
        /// Looks the enum up in ProviderTypes; a value with no entry gives null from the Hashtable
        /// indexer, so the method returns null instead of throwing.
        /// </summary>
        public static IProviderVirtualDA createDataProvider(EProviderType eProviderType)
        {
            Type oType = (Type)ProviderTypes[eProviderType];
            IProviderVirtualDA oProvider = null;
            if (oType != null)
                oProvider = (IProviderVirtualDA)Activator.CreateInstance(oType);
            return oProvider;
        }
        /// <summary>
        /// Instantiates any Type through its public parameterless constructor; a null type throws
        /// ArgumentNullException, and an object that does not implement IProviderVirtualDA throws
        /// InvalidCastException on the cast.
        /// </summary>
        public static IProviderVirtualDA createDataProvider(Type prType)
        {
            return (IProviderVirtualDA)Activator.CreateInstance(prType);
        }
        /// <summary>
        /// Creates the data provider.
        /// </summary>
        /// <param name="sProviderType">Type of the s provider.</param>
        /// <returns></returns>
        public static IProviderVirtualDA createDataProvider(String sProviderType)
        {
            IProviderVirtualDA oProvider = null;

            // Any string other than the two listed, including null or empty, falls to the default
            // and gives the OLE DB provider; all three enum keys are in ProviderTypes, so this
            // overload returns a provider instead of null. Example: "SQLOLEDB" gives the SQL
            // Server provider, "MSDAORA" the Oracle one and "ABC" the OLE DB one.
            switch (sProviderType)
            {
                case "SQLOLEDB":
                    oProvider = createDataProvider(EProviderType.MSSqlClient);
                    break;
                case "MSDAORA":
                    oProvider = createDataProvider(EProviderType.Oracle);
                    break;
                default:
                    oProvider = createDataProvider(EProviderType.MSOleDb);
                    break;
            }

            return oProvider;

        }

        public static IEntityVirtualDA createVirtualEntity(IProviderVirtualDA ProviderVirtual)
        {
            IEntityVirtualDA virtualEntityDa = null;
            // Matches on the short runtime class name without namespace, so a subclass of a
            // built-in provider does not match and throws; any class with one of these names
            // matches. A null argument throws NullReferenceException here.
            string providerType = ProviderVirtual.GetType().Name;
            // get the data  access entity based in provider
            switch (providerType)
            {
                case "CProviderVirtualDASqlServer":
                    virtualEntityDa = (IEntityVirtualDA)Activator.CreateInstance(typeof(CEntityVirtualDASqlServer));
                    break;
                case "CProviderVirtualDAOracle":
                    virtualEntityDa = (IEntityVirtualDA)Activator.CreateInstance(typeof(CEntityVirtualDAOracle));
                    break;
                case "CProviderVirtualDAOleDB":
                    virtualEntityDa = (IEntityVirtualDA)Activator.CreateInstance(typeof(CEntityVirtualDAOleDb));
                    break;
                // Reached for any provider class other than the three built-in ones, such as a
                // custom provider.
                default:
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityClassUnknown, "Unknown built-in entity class");
            }
            return virtualEntityDa;
        }

        /// <summary>
        /// For callers that already know the entity class; no name switch is used, and the
        /// constructor and cast rules are those of the Type overload of createDataProvider.
        /// </summary>
        public static IEntityVirtualDA createVirtualEntity(Type prType)
        {
            return (IEntityVirtualDA)Activator.CreateInstance(prType);
        }
        
        /// <summary>
        /// Method to create a Virtual Entity class used to custom entities providers.
        /// </summary>
        /// <param name="provider"> Provider object </param>
        /// <returns> Virtual entity data access object</returns>
        public static Interfaces.CustomSource.ICustomVirtualizationDA CreateVirtualEntity(Interfaces.CustomSource.ICustomProviderDA provider)
        {
            Interfaces.CustomSource.ICustomVirtualizationDA virtualEntityDa = null;
            // Same name-based dispatch as createVirtualEntity, but the built-in entity object is
            // cast to ICustomVirtualizationDA, and the cast throws InvalidCastException if that
            // class does not implement it.
            string providerType = provider.GetType().Name;
            // get the data  access entity based in provider
            switch (providerType)
            {
                case "CProviderVirtualDASqlServer":
                    virtualEntityDa = (Interfaces.CustomSource.ICustomVirtualizationDA)Activator.CreateInstance(typeof(CEntityVirtualDASqlServer));
                    break;
                case "CProviderVirtualDAOracle":
                    virtualEntityDa = (Interfaces.CustomSource.ICustomVirtualizationDA)Activator.CreateInstance(typeof(CEntityVirtualDAOracle));
                    break;
                case "CProviderVirtualDAOleDB":
                    virtualEntityDa = (Interfaces.CustomSource.ICustomVirtualizationDA)Activator.CreateInstance(typeof(CEntityVirtualDAOleDb));
                    break;
                default:
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityClassUnknown, "Unknown built-in entity class");
            }
            return virtualEntityDa;
        }

        /// <summary>
        /// Instantiates the given type and casts it to ICustomVirtualizationDA, with no check on
        /// the provider.
        /// </summary>
        public static Interfaces.CustomSource.ICustomVirtualizationDA CreateVirtualEntity(Type prType)
        {
            return (Interfaces.CustomSource.ICustomVirtualizationDA)Activator.CreateInstance(prType);
        }
        
        public static IReplicationEntDA createReplicateEntity(IProviderVirtualDA ProviderVirtual)
        {
            IReplicationEntDA replicateEntityDa = null;
            // Picks the replication class for the backend from the provider's short class name; a
            // name outside the three cases throws CEntityManagerException.
            string providerType = ProviderVirtual.GetType().Name;
            // get the data  access entity based in provider
            switch (providerType)
            {
                case "CProviderVirtualDASqlServer":
                    replicateEntityDa = (IReplicationEntDA)Activator.CreateInstance(typeof(CReplicationEntityDASqlServer));
                    break;
                case "CProviderVirtualDAOracle":
                    replicateEntityDa = (IReplicationEntDA)Activator.CreateInstance(typeof(CReplicationEntityDAOracle));
                    break;
                case "CProviderVirtualDAOleDB":
                    replicateEntityDa = (IReplicationEntDA)Activator.CreateInstance(typeof(CReplicationEntityDAOleDb));
                    break;
                default:
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityClassUnknown, "Unknown built-in entity class");
            }
            return replicateEntityDa;
        }

        /// <summary>
        /// Creates the given replication class directly, needing a public parameterless constructor
        /// and an IReplicationEntDA implementation.
        /// </summary>
        public static IReplicationEntDA createReplicateEntity(Type prType)
        {
            return (IReplicationEntDA)Activator.CreateInstance(prType);
        }

        /// <summary>
        /// Method to create a Replicate Entity class used to custom entities providers.
        /// </summary>
        /// <param name="provider"> Provider object </param>
        /// <returns> Replicate entity data access object</returns>
        public static Interfaces.CustomSource.ICustomReplicationDA CreateReplicateEntity(Interfaces.CustomSource.ICustomProviderDA provider)
        {
            Interfaces.CustomSource.ICustomReplicationDA replicateEntityDa = null;
            // Mirrors createReplicateEntity with the same name matching, but casts the result to
            // ICustomReplicationDA.
            string providerType = provider.GetType().Name;
            // get the data  access entity based in provider
            switch (providerType)
            {
                case "CProviderVirtualDASqlServer":
                    replicateEntityDa = (Interfaces.CustomSource.ICustomReplicationDA)Activator.CreateInstance(typeof(CReplicationEntityDASqlServer));
                    break;
                case "CProviderVirtualDAOracle":
                    replicateEntityDa = (Interfaces.CustomSource.ICustomReplicationDA)Activator.CreateInstance(typeof(CReplicationEntityDAOracle));
                    break;
                case "CProviderVirtualDAOleDB":
                    replicateEntityDa = (Interfaces.CustomSource.ICustomReplicationDA)Activator.CreateInstance(typeof(CReplicationEntityDAOleDb));
                    break;
                default:
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityClassUnknown, "Unknown built-in entity class");
            }
            return replicateEntityDa;
        }

        public static Interfaces.CustomSource.ICustomReplicationDA CreateReplicateEntity(Type prType)
        {
            return (Interfaces.CustomSource.ICustomReplicationDA)Activator.CreateInstance(prType);
        }
    }
}
