using System;
using System.Xml.XPath;
using Aspose.Email.Mapi;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interfaces.MetadataItems;
using Prirenor.Metadata.Interfaces.MetadataItems.Grid;
using Prirenor.Metadata.Interfaces.MetadataItems.ProcessForm;
using Prirenor.Metadata.Interop.HttpClient.Http.HttpProperties;
using Prirenor.Metadata.Interop.Proxy;
using Prirenor.Metadata.Services;
using Prirenor.Metadata.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.ClassDomainFramework;
using PrireNor.Global;
using PrireNor.Global.Profiling;
using PrireNor.Interfaces.MetadataManager;
using PrireNor.PAL;
using PrireNor.PAL.Dataset;
using PrireNor.PAL.historylog;
using PrireNor.PAL.querybuilder.LinqCompiledType;
using PrireNor.PAL.querybuilder.LinqScopes;
using PrireNor.StateMachines.Interfaces.Cache;
using PrireNor.StateMachines.Interfaces.Cache.Xpdl;
using PrireNor.Web.Controllers.Sessions;
using PrireNor.Web.Exceptions;
using PrireNor.Web.Interfaces;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using PrireNor.Web.Interfaces.TaskManagement;
using PrireNor.Web.Interfaces.TaskManagement.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.Metadata.Interfaces;
using Prirenor.Trace;
using PrireNor.Defs.BAEnvironment;
using System.Net.Http;
using PrireNor.Interop.Utils;
using PrireNor.Web.Services.Mapping;
using PrireNor.Web.Interfaces.MappingComponent;
using Prirenor.Metadata.Configuration.Interop.SOAPClient;
using PrireNor.Interop.Utils.Helper;
using PrireNor.Web.Interfaces.Sections;
using PrireNor.Interop.InterfaceConnectors.SapCloud.Cache;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using Prirenor.Globals;
using Vision.Web.Framework.Export.Formats.RESTful.Utilities;
using Prirenor.BusinessEntities.BusinessRule;
using PrireNor.Web.Interfaces.SapCloud;

namespace PrireNor.Interop.InterfaceConnectors.SapCloud
{
    /// <summary>
    /// Resolved once per request, like the managers it calls.
    /// </summary>
    [
        DefaultInterfaceImplementation(
            LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.PER_REQUEST)
    ]

    internal class SapCloudFacade : ISapCloudFacade
    {
        private readonly ISapCloudManager _sapCloudManager;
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
            // The cache manager is not injected. It is built here around the injected cache and
            // metadata manager.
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
            // An unknown instance id makes this call a no-op. A found instance requires
            // appEntityGuid to have a value, because Value is read.
            var sapCloudInstance = _sapCloudCacheManager.GetSapCloudInstance(sapCloudInstanceId);

            if (sapCloudInstance != null)
                _sapCloudManager.ExecuteSapCloudAction(scope, appEntityGuid.Value, sapCloudInstanceId);
        }
        
    }
}
