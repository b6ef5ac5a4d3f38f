/*
 * Fetches rows from external systems, either replicated or virtualized, and returns them as a
 * DataSet. Each public method wraps plain names into Provider, Assembly and AssemblyClass catalog
 * objects and asks CEntityAssemblyManager for a custom provider data-access object. That provider
 * is then passed to a second factory, for replication or virtualization, whose object runs the
 * actual query. The CEntityMD overloads read metadata dictionaries straight from the entity. The
 * ADataAccessEntities overloads build them from the first environment of a supplied Provider. All
 * members are static and share no state, so calls need no particular order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Provider;
using System.Data;
using System.Web;
using System.Collections.Specialized;
using Prirenor.Metadata;
using ADataAccessEntities = Prirenor.Metadata.Entities.Entity;
using Environment = Prirenor.Metadata.Configuration.Environment.Environment;
using Prirenor.Injection;
using Prirenor.Metadata.Interfaces;
using PrireNor.Cache;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.Metadata.Assembly;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.EntityManager
{
    public class ExternalSystemsFacade
    {
        /// <summary>
        /// Replicated read driven by a CEntityMD. Provider metadata comes from
        /// entity.ProviderMetadata and replication metadata from entity.EntityMetadata. The
        /// external filter is passed through unchanged, and the value 30 is the same fixed last
        /// argument every replication call in this class uses.
        /// </summary>
        public static DataSet GetDataFromReplicatedEntity( CEntityMD entity, AssemblyClassInfo providerAssemblyInfo, AssemblyClassInfo replicationClassInfo, IEnumerable<string> columnList)
        {
            // An empty or null ExternalSource falls back to Source. For example, ExternalSource ""
            // and Source "Clients" query "Clients".
            var sourceEntity = !string.IsNullOrEmpty(entity.ExternalSource) ? entity.ExternalSource : entity.Source;

            var entityProvider = new Provider
            {
                CatalogName = entity.ProviderName
            };

            var providerAssembly = new Assembly
            {
                CatalogName = providerAssemblyInfo.AssemblyName
            };

            var providerClassAssembly = new AssemblyClass
            {
                CatalogName = providerAssemblyInfo.FullClassName
            };

            // The provider object must exist first because the replication factory takes it as its
            // first argument and builds on top of it.
            var providerClass = CEntityAssemblyManager.GetCustomProviderDAClass(entityProvider, providerAssembly, providerClassAssembly, entity.ProviderMetadata);

            var replicationProvider = CEntityAssemblyManager.GetCustomReplicationDAClass(providerClass,
                entity.ProviderName, //provider name 
                replicationClassInfo.AssemblyName, // assembly Name
                replicationClassInfo.ClassName, // class name
                replicationClassInfo.FullClassName, // class full name space
                entity.EntityMetadata);

            return replicationProvider.GetEntity(sourceEntity,
                        columnList.ToArray(),
                        entity.ExternalSourceFilter,
                        30);
        }

        /// <summary>
        /// Replicated read for an ADataAccessEntities entity. The provider name and metadata come
        /// from the supplied Provider rather than the entity. Provider.Environments needs at least
        /// one element: with none, FirstOrDefault yields null and GetDictionaryFromMetadata throws
        /// NullReferenceException when it reads Customs.
        /// </summary>
        public static DataSet GetDataFromReplicatedEntity(ADataAccessEntities entity, AssemblyClassInfo providerAssemblyInfo, AssemblyClassInfo replicationClassInfo, IEnumerable<string> columnList, Provider provider)
        {
            // entity.External must be non-null, since its Source is read before any fallback to
            // entity.Source.
            var sourceEntity = !string.IsNullOrEmpty(entity.External.Source) ? entity.External.Source : entity.Source;

            var entityProvider = new Provider
            {
                CatalogName = provider.CatalogName
            };

            var providerAssembly = new Assembly
            {
                CatalogName = providerAssemblyInfo.AssemblyName
            };

            var providerClassAssembly = new AssemblyClass
            {
                CatalogName = providerAssemblyInfo.FullClassName
            };

            // The metadata dictionary is built separately for each factory call, so the provider
            // and replication objects get two distinct dictionaries with equal contents.
            var providerClass = CEntityAssemblyManager.GetCustomProviderDAClass(entityProvider, 
                                    providerAssembly, 
                                    providerClassAssembly, 
                                    GetDictionaryFromMetadata(provider.Environments.FirstOrDefault()));

            var replicationProvider = CEntityAssemblyManager.GetCustomReplicationDAClass(providerClass,
                provider.CatalogName, //provider name 
                replicationClassInfo.AssemblyName, // assembly Name
                replicationClassInfo.ClassName, // class name
                replicationClassInfo.FullClassName, // class full name space
                GetDictionaryFromMetadata(provider.Environments.FirstOrDefault()));

            // The stored filter is URL-encoded and is decoded before use. For example,
            // "Status%3D%27A%27" becomes "Status='A'", and HttpUtility.UrlDecode also turns '+'
            // into a space.
            return replicationProvider.GetEntity(sourceEntity,
                        columnList.ToArray(),
                        HttpUtility.UrlDecode(entity.External.SourceFilter),
                        30);
        }

        
        /// <summary>
        /// Virtualized read driven by a CEntityMD. The provider object is wrapped by a
        /// virtualization class loaded from entityAssemblyClass, and the query is limited by
        /// numRowsToShow.
        /// </summary>
        public static DataSet GetDataFromVirtualizedEntity(CEntityMD entity, AssemblyClassInfo providerAssemblyClass, AssemblyClassInfo entityAssemblyClass, IEnumerable<string> columnList, int numRowsToShow)
        {
            var sourceEntity = !string.IsNullOrEmpty(entity.ExternalSource) ? entity.ExternalSource : entity.Source;

            var provider = new Provider
            {
                CatalogName = entity.ProviderName
            };

            var providerAssembly = new Assembly
            {
                CatalogName = providerAssemblyClass.AssemblyName
            };

            var providerClassAssembly = new AssemblyClass
            {
                CatalogName = providerAssemblyClass.FullClassName
            };

            // Same provider construction as the replicated path, so both data paths share one
            // provider-loading route.
            var providerClass = CEntityAssemblyManager.GetCustomProviderDAClass(provider, providerAssembly, providerClassAssembly, entity.ProviderMetadata);


            var entityAssembly = new Assembly()
            {
                CatalogName = entityAssemblyClass.AssemblyName
            };
            
            var customProvider = CEntityAssemblyManager.GetCustomVirtualizationDAClass(providerClass,
                                                                                                entityAssembly, 
                                                                                                entityAssemblyClass.ClassName,
                                                                                                entityAssemblyClass.FullClassName,
                                                                                                entity.EntityMetadata);

            // Key column names are the external names of the entity's key attributes, in their
            // enumeration order. For example, keys mapped to "ID" and "CODE" give ["ID", "CODE"].
            var keyColumns = entity.KeyAttributes.Select(keyColumn => keyColumn.ExternalSource).ToArray();

            // A null filter is normalized to string.Empty, so the virtualization class never
            // receives null.
            var externalFilter = !string.IsNullOrEmpty(entity.ExternalSourceFilter) ? entity.ExternalSourceFilter : string.Empty;

            return customProvider.GetEntityInstancesTable(sourceEntity,
                                                            keyColumns, 
                                                            columnList.ToArray(),
                                                            externalFilter,
                                                            false, 
                                                            numRowsToShow);



        }

        /// <summary>
        /// Resolves each business-key Guid to an Attrib through the metadata manager, loaded
        /// without relations. Only attributes with a non-null External.Source are kept, so the
        /// result can be shorter than BussinessKey. An empty BussinessKey yields an empty list.
        /// Order follows BussinessKey.
        /// </summary>
        private static List<string> GetAttributes(ADataAccessEntities entity)
        {
            var attribHashtable = new List<string>();
            foreach (Guid key in entity.BussinessKey)
            {
                var attrib = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Attrib>(key, LoadType.NoRelations);
                if (attrib.External != null && attrib.External.Source != null)
                    attribHashtable.Add(attrib.External.Source);
            }
            return attribHashtable;
        }
        /// <summary>
        /// Virtualized read for an ADataAccessEntities entity. It follows the CEntityMD version,
        /// but metadata comes from the first environment of the supplied Provider and key columns
        /// come from the entity's business key.
        /// </summary>
        public static DataSet GetDataFromVirtualizedEntity(ADataAccessEntities entity, AssemblyClassInfo providerAssemblyClass, AssemblyClassInfo entityAssemblyClass, IEnumerable<string> columnList, int numRowsToShow, Provider provider)
        {
            var sourceEntity = !string.IsNullOrEmpty(entity.External.Source) ? entity.External.Source : entity.Source;

            var entityProvider = new Provider
            {
                CatalogName = provider.CatalogName
            };

            var providerAssembly = new Assembly
            {
                CatalogName = providerAssemblyClass.AssemblyName
            };

            var providerClassAssembly = new AssemblyClass
            {
                CatalogName = providerAssemblyClass.FullClassName
            };

            var providerClass = CEntityAssemblyManager.GetCustomProviderDAClass(entityProvider, 
                                    providerAssembly, 
                                    providerClassAssembly,
                                    GetDictionaryFromMetadata(provider.Environments.FirstOrDefault()));

            var entityAssembly = new Assembly()
            {
                CatalogName = entityAssemblyClass.AssemblyName
            };
            
            var customProvider = CEntityAssemblyManager.GetCustomVirtualizationDAClass(providerClass,
                                                                                                entityAssembly, 
                                                                                                entityAssemblyClass.ClassName,
                                                                                                entityAssemblyClass.FullClassName,
                                                                                                GetDictionaryFromMetadata(provider.Environments.FirstOrDefault()));

            // Keys here come from GetAttributes, which performs one metadata lookup per
            // business-key Guid.
            var keyColumns = GetAttributes(entity).ToArray();
            
            // The filter is URL-decoded only when it is non-empty. Otherwise string.Empty is
            // passed, the same normalization used by the CEntityMD overload.
            var externalFilter = !string.IsNullOrEmpty(entity.External.SourceFilter) ? HttpUtility.UrlDecode(entity.External.SourceFilter) : string.Empty;

            return customProvider.GetEntityInstancesTable(sourceEntity,
                                                            keyColumns,
                                                            columnList.ToArray(),
                                                            externalFilter,
                                                            false,
                                                            numRowsToShow);
        }

        /// <summary>
        /// Gets the data from virtual.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="providerAssemblyClass">The provider assembly class.</param>
        /// <param name="entityAssemblyClass">The entity assembly class.</param>
        /// <param name="providerMetadata">The provider metadata.</param>
        /// <param name="externalTableName">Name of the external table.</param>
        /// <param name="keyList">The key list.</param>
        /// <param name="columnList">The column list.</param>
        /// <param name="externalSourceFilter">The external source filter.</param>
        /// <param name="numRowsToShow">The num rows to show.</param>
        /// <returns></returns>
        public static DataSet GetVirtualData(string providerName, 
                                             AssemblyClassInfo providerAssemblyClass,
                                             AssemblyClassInfo entityAssemblyClass,
                                             HybridDictionary providerMetadata,
                                             string externalTableName,
                                             IEnumerable<string> keyList,
                                             IEnumerable<string> columnList,
                                             string externalSourceFilter,
                                             int numRowsToShow)
        {
            // The finally block guarantees that CCacheManager.UnregisterOperationCache runs
            // whether the load and query succeed or throw.
            try
            {
                var provider = new Provider
                {
                    CatalogName = providerName,
                };

                var providerAssembly = new Assembly
                {
                    CatalogName = providerAssemblyClass.AssemblyName
                };

                var providerClassAssembly = new AssemblyClass
                {
                    CatalogName = providerAssemblyClass.FullClassName
                };


                // All inputs arrive as plain parameters, so this method needs no entity object.
                // The same providerMetadata dictionary is passed to both factories.
                var providerClass = CEntityAssemblyManager.GetCustomProviderDAClass(provider, providerAssembly, providerClassAssembly, providerMetadata);

                var entityAssembly = new Assembly()
                {
                    CatalogName = entityAssemblyClass.AssemblyName
                };

                var virtualizationDa = CEntityAssemblyManager.GetCustomVirtualizationDAClass(providerClass,
                                                                                                     entityAssembly,
                                                                                                     entityAssemblyClass.ClassName,
                                                                                                     entityAssemblyClass.FullClassName,
                                                                                                     providerMetadata);

                DataSet ds;
                var sExternalFilter = !string.IsNullOrEmpty(externalSourceFilter) ? externalSourceFilter : string.Empty;

                // Objects implementing IEntityVirtualDA11 are called through their seven-argument
                // overload with a paging-options dictionary. All others get the six-argument call
                // from the base virtualization interface.
                if (virtualizationDa is IEntityVirtualDA11)
                {
                    // The paging options are always empty here, so no paging values are sent.
                    Dictionary<string, object> pagingOps = new Dictionary<string, object>();
                    ds = ((IEntityVirtualDA11)virtualizationDa).GetEntityInstancesTable(externalTableName, keyList.ToArray(), columnList.ToArray(), sExternalFilter, false,
                        numRowsToShow, pagingOps);
                }
                else
                {
                    ds = virtualizationDa.GetEntityInstancesTable(externalTableName, keyList.ToArray(), columnList.ToArray(), sExternalFilter, false, numRowsToShow);
                }
                return ds;
            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Replicated read from plain parameters, with separate metadata for the provider and for
        /// the replication class. Both data-access objects are disposed before returning, on
        /// success or failure.
        /// </summary>
        public static DataSet GetReplicatedData(string providerName, AssemblyClassInfo providerAssemblyClass, HybridDictionary providerMetadata, AssemblyClassInfo replicationClassInfo, HybridDictionary entityMetadata, string externalTableName, IEnumerable<string> columnList, string externalSourceFilter)
        {
            ICustomProviderDA provider = null;
            ICustomReplicationDA providerDa = null;
            try
            {
                var entityProvider = new Provider
                {
                    CatalogName = providerName,
                };

                var providerAssembly = new Assembly
                {
                    CatalogName = providerAssemblyClass.AssemblyName
                };

                var providerClassAssembly = new AssemblyClass
                {
                    CatalogName = providerAssemblyClass.FullClassName
                };

                // Assigning to the outer variable lets the finally block dispose the provider even
                // if the replication factory that follows throws.
                provider = CEntityAssemblyManager.GetCustomProviderDAClass(entityProvider, providerAssembly, providerClassAssembly, providerMetadata);

                // Get replication class
                providerDa = CEntityAssemblyManager.GetCustomReplicationDAClass(provider,
                    providerName, //provider name 
                    replicationClassInfo.AssemblyName, // assembly Name
                    replicationClassInfo.ClassName, // class name
                    replicationClassInfo.FullClassName, // class full name space
                    entityMetadata);

                // Get data
                return providerDa.GetEntity(externalTableName,
                                            columnList.ToArray(),
                                            externalSourceFilter,
                                            30);

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Either factory can throw before its variable is assigned, so each object is
                // disposed only if it was created. The replication object is released before the
                // provider it was built on.
                if (providerDa != null)
                    providerDa.Dispose();

                if (provider != null)
                    provider.Dispose();
            }
        }

        /// <summary>
        /// Copies every custom key/value pair of an environment into a new HybridDictionary, which
        /// is the metadata shape the factories take. A duplicate key makes HybridDictionary.Add
        /// throw ArgumentException. A null environment throws on the Customs access.
        /// </summary>
        private static HybridDictionary GetDictionaryFromMetadata(Environment environment)
        {
            var dictionary = new HybridDictionary();
            foreach (var customProperty in environment.Customs)
            {
                dictionary.Add(customProperty.Key, customProperty.Value);
            }

            return dictionary;
        }

        /// <summary>
        /// Names a class inside an assembly. AssemblyName becomes the Assembly catalog name. For
        /// providers, FullClassName becomes the AssemblyClass catalog name and ClassName is not
        /// read. The replication and virtualization factories receive both ClassName and
        /// FullClassName.
        /// </summary>
        public struct AssemblyClassInfo
        {
            public string AssemblyName { get; set; }
            public string ClassName { get; set; }
            public string FullClassName { get; set; }
        }
    }
}
