/*
 * Starts a SAP cloud action instance for a case. A per-request cache wrapper looks up the instance
 * by id. Only when the instance exists does it pass the call to ISapCloudManager, which reads the
 * instance again, does the mapping and HTTP work, and stores the results. A missing instance makes
 * the call return quietly without doing anything.
 */
using System;
using System.Xml.XPath;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.Web.Interfaces;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.Metadata.Interfaces;
using Prirenor.Trace;
using PrireNor.Defs.BAEnvironment;
using System.Net.Http;
using PrireNor.Interop.Utils;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Interop.Utils.Helper;
using PrireNor.Interop.InterfaceConnectors.SapCloud.Cache;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.Web.Interfaces.SapCloud;

namespace PrireNor.Interop.InterfaceConnectors.SapCloud
{
    [
        DefaultInterfaceImplementation(
            LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)
    ]

    internal class SapCloudFacade : ISapCloudFacade
    {
        /// <summary>
        /// Does the actual connector run; the facade only guards it with the instance lookup.
        /// </summary>
        private readonly ISapCloudManager _sapCloudManager;
        /// <summary>
        /// Built here from the injected cache and metadata managers instead of being injected
        /// itself, so each facade has its own wrapper over the shared cache.
        /// </summary>
        private readonly SapCloudCacheManager _sapCloudCacheManager;
        private readonly ICatalogQLClientServices _catalogQlClientServices;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SapCloudFacade(
            Prirenor.Metadata.Interfaces.IMetadataManager metadataManager, 
            ISapCloudManager sapCloudManager,
            Prirenor.Metadata.Cache.ICacheManager cacheManager,
            ICatalogQLClientServices catalogQlClientServices)
        {
            _sapCloudManager = sapCloudManager;
            _catalogQlClientServices = catalogQlClientServices;
            _sapCloudCacheManager = new SapCloudCacheManager(cacheManager, metadataManager);
        }

        /// <summary>
        /// Execute the SAP CP
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="sapCloudInstanceId">SAP CP instance Id</param>
        /// <param name="appEntityGuid">App entityGuid</param>
        /// <returns></returns>
        public void ExecuteSapCloud(IScopeable scope, Guid sapCloudInstanceId, Guid? appEntityGuid, long idWorkItem)
        {
            // A null result means no instance is known for that id, and the connector is then not
            // invoked at all.
            var sapCloudInstance = _sapCloudCacheManager.GetSapCloudInstance(sapCloudInstanceId);

            if (sapCloudInstance != null)
                _sapCloudManager.ExecuteSapCloudAction(scope, appEntityGuid.Value, sapCloudInstanceId);
        }
        
    }
}
