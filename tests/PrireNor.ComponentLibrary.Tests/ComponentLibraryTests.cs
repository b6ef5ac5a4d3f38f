/*
 * Drives CLibraryLoader, CRuleContext and the component-library section handler against a
 * temporary folder. One static Libraries object registers itself, with a fixed production
 * environment, in the static service locator, and the loader reads its Items as the installed
 * libraries. Each test clears Items in the constructor and fills it before building a loader.
 * Dispose removes any loader cached under the LBL prefix and deletes the folder. Private loader
 * lists are read by reflection, and library bytes come from compiling C# source at run time.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;
using PrireNor.Cache;
using PrireNor.ComponentLibrary;
using PrireNor.ComponentLibrary.ExceptionManagement;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Web.Interfaces.BusinessRules;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Xunit;
using MetadataComponentLibrary = Prirenor.Metadata.ComponentLibrary.ComponentLibrary;

// The service locator and the global cache are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.ComponentLibrary.Tests
{
    /// <summary>
    /// The component libraries of the business rules (009) as the rule engine uses them: the
    /// installed libraries come from the component library manager, are written beside the rule
    /// assemblies when their bytes changed, and are loaded so that their namespaces join the rule
    /// code's imports; rules then run through CRuleContext on the cached loader. The rule context
    /// itself is compiled with Microsoft.JScript, which Mono does not ship, so it is not built here.
    /// </summary>
    public class ComponentLibraryTests : IDisposable
    {
        /// <summary>
        /// Static, so the locator registration happens once per test process. Per-test state lives
        /// only in Items, which the constructor clears.
        /// </summary>
        private static readonly Libraries Installed = Libraries.Register();
        /// <summary>
        /// Each test instance gets a fresh folder, so written library files never carry over
        /// between tests.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "complib-" + Guid.NewGuid().ToString("N"));

        public ComponentLibraryTests()
        {
            Directory.CreateDirectory(_dir);
            Installed.Items.Clear();
        }

        public void Dispose()
        {
            // RulesFailWhileNoRuleContextIsCompiled caches a loader under this prefix and key.
            // Removing it keeps a later test from finding a loader tied to a deleted folder.
            CCacheManager.GlobalCache.Remove("LBL", "0");
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void InstalledLibrariesAreWrittenAndTheirNamespacesImported()
        {
            byte[] helpers = CompileLibrary("namespace Acme.Rules { public class Helpers { public static int Twice(int x) { return 2 * x; } } }");
            Installed.Items.Add(new MetadataComponentLibrary { FileName = "AcmeRules.dll", File = helpers });
            Installed.Items.Add(new MetadataComponentLibrary { FileName = "legacy.jar", File = new byte[] { 1, 2 } });

            var loader = new CLibraryLoader(true, _dir);

            Assert.Equal(helpers, File.ReadAllBytes(Path.Combine(_dir, "AcmeRules.dll")));
            // Java libraries are neither written nor referenced.
            Assert.False(File.Exists(Path.Combine(_dir, "legacy.jar")));
            // The entry gives only a file name and bytes, so the namespace can come only from the
            // assembly's own types; finding it shows the written file was also loaded.
            Assert.Contains("Acme.Rules", Field(loader, "importedNamespaces"));
            Assert.Contains("AcmeRules.dll", Field(loader, "referencedAssemblies"));
            Assert.DoesNotContain("legacy.jar", Field(loader, "referencedAssemblies"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LibraryFileIsRewrittenOnlyWhenItsBytesChanged(bool sameBytes)
        {
            byte[] helpers = CompileLibrary("namespace Acme.Rules { public class Helpers { } }");
            string file = Path.Combine(_dir, "AcmeRules.dll");
            // With sameBytes the file already matches the installed library; otherwise it holds
            // two bytes that differ from it.
            File.WriteAllBytes(file, sameBytes ? helpers : new byte[] { 0x4d, 0x5a });
            var written = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // A fixed past timestamp shows whether the loader touched the file: an unchanged time
            // means the file was not rewritten.
            File.SetLastWriteTimeUtc(file, written);
            Installed.Items.Add(new MetadataComponentLibrary { FileName = "AcmeRules.dll", File = helpers });

            new CLibraryLoader(true, _dir);

            Assert.Equal(helpers, File.ReadAllBytes(file));
            // True case: the time stays at the fixed value. False case: the file is rewritten, so
            // the time moves off it, and its content now matches the library either way.
            Assert.Equal(sameBytes, File.GetLastWriteTimeUtc(file) == written);
        }

        [Fact]
        public void ComponentAssemblyIsLoadedByItsFileName()
        {
            var loader = new CLibraryLoader(true, _dir);

            // Given only a file name, the loader must leave the assembly PrireNor.Defs loaded in
            // the current AppDomain.
            loader.loadAssembly("PrireNor.Defs.dll");
            Assert.Contains(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "PrireNor.Defs");

            // A library that is not there fails with the loader's message and stack trace.
            var e = Assert.Throws<Exception>(() => loader.loadAssembly("Acme.Missing.dll"));
            Assert.Contains("Acme.Missing", e.Message);
            // A bare name with no extension must fail the same way.
            Assert.Throws<Exception>(() => loader.loadAssembly("a"));
        }

        [Fact]
        public void RulesFailWhileNoRuleContextIsCompiled()
        {
            // Rules find their loader through the global cache under LBL and 0, so one is put
            // there before any rule is processed.
            CCacheManager.GlobalCache.Add("LBL", "0", new CLibraryLoader(true, _dir));

            // The short overload is expected to surface ApplicationException. The overload with
            // parameters and a true flag wraps the failure in ComponentLibraryException carrying
            // the rule-context error code.
            Assert.Throws<ApplicationException>(() => CRuleContext.processRule("<Amount> > 10"));
            var e = Assert.Throws<ComponentLibraryException>(() => CRuleContext.processRule("<Amount> > 10", new object[] { 1 }, "processRule", true));
            Assert.Equal((int)BaseApplicationException.ENumberError.COULD_NOT_GENERATE_RULE_CONTEXT, e.codError);
            // An empty parameter list skips the rule altogether.
            Assert.Null(CRuleContext.processRule("<Amount> > 10", new object[0]));
            Assert.Null(CRuleContext.evalRule("<Amount> > 10", new object[0]));
        }

        [Fact]
        public void ConfiguredLibrariesAreReadFromTheirSection()
        {
            var xml = new System.Xml.XmlDocument();
            // The comment node checks that non-element children are skipped. The comma-separated
            // namespaces attribute must become a string array.
            xml.LoadXml("<prireNorComponentLibrary><!-- helpers --><library assemblyName='Acme.Rules.dll' namespaces='Acme.Rules,Acme.Rules.Text'/></prireNorComponentLibrary>");

            var settings = (CComponentLibrarySettings)new CComponentLibrarySectionHandler().Create(null, null, xml.DocumentElement);

            object entry = Assert.Single(settings.Components.Cast<object>());
            // Entry properties are read through reflection, so the test does not depend on the
            // entry's declared type.
            Assert.Equal("Acme.Rules.dll", entry.GetType().GetProperty("AssemblyName").GetValue(entry));
            Assert.Equal(new[] { "Acme.Rules", "Acme.Rules.Text" }, entry.GetType().GetProperty("Namespaces").GetValue(entry));
            // An entry without its assembly name stops the section.
            xml.LoadXml("<prireNorComponentLibrary><library namespaces='Acme.Rules'/></prireNorComponentLibrary>");
            Assert.Throws<ApplicationException>(() => new CComponentLibrarySectionHandler().Create(null, null, xml.DocumentElement));
        }

        /// <summary>
        /// Reads a private instance List&lt;string&gt; field of the loader by name. GetField
        /// returns null for an unknown name, so a renamed field makes this call throw.
        /// </summary>
        private static List<string> Field(CLibraryLoader loader, string name)
        {
            return (List<string>)typeof(CLibraryLoader).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(loader);
        }

        private byte[] CompileLibrary(string source)
        {
            // Each build gets a unique file inside the test folder, and the file is deleted once
            // its bytes are read, so only the loader's writes remain there.
            string output = Path.Combine(_dir, "build-" + Guid.NewGuid().ToString("N") + ".dll");
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { OutputAssembly = output }, source);
            // Stops the test if the source does not compile, before a missing or stale output file
            // is read.
            Assert.False(result.Errors.HasErrors);
            byte[] bytes = File.ReadAllBytes(output);
            File.Delete(output);
            return bytes;
        }

        /// <summary>
        /// The component library manager: hands out the installed libraries.
        /// </summary>
        private sealed class Libraries : IComponentLibraryManager, IComponentManagerFactory
        {
            public readonly List<MetadataComponentLibrary> Items = new List<MetadataComponentLibrary>();

            /// <summary>
            /// Puts this object in a new injector as the manager factory, along with a fixed
            /// environment service, and makes that injector the service locator's, replacing any
            /// earlier one.
            /// </summary>
            public static Libraries Register()
            {
                var libraries = new Libraries();
                var injector = new SimpleInjectorImplementation();
                injector.RegisterInstance<IComponentManagerFactory>(libraries);
                injector.RegisterInstance<IBusinessEnvironmentService>(new Environment());
                ServiceLocatorInstance.Instance.Injector = injector;
                return libraries;
            }

            /// <summary>
            /// Hands out a copy, so later changes to Items don't alter a list the loader already
            /// holds.
            /// </summary>
            public override List<MetadataComponentLibrary> getComponentLibraries() => Items.ToList();

            /// <summary>
            /// Only the component library manager type is served. Any other key gets null, which
            /// TryGetInstance reports as false.
            /// </summary>
            public IComponentLibraryManager GetInstance(ManagerType key) => key == ManagerType.COMPONENTLIB ? this : null;
            public bool TryGetInstance(ManagerType key, out IComponentLibraryManager instance) => (instance = GetInstance(key)) != null;
            public Dictionary<ManagerType, IComponentLibraryManager> GetAllInstances() => new Dictionary<ManagerType, IComponentLibraryManager> { { ManagerType.COMPONENTLIB, this } };
            public IComponentLibraryManager GetInstance(ManagerType key, params Func<object, object>[] assistedFields) => GetInstance(key);
        }

        private sealed class Environment : IBusinessEnvironmentService
        {
            public BusinessEnvironment GetEnvironment(int id) => GetCurrentEnvironment();
            /// <summary>
            /// Every environment id resolves to this single production environment.
            /// </summary>
            public BusinessEnvironment GetCurrentEnvironment() => new BusinessEnvironment(1, "Production", EnvironmentType.PRODUCTION, true);
            public BusinessEnvironmentDictionary GetAllEnvironments() => throw new NotSupportedException();
            public void CleanCache() { }
        }
    }
}
