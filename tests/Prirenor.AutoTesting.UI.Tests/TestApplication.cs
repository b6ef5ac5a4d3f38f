using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using PrireNor.Commons.DependencyInjection.Applications;
using Prirenor.Injection.Registration;
using Xunit;

// The launcher keeps its application, options and application type in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.AutoTesting.UI.Tests
{
    /// <summary>
    /// Builds the tool's application as the launcher does, with the modules of the auto-testing
    /// engine and of this tool only (the launcher's builder, with the metadata and persistence
    /// modules, is built in LauncherTests).
    /// </summary>
    internal class TestApplicationBuilder : IApplicationBuilder<AutoTestingApplication>
    {
        public List<PrireNor.Commons.DependencyInjection.Modules.IModule> GetApplicationModules()
        {
            return new List<IModule> { new AutoTestingModule(), new AutoTestingUIModule() }
                .ConvertAll(InjectionModuleAdapter.Adapt);
        }

        internal static AutoTestingApplication Build(ApplicationType type)
        {
            Launcher.ApplicationType = type;
            Launcher.Options = new AutoTestingOptions { FolderForExecutionLog = TempFolder.Create(), FolderForRecordingLog = TempFolder.Create() };
            Launcher.Application = ApplicationFactory.Instance.BuildApplication(new TestApplicationBuilder());
            return Launcher.Application;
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

    /// <summary>
    /// The .resx files of the tool are not in the tree; the generated resource classes are given
    /// this manager, which answers only the test's own values and null for the rest.
    /// </summary>
    internal class StandInResourceManager : ResourceManager
    {
        private readonly Dictionary<string, string> _strings;

        private StandInResourceManager(Dictionary<string, string> strings)
        {
            _strings = strings;
        }

        public override string GetString(string name, CultureInfo culture)
        {
            string value;
            return _strings.TryGetValue(name, out value) ? value : null;
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            return GetString(name, culture);
        }

        internal static void Install(Type resourcesClass, Dictionary<string, string> strings = null)
        {
            resourcesClass.GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, new StandInResourceManager(strings ?? new Dictionary<string, string>()));
        }
    }

    internal sealed class ConsoleCapture : IDisposable
    {
        private readonly TextWriter _original = Console.Out;
        private readonly StringWriter _writer = new StringWriter();

        internal ConsoleCapture()
        {
            Console.SetOut(_writer);
        }

        internal string Text => _writer.ToString();

        public void Dispose()
        {
            Console.SetOut(_original);
        }
    }
}
