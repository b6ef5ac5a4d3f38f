namespace PrireNor.Web.Modules
{
	using System.Collections.Generic;
	using Prirenor.BlobStorage;
	using Prirenor.BusinessRules;
	using Prirenor.CaseResources;
	using Prirenor.Catalog;
	using Prirenor.Catalog.Client;
	using Prirenor.Catalog.Server;
	using Prirenor.Catalog.XPath;
	using Prirenor.DataServices;
	using Prirenor.DataStore;
	using Prirenor.DA;
	using Prirenor.Injection.Applications;
	using Prirenor.Injection.Registration;
	using Prirenor.LDAP;
	using Prirenor.Licensing;
	using Prirenor.MD.BusinessLogic;
	using Prirenor.MD.CatalogServices;
	using Prirenor.MD.DescriptorServices;
	using Prirenor.MD.PersistenceServices;
	using Prirenor.MD.Schemas;
	using Prirenor.MD.Services;
	using Prirenor.MD.Upgrade;
	using Prirenor.Metadata;
	using Prirenor.Metadata.Adapter.Migrator;
	using Prirenor.Organization;
	using Prirenor.Persistence;
	using Prirenor.Scheduler.Framework;
	using Prirenor.Settings;
	using Prirenor.Trace;
	using Prirenor.UtilCommon;
	using Prirenor.WarmUp;
	using PrireNor.Analysis.ClientFacade;
	using PrireNor.Authentication;
	using PrireNor.Authorization;
	using PrireNor.BL;
	using PrireNor.Cache;
	using PrireNor.Commons;
	using PrireNor.Configuration;
	using PrireNor.ContentManager;
	using PrireNor.Defs;
	using PrireNor.DocumentTemplates;
	using PrireNor.EntityManager;
	using PrireNor.Interop;
	using PrireNor.Interop.ServiceInvokator;
	using PrireNor.Log;
	using PrireNor.MappingComponent;
	using PrireNor.OAuth2.Module;
	using PrireNor.PALII;
	using PrireNor.Render.JQuery;
	using PrireNor.Resources;
	using PrireNor.Rules;
	using PrireNor.Rules.DynamicTracer;
	using PrireNor.Saml2.Module;
	using PrireNor.Scheduler;
	using PrireNor.UI;
	using PrireNor.Util;
	using PrireNor.Web.Services;
	using PrireNor.WFES;
	using PrireNor.WFES.Query;
	using Vision.Util.String;
	using Vision.Web;

	public class LorbeRiaApplicationBuilder : IApplicationBuilder<LorbeRiaApplication>
	{
		/// <summary>
		/// Set once by the constructor and read only when building PersistenceServiceModule, so
		/// other modules in the list never see it.
		/// </summary>
		CConfiguration _databaseConfiguration;

		/// <summary>
		/// The argument is stored without a null check, so a null reaches PersistenceServiceModule
		/// unchanged.
		/// </summary>
		public LorbeRiaApplicationBuilder(CConfiguration databaseConfiguration)
		{
			_databaseConfiguration = databaseConfiguration;
		}

		/// <summary>
		/// Builds a new list of new module instances on every call, so callers never share module
		/// objects between calls. Only PersistenceServiceModule is given _databaseConfiguration;
		/// MetadataServicesModule gets the default configuration, so the two can differ.
		/// </summary>
		public List<IModule> GetApplicationModules()
		{
			return new List<IModule>()
			{
				new MetadataUpgradeModule(),
				new PrirenorCatalogServerModule(),
				new UtilStringServicesModule(),
				new DummyModule(),
				new MetadataServicesModule(Vision.DA.CConfiguration.DefaultConfiguration, Prirenor.Injection.MapFactory.Bind.To<GlobalXPathParser>()),
				new MetadataBusinessLogicModule(),
				new WebAppAuthorizationManagerModule(),
				new Prirenor.Web.RestServices.Framework.RestServicesFrameworkModule(),
				new PrireNorBLModule(),
				new EntityManagerServicesModule(),
				new QueryEngineModule(),
				new DocumentTemplatesModule(),
				new ProxyGeneratorModule(),
				new ServiceInvokatorModule(),
				new MappingControllerModule(),
				new ContentManagerModule(),
				new RenderJqueryModule(),
				new AnalysisModule(),
				new PrireNorResourcesModule(),
				new CommonUtilitesModule(),
				new UtilCommonModule(),
				new InteropModule(),
				new RulesModule(),
				new RulesDynamicTracerModule(),
				new UiModule(),
				new PrirenorCatalogClientModule(),
				new SchedulerFrameworkModule(),
				new ProcessEngineModule(),
				new PrirenorMetadataModule(),
				new PersistenceServiceModule(_databaseConfiguration),
				new VisionPersistenceModule(),
				new AuthenticationModule(),
                new OAuth2Module(),
                new Saml2Module(),
                new BusinessRulesModule(),
				new CaseResourcesModule(),
				new ConfigurationModule(),
				new OrganizationModule(),
				new LdapModule(),
				new LoggerModule(),
				new CacheModule(),
				new PALIIServicesModule(),
				new ServiceHostModule(),
				new VisionTraceModule(),
				new GlobalXPathParserModule(),
				new DescriptorServicesModule(),
				new PrirenorCatalogModule(),
				new SchemasModule(),
				new VisionSettingsModule(),
				new CatalogServicesModule(),
				new MigratorModule(),
				new IntegrationServiceInvokatorModule(),
				new LicensingModule(),
				new UtilModule(),
				new DatastoreModule(),
				new DataServicesModule(),
				new BlobStorageModule(),
				new WarmUpModule(),
				new DefsModule(),
				new PrirenorSchedulerModule(),
				new Prirenor.Trace.Audit.Logs.AuditLogModule(Prirenor.Trace.Audit.Logs.AuditLogModule.ClientType.Engine)
			};
		}
	}

	/// <summary>
	/// Which types get registered depends on CAppSettings.PrireNorApplicationContext at the moment
	/// Configure runs, not when the module is constructed.
	/// </summary>
	public class DummyModule : IModule
	{
		public void Configure(IBinder binder)
		{
			// Any context other than BPMONLINE or DCMS skips the block, and this module then
			// registers nothing.
			if (CAppSettings.PrireNorApplicationContext == ePrireNorApplication.BPMONLINE || CAppSettings.PrireNorApplicationContext == ePrireNorApplication.DCMS)
			{
				binder.RegisterType<Prirenor.MD.Persistence.IWorkSpaceManager, FakeWorkSpaceManager>(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton);
				binder.RegisterType<Prirenor.Interfaces.QueryForms.IMigrationHelper, DummyMigrationHelper>(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton);
				binder.RegisterType(typeof(Prirenor.Catalog.Interfaces.ICatalogQLRestProxyExceptionWrapper), typeof(DummyCatalogQLRestProxyExceptionHandler), Prirenor.Injection.Attributes.LifetimeScopeType.Singleton);
			}
		}
	}

	/// <summary>
	/// HandleUnauthorizedException never returns a bool and never updates the ref
	/// requestParameters; it always throws NotImplementedException.
	/// </summary>
	class DummyCatalogQLRestProxyExceptionHandler : Prirenor.Catalog.Interfaces.ICatalogQLRestProxyExceptionWrapper
	{
		public bool HandleUnauthorizedException(ref Prirenor.Catalog.Entities.RequestParameters requestParameters)
		{
			throw new System.NotImplementedException();
		}
	}

	/// <summary>
	/// Resolving IWorkSpaceManager in BPMONLINE or DCMS succeeds, but any call to AcceptChanges
	/// throws NotImplementedException.
	/// </summary>
	class FakeWorkSpaceManager : Prirenor.MD.Persistence.IWorkSpaceManager
	{
		public void AcceptChanges(Prirenor.DA.CConfiguration configuration, Prirenor.MD.Persistence.ITransactionPersister tmpPersister)
		{
			throw new System.NotImplementedException();
		}
	}

	/// <summary>
	/// Both members throw NotImplementedException whatever their arguments, so EvalXpath and
	/// GetActionsValidationsAsJsonForQueryForm produce no result in the contexts that bind this
	/// class.
	/// </summary>
	class DummyMigrationHelper : Prirenor.Interfaces.QueryForms.IMigrationHelper
	{
		public void EvalXpath(string xpathToCheck, string elementTocheckName, int IdGlobalContextEntity, int idRelatedEntity, bool isData)
		{
			throw new System.NotImplementedException();
		}

		public string GetActionsValidationsAsJsonForQueryForm(int idForm, List<string> lstXpaths)
		{
			throw new System.NotImplementedException();
		}
	}
}
