/*
 * Asks the entity-manager assembly, through reflection, whether one attribute of an entity is
 * stored encrypted. The assembly is loaded from disk on the first call and kept in a static field.
 * The type and the static method are looked up again on every call, and the method's boolean
 * result is returned.
 */
using System;
using System.IO;
using System.Reflection;

namespace PrireNor.PAL.historylog
{
    class CEntityManagerAdapter
    {
        private const string ASSEMBLY_NAME = "PrireNor.EntityManager.dll";
        private const string TYPE_NAME = "PrireNor.EntityManager.CEntityManager";
        private const string METHOD_NAME = "IsEntityAttributeEncrypted";

        private static Type _type;
        private static Assembly assembly;

        //Call on demand method of Prirenor.EntityManager.CEntintyManager
        internal static bool IsEntityAttributeEncrypted(string entityName, string attributeName)
        {
            if (assembly == null)
            {
                // The folder is built from the AppDomain: the relative search path is used alone
                // if it already contains the base directory, the base directory is prefixed to it
                // otherwise, and the base directory is used alone if there is no search path. For
                // example, base "C:\app\" with search path "bin" gives "C:\app\bin".
                string basePath = (AppDomain.CurrentDomain.RelativeSearchPath != null) ?
                    ((AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory)) ? AppDomain.CurrentDomain.RelativeSearchPath : AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath) :
                    AppDomain.CurrentDomain.BaseDirectory;

                assembly = Assembly.LoadFrom(basePath + Path.DirectorySeparatorChar + ASSEMBLY_NAME);
            }

            if (assembly != null)
            {
                _type = assembly.GetType(TYPE_NAME);
                return (bool)_type.GetMethod(METHOD_NAME, BindingFlags.Static | BindingFlags.Public)
                            .Invoke(null, new[] { entityName, attributeName });
            }

            return false;
        }
    }
}
