/*
 * Calls an encryption facade inside the entity-manager assembly through reflection, so this
 * project needs no compile-time reference to it. LoadInstance loads the assembly, reads the
 * facade's static Instance property once under a lock, and keeps the instance and its type in
 * static fields. EncryptData and DecryptValidData each call LoadInstance first, then invoke the
 * instance method of that name on the cached object.
 */
using PrireNor.PAL.Util;
using System;
using System.IO;
using System.Reflection;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// To handle assemblies problems in old version happened.
    /// </summary>
    class CryptographyFacadeAdapter
    {
        #region Fields

        private static readonly object _lockObject = new object();
        private static Object _cryptographyFacadeInstance;
        private static Type _type;

        #endregion Fields

        #region Methods

        private static void LoadInstance()
        {
            // Fast path without the lock once the instance exists. _type is assigned before the
            // instance, so a non-null instance implies the type is also set.
            if (_cryptographyFacadeInstance != null)
            {
                return;
            }

            lock (_lockObject)
            {
                // Checked again inside the lock, so a thread that waited here while another thread
                // loaded the facade returns without loading the assembly a second time.
                if (_cryptographyFacadeInstance != null)
                {
                    return;
                }

                string basePath = (AppDomain.CurrentDomain.RelativeSearchPath != null) ?
                    ((AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory)) ? AppDomain.CurrentDomain.RelativeSearchPath : AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath) :
                    AppDomain.CurrentDomain.BaseDirectory;

                Assembly assemblyEntityManager = Assembly.LoadFrom(basePath + Path.DirectorySeparatorChar + "PrireNor.EntityManager.dll");

                if (assemblyEntityManager != null)
                {
                    _type = assemblyEntityManager.GetType("PrireNor.EntityManager.Cryptography.CryptographyFacade");
                    _cryptographyFacadeInstance = _type.GetProperty("Instance").GetValue(null, null);
                }
            }
        }

        internal static object EncryptData(object value)
        {
            LoadInstance();
            // The overload is selected by signature, a single object parameter, so other
            // EncryptData overloads on the facade are not matched.
            return _type.GetMethod("EncryptData", new[] { typeof(object) }).Invoke(_cryptographyFacadeInstance, new[] { value });
        }

        internal static Object DecryptValidData(object value)
        {
            LoadInstance();
            // The method is found by name alone, and 0 is passed as its first argument ahead of
            // the value.
            return _type.GetMethod("DecryptValidData")
                        .Invoke(_cryptographyFacadeInstance, new[] { 0, value });
        }

        #endregion Methods
    }
}
