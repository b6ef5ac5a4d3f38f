using System;
using System.Collections.Generic;
using System.IO;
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
    /// engine and of this tool; the catalog's render definitions, which the data extractors read
    /// from the database, come from the test (none: no control of the answers has test data). The
    /// launcher's own builder, with the metadata and persistence modules, is run from Main.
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
                var renderings = new Fake<IRenderingFacade>().On("GetRenderTestDefinition", args => "[]");
                binder.RegisterInstance<IRenderingFacade>(renderings.Object);
            }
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
