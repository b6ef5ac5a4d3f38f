using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Prirenor.Catalog.XPath;
using SimpleInjectorImplementation = Prirenor.DependencyInjector.SimpleInjectorImplementation;
using Prirenor.Injection.MapFactory;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Rendering;
using PrireNor.Commons.DependencyInjection.Applications;
using Prirenor.Injection.Registration;
using Xunit;

// The launcher keeps its application, options and application type in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.AutoTesting.UI.Tests
{
    /// <summary>
    /// Builds the tool's application as the launcher does, with the modules of the auto-testing
    /// engine and of this tool; the render definitions the data extractors read come from 001's
    /// rendering facade (its built-in catalogue), built by 001's module, whose user-field widgets
    /// live in the catalog database (none here: it holds no widget). The launcher's own builder,
    /// with the metadata and persistence modules on the database of its options, is run from Main.
    /// </summary>
    internal class TestApplicationBuilder : IApplicationBuilder<AutoTestingApplication>
    {
        public List<PrireNor.Commons.DependencyInjection.Modules.IModule> GetApplicationModules()
        {
            return new List<IModule> { new AutoTestingModule(), new AutoTestingUIModule(), new RenderDefinitionsModule() }
                .ConvertAll(InjectionModuleAdapter.Adapt);
        }

        internal static AutoTestingApplication Build(ApplicationType type)
        {
            Launcher.ApplicationType = type;
            Launcher.Options = new AutoTestingOptions { FolderForExecutionLog = TempFolder.Create(), FolderForRecordingLog = TempFolder.Create() };
            Launcher.Application = ApplicationFactory.Instance.BuildApplication(new TestApplicationBuilder());
            return Launcher.Application;
        }

        private class RenderDefinitionsModule : IModule
        {
            public void Configure(IBinder binder)
            {
                binder.RegisterInstance<IRenderingFacade>(Renderings.Value);
            }
        }

        private static readonly Lazy<IRenderingFacade> Renderings = new Lazy<IRenderingFacade>(() =>
        {
            // The metadata tracer keeps its settings under the working folder (the exe's config names it).
            Vision.Settings.CSettingsFactory.DefaultSettingsType = Vision.Settings.EAppSettingsSource.AppConfigFile;
            Vision.Settings.CSettingsFactory.Initialize(new Hashtable { { "WorkingPath", TempFolder.Create() } });
            var stores = Metadata();
            IMetadataStoreFactory factory = stores.Resolve<IMetadataStoreFactory>();
            IMetadataStore database = new Fake<IMetadataStore>().On("Load", args => null).Object;
            var metadata = Metadata();
            metadata.RegisterInstance<IMetadataStoreFactory>(new Fake<IMetadataStoreFactory>().On("GetInstance",
                args => (MetadataStoreType)args[0] == MetadataStoreType.Catalog ? database : factory.GetInstance((MetadataStoreType)args[0])).Object);
            return metadata.Resolve<IRenderingFacade>();
        });

        private static SimpleInjectorImplementation Metadata()
        {
            var injector = new SimpleInjectorImplementation();
            new MetadataServicesModule(new Vision.DA.CConfiguration("MSSqlClient", "Data Source=localhost,1"), Bind.To<GlobalXPathParser>()).Configure(injector);
            return injector;
        }
    }

    internal static class TempFolder
    {
        internal static string Create()
        {
            var path = Path.Combine(Path.GetTempPath(), "AutoTestingUI_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }

    internal sealed class ConsoleCapture : IDisposable
    {
        private readonly TextWriter _original = Console.Out;
        private readonly TextReader _input = Console.In;
        private readonly StringWriter _writer = new StringWriter();

        /// <summary>Also gives the launcher's wait for a further command (Debug builds) an empty input.</summary>
        internal ConsoleCapture()
        {
            Console.SetOut(_writer);
            Console.SetIn(new StringReader(string.Empty));
        }

        internal string Text => _writer.ToString();

        public void Dispose()
        {
            Console.SetOut(_original);
            Console.SetIn(_input);
        }
    }
}
