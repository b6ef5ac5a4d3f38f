/*
 * Asynchronous loader: DoLoad gets the WSDL executable path from the injected IWsdlUtil and adds
 * it to the global cache with the arguments INTWSDLPAT and ALL. MainLoader's LoadAsync includes
 * this loader's task in the WhenAll it returns.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;

using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using Microsoft.CSharp;
using PrireNor.Commons;
using PrireNor.Cache;
using PrireNor.Defs;

namespace Prirenor.WarmUp.Loaders.SOA
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class SOALoader : AbstractLoader, ILoader
    {
        private readonly IWsdlUtil _wsdlUtil;
        
        public SOALoader(IWsdlUtil wsdlUtil)
        {
            _wsdlUtil = wsdlUtil;
        }

        public override ELoadingType LoadingType => ELoadingType.Asyncronous;

        protected override void DoLoad(string machineName)
        {
            LoadWSDLExecutable();
        }

        /// <summary>
        /// Passes the source, file name and framework references to Compiler.Compile with a library
        /// target that writes SOAinit.dll in the temporary project folder. It then loads that file,
        /// instantiates its first type and invokes its method named metodo. errs is not read; any
        /// exception from compiling, loading or invoking is swallowed and the method simply
        /// returns.
        /// </summary>
        private void InitSOA()
        {
            try
            {
                string[] source        = new[] { "" };
                string[] sourceName    = new[] { "clase.cs" };
                string[] references    = new[] { "System.dll", "System.Data.dll", "System.XML.dll", "System.Web.dll", "System.Web.Services.dll" };
                string filePath        = CPathManager.CombinePath(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary), "SOAinit.dll");

                ListDictionary options = new ListDictionary
                {
                    { "target", "library" },
                };

                CompilerError[] errs = Compiler.Compile(source, sourceName, filePath, references, options);

                Assembly oAssembly = Assembly.LoadFrom(filePath);
                Type oType = oAssembly.GetTypes()[0];
                MethodInfo info = oType.GetMethod("metodo");
                object obj1 = Activator.CreateInstance(oType, false);
                info.Invoke(obj1, null);
            }
            catch
            {
                return;
            }

        }

        /// <summary>
        /// Create the WSDL dll
        /// </summary>
        private void LoadWSDLExecutable()
        {
            // Called once per loader instance on its task; an exception here faults the task that
            // MainLoader waits on.
            var assemblyPath = _wsdlUtil.GetOrCreateWsdlExecutablePath();

            CCacheManager.GlobalCache.Add("INTWSDLPAT", "ALL", assemblyPath);
        }
    }
}
