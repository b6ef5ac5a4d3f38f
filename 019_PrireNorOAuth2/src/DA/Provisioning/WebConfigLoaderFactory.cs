/*
 * Maps each native OAuth2 application id to the IWebConfigLoader type that supplies its settings,
 * passing the dependency injector on to FactoryBase.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA.Provisioning
{
    /// <summary>
    /// IWebConfigLoader factory.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class WebConfigLoaderFactory:FactoryBase<Guid, IWebConfigLoader>, IWebConfigLoaderFactory
    {
        /// <summary>
        /// The injector goes to FactoryBase; this class adds only the Types table.
        /// </summary>
        public WebConfigLoaderFactory(IDependencyInjector  injector) : base(injector)
        {
        }

        /// <summary>
        /// Builds a new dictionary on each read; ids not listed here have no loader binding.
        /// </summary>
        protected override Dictionary<Guid, TypeBinding<IWebConfigLoader>> Types
        {
            get
            {
                // One entry per native application id; a new native application needing settings
                // needs its id and loader type added here. Duplicate keys would make the
                // collection initializer throw when read.
                return new Dictionary<Guid, TypeBinding<IWebConfigLoader>> {
                    { OAuth2NativeApp.SITES_DATA_APPLICATION_ID, To<SitesDataWebConfigLoader>()},
                    { OAuth2NativeApp.SITES_IMAGES_APPLICATION_ID, To<SitesImagesWebConfigLoader>()},
                    { OAuth2NativeApp.SITES_METADATA_APPLICATION_ID, To<SitesMetadataWebConfigLoader>()},
                    { OAuth2NativeApp.IMC_APPLICATION_ID, To<ManagementConsoleWebConfigLoader>()},
                    { OAuth2NativeApp.MOBILE_APPLICATION_ID, To<MobileWebConfigLoader>()},
					{ OAuth2NativeApp.PRIRENOR_OAUTH2_LIBRARY_APPLICATION_ID, To<PrirenorOAuth2ClientLibraryWebConfigLoader>()},
                    { OAuth2NativeApp.PRIRENOR_WORKPORTAL_APPLICATION_ID, To<PrirenorWorkportalWebConfigLoader>()},
                    { OAuth2NativeApp.PRIRENOR_ERRORLOGS_APPLICATION_ID, To<ErrorLogsWebConfigLoader>()},
                };
            }
        }
    }
}
