/*
 * Loads assemblies on demand for a hosted ASP.NET application. LoadFirstAssemblyFoundInArgs
 * answers a failed bind by loading a listed DLL from the site's bin folder. RedirectAssembly hooks
 * AppDomain.AssemblyResolve so that requests for one short name are rebound to a fixed version and
 * public key token. LoadSapAssemblies takes that version and token from the SAPDllVersion setting
 * or from the constants, then installs the redirect. File and name loads all pass through the
 * virtual LoadAssembly overloads.
 */
using PrireNor.Defs.Settings;
using Prirenor.Interfaces.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web.Hosting;

namespace PrireNor.Configuration.Assembly
{
    using Assembly = System.Reflection.Assembly;

    public class CAssemblyManagerService : IAssemblyManagerService
    {
        #region Singleton
        public static CAssemblyManagerService Instance => _lazy.Value;

        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe initialization, so concurrent first reads of
        /// Instance still build only one instance.
        /// </summary>
        private static readonly Lazy<CAssemblyManagerService> _lazy = new Lazy<CAssemblyManagerService>(() =>
        {
            return new CAssemblyManagerService();
        });

        private CAssemblyManagerService()
        {
            _settingValueService = new CSettingsValueService();
        }
        #endregion

        // http://msdn.microsoft.com/en-us/library/system.appdomain.assemblyresolve.aspx

        #region Constants
        private static readonly IEnumerable<string> ASSEMBLIES_WEB_TO_LOAD = new List<string>
        {
            "Newtonsoft.Json",
            "Microsoft.WindowsAzure.Storage",
            "System.Net.Http.Formatting",
            "Prirenor.Cloud.Catalog.Common",
            "Prirenor.Cloud.Catalog.Proxy",
            "System.Xml",
            "vjslib",
            "vjsnativ"
        };

        private const string STUB_SAP_CONNECTOR_DLL = "StubSAPConnector.dll";
        private const string SAP_ASSEMBLY_SHORT_NAME = "sapnco";
        private const string DEFAULT_SAP_VERSION_NUMBER = "3.0.0.42";
        private const string DEFAULT_SAP_PUBLIC_KEY_TOKEN = "50436dca5c7f7d23";
        #endregion

        #region Attributes
        private readonly ISettingsValueService _settingValueService;
        #endregion


        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        public Assembly LoadFirstAssemblyFoundInArgs(ResolveEventArgs args)
        {
            // Matching is a substring test on the full display name, so the first listed entry
            // that args.Name contains wins. For example, a request for System.Xml.Linq contains
            // System.Xml and is answered with bin\System.Xml.dll.
            foreach (var assemblyWebToLoad in ASSEMBLIES_WEB_TO_LOAD)
            {
                if (args.Name.Contains(assemblyWebToLoad))
                {
                    return LoadAssemblyWebPath(assemblyWebToLoad);
                }
            }
            return null;
        }

        public Tuple<Version, string> LoadSapAssemblies(string binFolderPath)
        {
            string sapDllVersions = _settingValueService.GetValidValue("SAPDllVersion", string.Empty);
            // The setting holds version|token, and only a value with exactly two parts is used;
            // anything else, including an empty value, takes the defaults. A version part that is
            // not a valid version makes new Version throw.
            string[] splitSapDllVersion = string.IsNullOrEmpty(sapDllVersions) ? new string[0] : sapDllVersions.Split('|');

            Version version;
            string token;
            if (splitSapDllVersion.Length == 2)
            {
                version = new Version(splitSapDllVersion[0]);
                token = splitSapDllVersion[1];
            }
            else
            {
                version = new Version(DEFAULT_SAP_VERSION_NUMBER);
                token = DEFAULT_SAP_PUBLIC_KEY_TOKEN;
            }

            // This only registers the handler; nothing is loaded until a bind for
            // SAP_ASSEMBLY_SHORT_NAME fails.
            RedirectAssembly(binFolderPath, SAP_ASSEMBLY_SHORT_NAME, version, token);
            return Tuple.Create(version, token);
        }

        public void LoadVjsNativComDll()
        {
            string is64BitPostfix = Environment.Is64BitProcess ? "64" : string.Empty;
            string framework = $"Framework{is64BitPostfix}";

            // The system directory joined with ..\Microsoft.NET\Framework64\v2.0.50727 in a 64-bit
            // process, or with Framework in a 32-bit one, is collapsed by GetFullPath to that
            // folder under the system directory's parent.
            var frameworkDir = Path.GetFullPath(Path.Combine(
              Environment.GetFolderPath(Environment.SpecialFolder.System),
              @"..\Microsoft.NET",
              framework,
              "v2.0.50727"));
            LoadLibrary(Path.Combine(frameworkDir, "vjsnativ.dll"));
            LoadLibrary(Path.Combine(frameworkDir, "vjslib.dll"));
        }

        public void RedirectAssembly(string binFolderPath, string shortName, Version targetVersion, string publicKeyToken)
        {
            // Assigned after the declaration so the lambda can refer to itself when it
            // unsubscribes.
            ResolveEventHandler handler = null;
            handler = (sender, args) => {
                var requestedAssembly = new AssemblyName(args.Name);
                if (requestedAssembly.Name != shortName)
                {
                    return null;
                }
                requestedAssembly.Version = targetVersion;
                requestedAssembly.SetPublicKeyToken(new AssemblyName("x, PublicKeyToken=" + publicKeyToken).GetPublicKeyToken());
                requestedAssembly.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;

                Assembly assemblyToReturn = null;
                // A request that already names the target version, token and culture gets
                // FileNotFoundException, and the handler stays subscribed on that path.
                if (args.Name != requestedAssembly.FullName)
                {
                    try
                    {
                        assemblyToReturn = LoadAssembly(requestedAssembly);
                    }
                    catch (Exception)
                    {
                        // When loading the target fails for any reason,
                        // binFolderPath\Stubs\StubSAPConnector.dll is loaded instead if it exists.
                        // Otherwise null is returned and the handler stays subscribed.
                        var sapConnectorPath = Path.Combine(binFolderPath + @"\Stubs", STUB_SAP_CONNECTOR_DLL);
                        if (!File.Exists(sapConnectorPath))
                        {
                            return null;
                        }
                        assemblyToReturn = LoadAssembly(sapConnectorPath);
                    }
                }
                else
                {
                    throw new FileNotFoundException();
                }
                // Removed after the first answered request, so each RedirectAssembly call serves
                // one resolution.
                AppDomain.CurrentDomain.AssemblyResolve -= handler;
                return assemblyToReturn;
            };
            AppDomain.CurrentDomain.AssemblyResolve += handler;
        }

        public Assembly LoadAssemblyWebPath(string assemblyName)
        {
            return LoadAssembly(GetBinAssemblyPath(assemblyName));
        }

        public virtual Assembly LoadAssembly(string assemblyPath)
        {
            return Assembly.LoadFrom(assemblyPath);
        }

        public virtual Assembly LoadAssembly(AssemblyName assemblyName)
        {
            return Assembly.Load(assemblyName);
        }

        public virtual string GetBinAssemblyPath(string assemblyName)
        {
            return HostingEnvironment.MapPath("~/bin/" + assemblyName + ".dll");
        }
    }
}
