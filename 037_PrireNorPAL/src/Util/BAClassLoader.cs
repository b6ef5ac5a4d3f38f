using System;
using System.Collections;
using PrireNor.Cache;
using PrireNor.PAL.BeanUtils;
using System.Collections.Concurrent;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Responsible for loading Generated classes based on file updates....
    /// </summary>
    public class BAClassLoader
    {
        /// <summary>
        /// Kept for compatibility, there is no class cache to clear
        /// </summary>
        public static void clearClassCache()
        {
        }

        /// <summary>
        /// Empiric implementation for loading delegate entity classes from the 
        /// PrireNor Business Entity Manager Generated classes!!!!
        /// </summary>
        /// <param name="className">Class name without the assembly....</param>
        /// <returns>Type</returns>
        public static Type classForName(string className)
        {
            // The cache is global and stored under "EE"/"LOADEDCLASSES"; two threads can each
            // create it on first use, and in that case the second Add decides which table is kept.
            Hashtable loadedClassCache = (Hashtable) CCacheManager.GlobalCache.GetData("EE", "LOADEDCLASSES");
            if (loadedClassCache == null)
            {
                loadedClassCache = new Hashtable();
                CCacheManager.GlobalCache.Add("EE", "LOADEDCLASSES", loadedClassCache);
            }

            Type cachedClass = (Type) loadedClassCache[className];
            // A null result from an earlier lookup is stored but cannot be told apart from a
            // missing entry, so names that are not found are looked up again on every call.
            if (cachedClass != null)
            {
                return cachedClass;
            }

            //Continue loading
            Type newLoadedClass = BAGeneratedAssembly.getAssembly().GetType(className, false, true);
            // Writes are locked, but reads are not; Hashtable allows one writer with many readers.
            lock (loadedClassCache)
            {
                loadedClassCache[className] = newLoadedClass;
            }
            
            return newLoadedClass;
        }
    }
}
