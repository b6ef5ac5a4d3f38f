using System;
using System.IO;
using System.Reflection;
using PrireNor.Cache;
using PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.PAL.BeanUtils {
    /// <summary>
    /// Locates and caches the entity assembly and its class factory, either the generated one or
    /// the fixed PrireNor.EntityManager.
    /// </summary>
    public class BAGeneratedAssembly {
        /// <summary>
        /// Evaluated once per process. In Development the generated assembly is reloaded on every
        /// call instead of being kept.
        /// </summary>
        private static bool bIsDevelopment = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType == EnvironmentType.DEVELOPMENT;
        private static Assembly assembly;
        private static IBEClassFactory beclassfactory;

        //Locking object
        private static object gateway = new object();

        /// <summary>
        /// Gets the EntityManager assembly
        /// </summary>
        /// <returns>Returns the EntityManager assembly</returns>
        public static Assembly getAssembly()
        {
            // The feature flag is read on every call, so switching it takes effect without a
            // restart.
            if (CSettingsFactory.GetBoolean("Feature.DisableNonGeneratedEntities", false))
            {
                return getGeneratedAssembly();
            }

            return getNonGeneratedAssembly();
        }

        /// <summary>
        /// Gets the Prirenor.Generated assembly
        /// </summary>
        /// <returns>Returns the Prirenor.Generated assembly</returns>
        public static Assembly getGeneratedAssembly() {
            // Double-checked lock: the outer test avoids locking once the assembly is loaded, and
            // the inner test stops two threads from both generating it.
            if (assembly == null || bIsDevelopment) {
                lock (gateway) {
                    if (assembly == null || bIsDevelopment) {
                        assembly = (Assembly)CCacheManager.GlobalCache.GetData("EMGEN", "PrireNor.Generated");
                        // Only when the global cache has no generated assembly is it built through
                        // the BL generator, which is costly.
                        if (assembly == null)
                        {
                            assembly = GenerateAssembly();
                        }
                    }
                }
            }

            return assembly;
        }

        public static Assembly getNonGeneratedAssembly()
        {
            var generatorAssemblyName = "PrireNor.EntityManager";
            // The check and the add are not under a lock, so concurrent first calls may each load
            // and add the assembly.
            var _assembly = (Assembly)CCacheManager.GlobalCache.GetData("EMGEN", generatorAssemblyName);
            if (_assembly == null)
            {
                _assembly = Assembly.Load(generatorAssemblyName);
                CCacheManager.GlobalCache.Add("EMGEN", generatorAssemblyName, _assembly);
            }

            return _assembly;
        }

        /// <summary>
        /// Refreshes the Prirenor.Generated assembly from cache
        /// </summary>
        public static void refresh() {
            // Reads the cache outside the lock. If the entry is gone, the factory keeps its
            // previous instance.
            assembly = (Assembly)CCacheManager.GlobalCache.GetData("EMGEN", "PrireNor.Generated");

            if (assembly != null) {
                lock (gateway) {
                    if (assembly != null) {
                        beclassfactory = (IBEClassFactory)Activator.CreateInstance(assembly.GetType("PrireNor.EntityManager.Entities.BusinessEntitiesFactory"));
                    }
                }
            }
        }

        /// <summary>
        /// Obtiene la respectiva fabrica de clases definidas de las entidades con base al Feature establecido
        /// </summary>
        /// <returns></returns>
        public static IBEClassFactory GetBaseEntitiesClassFactory()
        {
            var isNonGeneratedFeatureActived = CSettingsFactory.GetBoolean("Feature.DisableNonGeneratedEntities", false);
            // The cached factory is reused, except in Development with the flag on, where it is
            // rebuilt every call.
            if (beclassfactory != null && (!bIsDevelopment || !isNonGeneratedFeatureActived))
            {
                return beclassfactory;
            }

            lock (gateway)
            {
                // The flag on means the generated BusinessEntitiesFactory; off means the
                // non-generated factory from PrireNor.EntityManager.
                var generatorBaseEntitiesClassFactory = isNonGeneratedFeatureActived ?
                    "PrireNor.EntityManager.Entities.BusinessEntitiesFactory" :
                    "PrireNor.EntityManager.Entities.NonGeneratedEntitiesClassFactory";

                beclassfactory = (IBEClassFactory)Activator.CreateInstance(
                    getAssembly().GetType(generatorBaseEntitiesClassFactory));

                return beclassfactory;
            }
        }

        private static Assembly GenerateAssembly()
        {
            var path = string.Empty;
            // RelativeSearchPath may already be absolute. If it already contains the base
            // directory it is used as is; otherwise it is appended to the base directory.
            if (AppDomain.CurrentDomain.RelativeSearchPath != null)
            {
                if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))
                {
                    path = AppDomain.CurrentDomain.RelativeSearchPath;
                }
                else
                {
                    path = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
                }
            }
            else
            {
                path = AppDomain.CurrentDomain.BaseDirectory;
            }
            //Define the DLL name
            var blDll = "PrireNor.BL.dll";
            //Define Type, Method and Instance
            var typeName = "PrireNor.BL.CBLClassGenerator";
            var methodName = "GetAssembly";
            // Loads PrireNor.BL.dll by path and calls CBLClassGenerator.GetAssembly through
            // reflection, so there is no compile-time reference to BL.
            var getAssemblyMethod = Assembly.LoadFrom(path + Path.DirectorySeparatorChar + blDll)
                .GetType(typeName)
                .GetMethod(methodName);

            var instance = Activator.CreateInstance(Assembly.LoadFrom(path + Path.DirectorySeparatorChar + blDll)
                .GetType(typeName)) ;
           //Invoking to BL DLL
            return (Assembly)getAssemblyMethod.Invoke(instance, null);
        }
    }
}
