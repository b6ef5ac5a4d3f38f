/*
 * Builds multilanguage resource assemblies from in-memory catalog resources, loads them from their
 * bytes and checks the values and client JSON bundles they answer; the last test does the same for
 * metadata resource assemblies compiled from .resources files. The static constructor points the
 * settings at a per-run temporary root before any test runs, so every generated folder lands under
 * it. Resource turns code/value pairs into a CatalogResource, and CompileResources turns those
 * into source, compiles it and creates the generated ResourceManager. Parallel runs are disabled
 * because the tests share the static settings, the root folder and the service state behind the
 * builders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Newtonsoft.Json.Linq;
using PrireNor.Multilanguage.Base;
using PrireNor.Resources.PrecompiledServices;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.Resources.Tests
{
    public class ResourcesTests
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits without hyphens, so each run gets its own folder
        /// name under the temp path.
        /// </summary>
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "PrireNorResourcesTests_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A static constructor runs once, before the first test touches the class, so the settings
        /// are in place before any compile call reads them.
        /// </summary>
        static ResourcesTests()
        {
            // The project folders (Definition/...) hang off WorkingPath when running locally.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "IsLocally", "true" }, { "WorkingPath", Root } });
        }

        /// <summary>
        /// Answers with the value stored for the language, or the default value; culture data only
        /// when Cultures gives it.
        /// </summary>
        private class Converter : IResourceConverterHelper
        {
            /// <summary>
            /// When left null, GetCulture answers null through the null-conditional call, so
            /// bundles are built without culture data; only the culture test sets it.
            /// </summary>
            public Func<string, Culture> Cultures;

            public string ConvertToValue(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
            {
                // Codes are compared with string ==, which is ordinal and case-sensitive. Example:
                // with entries en→"Hello" and es→"Hola", "es" gives "Hola", while "fr" or "ES"
                // find nothing and get DefaultValue "Hi".
                var value = resource.Languages.FirstOrDefault(l => l.Code == language);
                return value != null ? value.Value : resource.DefaultValue;
            }

            /// <summary>
            /// The language arguments are ignored: this always answers the resource's DefaultValue,
            /// which may be null.
            /// </summary>
            public string ConvertToDefaultValue(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
            {
                return resource.DefaultValue;
            }

            public Culture GetCulture(string cultureName)
            {
                return Cultures?.Invoke(cultureName);
            }

            /// <summary>
            /// The client value is the same as the server value, so GetResourceValue and the JSON
            /// bundle can be expected to agree, as the fallback theory asserts.
            /// </summary>
            public string ConvertToClientValue(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
            {
                return ConvertToValue(resource, language, defaultLanguage, workspaceId);
            }
        }

        /// <summary>
        /// codeValues is read in pairs (code, value). ("en","Hello","es","Hola") gives two
        /// LanguageValue entries; an odd count throws IndexOutOfRangeException at the last pair; no
        /// pairs give an empty, non-null list.
        /// </summary>
        private static CatalogResource Resource(string uri, string category, string defaultValue, params string[] codeValues)
        {
            var resource = new CatalogResource { Uri = uri, Category = category, DefaultValue = defaultValue, Languages = new List<LanguageValue>() };
            // The step of 2 keeps i on a code, with its value at i + 1.
            for (int i = 0; i < codeValues.Length; i += 2)
            {
                resource.Languages.Add(new LanguageValue { Code = codeValues[i], Value = codeValues[i + 1] });
            }
            return resource;
        }

        private static IResourcesMultilanguage CompileResources(IEnumerable<string> activeLanguages, string defaultLanguage, params CatalogResource[] resources)
        {
            // Uses a converter without cultures, so no culture data reaches the bundles.
            return CompileResources(new Converter(), activeLanguages, defaultLanguage, resources);
        }

        private static IResourcesMultilanguage CompileResources(IResourceConverterHelper converter, IEnumerable<string> activeLanguages, string defaultLanguage, params CatalogResource[] resources)
        {
            // Each call gets a new builder and a new workspace Guid, so nothing built in one test
            // feeds the next.
            var builder = new MultilanguageClassBuilder();
            var source = builder.BuildClass(converter, resources, activeLanguages, defaultLanguage, Guid.NewGuid());
            // Every compile gets its own folder under Root, so two tests never write the same
            // output path.
            string path = builder.CompileMultilanguageAssembly(Path.Combine(Root, "Multilanguage" + Guid.NewGuid().ToString("N")), source);
            // Loading from a byte array leaves the file unopened and lets several generated
            // assemblies with the same type name load side by side. GetType returns null for a
            // missing name, and CreateInstance then throws.
            var type = Assembly.Load(File.ReadAllBytes(path)).GetType("PrireNor.Resources.Multilanguage.ResourceManager");
            return (IResourcesMultilanguage)Activator.CreateInstance(type);
        }

        [Fact]
        public void CompilesTheMultilanguageResourceAssembly()
        {
            // The "es" value holds quotes, a backslash, CRLF and a non-ASCII letter, so the
            // assertions show that the generated source keeps them intact.
            var resources = CompileResources(new[] { "en", "es" }, "en",
                Resource("greeting", "client.workportal", "Hi", "en", "Hello", "es", "Hola \"amigo\"\\\r\nadiós"),
                Resource("case.title", "server", "Case", "es", " "));

            Assert.Equal("Hola \"amigo\"\\\r\nadiós", resources.GetResourceValue("greeting", "es"));
            Assert.Equal("Hello", resources.GetResourceValue("greeting", "en"));
            // A blank value is compiled as null, and an unknown resource gives null.
            Assert.Null(resources.GetResourceValue("case.title", "es"));
            // "case.title" has no "en" entry, so the converter falls back to DefaultValue "Case".
            Assert.Equal("Case", resources.GetResourceValue("case.title", "en"));
            Assert.Null(resources.GetResourceValue("missing", "en"));
            // Only the client categories go into the client bundle.
            var bundle = JObject.Parse(resources.GetClientResources("es"));
            Assert.Equal("Hola \"amigo\"\\\r\nadiós", (string)bundle["greeting"]);
            // A "server" resource is absent from the bundle, so indexing the JObject gives null.
            Assert.Null(bundle["case.title"]);
        }

        [Theory]
        [InlineData("fr", "en", "Hello")]   // an unknown language answers in the default language
        [InlineData("de", "fr", "Bonjour")] // a default language that is not active still answers
        public void UnknownLanguagesFallBackToTheDefaultLanguage(string language, string defaultLanguage, string expected)
        {
            // First row: "fr" is not an active language, so even though the resource has a "fr"
            // value, the default "en" answers "Hello". Second row: "de" is unknown and the
            // inactive default "fr" still answers "Bonjour".
            var resources = CompileResources(new[] { "en", "es" }, defaultLanguage,
                Resource("greeting", "client.workportal", "Hi", "en", "Hello", "es", "Hola", "fr", "Bonjour"));

            // The same language is checked through both the value lookup and the parsed client
            // bundle.
            Assert.Equal(expected, resources.GetResourceValue("greeting", language));
            Assert.Equal(expected, (string)JObject.Parse(resources.GetClientResources(language))["greeting"]);
        }

        [Fact]
        public void TheFirstResourceOfAUriWinsWhateverItsCase()
        {
            // The two Uris differ only in case. The expectations are that the first is kept, the
            // second is dropped and the lookup stays case-sensitive.
            var resources = CompileResources(new[] { "en" }, "en",
                Resource("greeting", "server", null, "en", "Hello"),
                Resource("GREETING", "server", null, "en", "HELLO"));

            // "GREETING" then finds nothing, even though a resource was given under that exact
            // Uri.
            Assert.Equal("Hello", resources.GetResourceValue("greeting", "en"));
            Assert.Null(resources.GetResourceValue("GREETING", "en"));
        }

        [Fact]
        public void ClientResourcesAreBuiltForACultureWithoutNumericOrDatePickerFormats()
        {
            // A language whose regional formats give its date and time formats but no numeric or
            // date picker settings.
            var converter = new Converter { Cultures = name => new Culture { LanguageName = name, DateFormat = "dd/MM/yyyy", TimeFormat = "HH:mm" } };
            // Only an "es" value; the bundle is asked for "es", so "Hola" is expected from both
            // paths.
            var greeting = Resource("greeting", "client.workportal", "Hi", "es", "Hola");

            // The prebuilt client bundle, as a rebuild of all resources stores it (here in files).
            var context = new PrireNor.Resources.Multilanguage.LanguageContext(new[] { "es" }, "en", Guid.NewGuid(), 7);
            var store = new FileStoredPrebuiltMultilanguage();
            // Saves the bundle for "es" and the client categories, and GetClientResources then
            // reads it back through the same context.
            store.SaveClientResources(context, converter, new[] { greeting }, new[] { "es" }, new[] { "client.workportal" });
            var bundle = JObject.Parse(store.GetClientResources(context, "es"));
            // The bundle is already parsed, so the JSON file written under the base directory's
            // Multilanguage folder is deleted before the assertions can fail and leave it behind.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Multilanguage", "ClientResources-es.json"));
            Assert.Equal("Hola", (string)bundle["greeting"]);
            // dateFormat comes from the culture's DateFormat, while numericFormat is expected to
            // be omitted, not null-valued, because the culture gives no numeric settings.
            Assert.Equal("dd/MM/yyyy", (string)bundle["dateFormat"]);
            Assert.Null(bundle["numericFormat"]);

            // The compiled multilanguage assembly's client bundle.
            var compiled = CompileResources(converter, new[] { "es" }, "en", greeting);
            bundle = JObject.Parse(compiled.GetClientResources("es"));
            Assert.Equal("Hola", (string)bundle["greeting"]);
            Assert.Equal("HH:mm", (string)bundle["timeFormat"]);
            // With no date picker settings in the culture, the key is expected to be absent.
            Assert.Null(bundle["datePickerRegional"]);
        }

        [Fact]
        public void CompilesTheMetadataResourceAssemblies()
        {
            var generator = new CResourceGenerator();
            // The folder must exist first, because ResourceWriter throws
            // DirectoryNotFoundException on a missing directory.
            Directory.CreateDirectory(generator.PathResources);
            // The neutral resources file; ResourceWriter writes its content when the using block
            // disposes it.
            using (var writer = new ResourceWriter(Path.Combine(generator.PathResources, "PrireNor.MetadataResources.resources")))
            {
                writer.AddResource("MD_12_NAME_345", "Invoice");
            }
            // The "es" file mixes a string with a byte[] value, so the copy into the satellite can
            // be checked per value type.
            using (var writer = new ResourceWriter(Path.Combine(generator.PathResources, "PrireNor.MetadataResources.es.resources")))
            {
                writer.AddResource("MD_12_NAME_345", "Factura");
                writer.AddResource("Logo", new byte[] { 1 });
            }

            // The "es" satellite is compiled first, then the main metadata resource assembly.
            generator.CompileAssembly("es");
            generator.CompileAssemblyResources();

            Assert.Equal("Invoice", ReadResource(Path.Combine(generator.PathAssemblies, "PrireNor.MetadataResources.dll"), "PrireNor.MetadataResources.resources", "MD_12_NAME_345"));
            // The satellite follows the .NET layout: a culture-named subfolder with a
            // ".resources.dll" file.
            string satellite = Path.Combine(generator.PathAssemblies, "es", "PrireNor.MetadataResources.resources.dll");
            Assert.Equal("Factura", ReadResource(satellite, "PrireNor.MetadataResources.es.resources", "MD_12_NAME_345"));
            // Only string values are copied into the satellite.
            Assert.Null(ReadResource(satellite, "PrireNor.MetadataResources.es.resources", "Logo"));
        }

        /// <summary>
        /// Answers the value of one key inside an embedded .resources stream, or null when the key
        /// is not there.
        /// </summary>
        private static object ReadResource(string assemblyPath, string resourceName, string key)
        {
            var assembly = Assembly.Load(File.ReadAllBytes(assemblyPath));
            // GetManifestResourceStream gives null for a name that is not embedded, and the
            // ResourceReader constructor then throws instead of returning null.
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(resourceName)))
            {
                // Entries are enumerated as DictionaryEntry and keys compared with ordinal ==; a
                // missing key gives null through FirstOrDefault.
                return reader.Cast<DictionaryEntry>().Where(e => (string)e.Key == key).Select(e => e.Value).FirstOrDefault();
            }
        }
    }
}
