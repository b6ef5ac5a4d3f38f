using System;
using System.Collections;
using System.IO;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Interop.Tests
{
    /// <summary>The tests share the static settings and the global service locator: they run one at a time.</summary>
    [CollectionDefinition("Interop")]
    public class InteropCollection
    {
    }

    internal static class Env
    {
        public static readonly string WorkingPath = Path.Combine(Path.GetTempPath(), "PrireNor.Interop.Tests");

        /// <summary>The program's settings for this test: the given pairs over a working folder under the temp path.</summary>
        public static void Settings(params string[] pairs)
        {
            Directory.CreateDirectory(WorkingPath);
            var table = new Hashtable { { "WorkingPath", WorkingPath }, { "IsLocally", "true" } };
            for (var i = 0; i < pairs.Length; i += 2)
            {
                table[pairs[i]] = pairs[i + 1];
            }

            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(table);
        }

        /// <summary>A container the service locator answers from, with the program's classes of the given 039 namespaces.</summary>
        public static SimpleInjectorImplementation Injector(params string[] interopNamespaces)
        {
            var injector = new SimpleInjectorImplementation();
            if (interopNamespaces.Length > 0)
            {
                injector.RegisterDefaultInterfaceImplementations(typeof(PrireNor.Interop.CRestService).Assembly, interopNamespaces);
            }

            ServiceLocatorInstance.Instance.Injector = injector;
            return injector;
        }

        public static void Release(SimpleInjectorImplementation injector)
        {
            ServiceLocatorInstance.Instance.Injector = null;
            injector.Dispose();
        }
    }
}
