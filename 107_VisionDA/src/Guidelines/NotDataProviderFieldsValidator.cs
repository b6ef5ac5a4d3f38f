/*
 * Scans an application's own assemblies and fails if any type declares a field or property whose
 * type is IDataProvider or implements it. A recursive walk starts at the startup assembly and
 * follows references whose names start with a listed prefix. Each one is taken from the current
 * AppDomain or loaded as a .dll from the folder, and any that cannot be found are reported
 * together. Every non-enum, non-interface type of the collected assemblies is then reflected over,
 * and all offending members go into a single exception message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PrireNor.Commons.Collections;

namespace Vision.DA.Guidelines
{
    public class NotDataProviderFieldsValidator
    {
        static List<string> exceptionDataProviderAttributes = new List<string> { "" }; 
        /// <summary>
        /// Prefixes of assemblies whose FileNotFoundException, raised while resolving a field's
        /// type, is swallowed so that field is skipped. Each prefix is matched against the file
        /// name followed by a comma, the start of an assembly display name.
        /// </summary>
        static List<string> assembliesToSkip = new List<string> { "ScintillaNET" };
        /// <summary>
        /// Only references whose simple name starts with one of these prefixes, ignoring case, are
        /// followed and scanned.
        /// </summary>
        static List<string> prirenorAssembliesPrefixes = new List<string> { "Prirenor", "Vision" };

        /// <summary>
        /// Forwards to the static scan. startupAssembly is a file name that is combined with the
        /// assembliesPath folder.
        /// </summary>
        public void ValidateDataProviderAttributes(string assembliesPath, string startupAssembly)
        {
            ValidateDataProviderAttributesInternal(assembliesPath, startupAssembly);
        }

        public static void ValidateDataProviderAttributesInternal(string assembliesPath, string startupAssembly) 
        {            
            Type iDataProviderClass = typeof(IDataProvider);
            string iDataProviderFullName = iDataProviderClass.FullName;
            // Collects a description of each offending member, so every one is reported in one
            // exception instead of stopping at the first.
            CList<string> iDataProviderAttributes = new CList<string>();
            CDictionary<string, Assembly> assemblies = GetPrireNorAssemblies(assembliesPath, startupAssembly);

            foreach (Assembly assembly in assemblies.Values)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // Skipping interfaces means a property of IDataProvider type declared on an
                    // interface is not reported.
                    if (type.IsEnum || type.IsInterface)
                        continue;

                    // DeclaredOnly with both instance and static, public and non-public members
                    // lists each field on the type that declares it, so inherited fields are not
                    // counted again for subclasses.
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    {
                        Type fieldType = null;
                        try
                        {
                            // Reading FieldType can throw FileNotFoundException when the field's
                            // type lives in an assembly that cannot be loaded. For a listed
                            // prefix, fieldType stays null and the field is skipped; any other
                            // such exception is rethrown.
                            fieldType = field.FieldType;
                        }
                        catch (FileNotFoundException fnfe)
                        {
                            if (!assembliesToSkip.Exists(delegate(string item) 
                                { return fnfe.FileName.StartsWith(item + ",", StringComparison.OrdinalIgnoreCase); }))
                            {
                                throw;
                            }
                        }
                        // Matching by full name as well as by IsAssignableFrom also reports a
                        // field whose type is named like the interface but is a distinct Type
                        // object, as when its assembly is loaded twice.
                        if (fieldType != null && (fieldType.FullName == iDataProviderFullName || iDataProviderClass.IsAssignableFrom(fieldType)))
                        {
                            iDataProviderAttributes.Add(string.Format("{0}.{1} attribute", type.FullName, field.Name));
                        }
                    }

                    foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    {
                        // Properties are matched by full type name or by assignability to
                        // IDataProvider. A property whose type cannot be loaded is not
                        // caught.
                        if (property.PropertyType.FullName == iDataProviderFullName || iDataProviderClass.IsAssignableFrom(property.PropertyType))
                        {
                            iDataProviderAttributes.Add(string.Format("{0}.{1} property", type.FullName, property.Name));
                        }
                    }
                }
            }

            if (iDataProviderAttributes.Count > 0)
            {
                throw new Exception(string.Format("There are {0} IDataProvider attributes or properties, this is not allowed:\n{1}", iDataProviderAttributes.Count, iDataProviderAttributes.JoinToString("\n")));
            }
        }

        /// <summary>
        /// Loads the startup assembly by path and walks its references. It throws
        /// FileNotFoundException only after the whole walk, naming each assembly that could not be
        /// found.
        /// </summary>
        private static CDictionary<string, Assembly> GetPrireNorAssemblies(string assembliesPath, string startupAssembly)
        {
            Assembly startupAssemblyObj = LoadAssembly(Path.Combine(assembliesPath, startupAssembly));
            CList<string> missingAssemblies = new CList<string>();
            CDictionary<string, Assembly> assemblies = new CDictionary<string, Assembly>();
            CDictionary<string, Assembly> fullyLoadedAssemblies = new CDictionary<string, Assembly>();

            GetPrireNorAssemblies(assembliesPath, startupAssemblyObj, assemblies, missingAssemblies, fullyLoadedAssemblies);

            if (missingAssemblies.Count > 0)
            {
                throw new FileNotFoundException(string.Format("Cannot found these assemblies:\n{0}", missingAssemblies.JoinToString("\n")));
            }

            return assemblies;
        }

        /// <summary>
        /// Depth-first walk keyed by simple assembly name. An assembly already in the dictionary is
        /// not visited again, which also stops reference cycles. A reference that cannot be loaded
        /// is recorded as missing and the walk continues.
        /// </summary>
        private static void GetPrireNorAssemblies(string assembliesPath, Assembly assemblyParent, CDictionary<string, Assembly> assemblies, CList<string> missingAssemblies, CDictionary<string, Assembly> fullyLoadedAssemblies)
        {
            if (!assemblies.ContainsKey(assemblyParent.GetName().Name))
            {
                // Registered before its references are visited, so a reference back to it is
                // stopped by the check above.
                assemblies[assemblyParent.GetName().Name] = assemblyParent;
                
                foreach (AssemblyName assemblyName in assemblyParent.GetReferencedAssemblies())
                {
                    if (IsPrirenorAssembly(assemblyName))
                    {
                        Assembly childAssembly = LoadAssembly(assemblyName, assembliesPath, fullyLoadedAssemblies);
                        if (childAssembly != null)
                        {
                            GetPrireNorAssemblies(assembliesPath, childAssembly, assemblies, missingAssemblies, fullyLoadedAssemblies);
                        }
                        else
                        {
                            missingAssemblies.AddIfNotExists(assemblyName.Name, StringComparer.OrdinalIgnoreCase);
                        }
                    }
                }
            }
        }

        private static bool IsPrirenorAssembly(AssemblyName assemblyName)
        {
            return prirenorAssembliesPrefixes.Exists(delegate(string item) 
                { return assemblyName.Name.StartsWith(item, StringComparison.OrdinalIgnoreCase); });
        }


        private static Assembly LoadAssembly(string assemblyPath)
        {
            return Assembly.LoadFrom(assemblyPath);
        }

        /// <summary>
        /// Prefers an AppDomain assembly whose full name (name, version, culture and public key
        /// token) matches exactly. Otherwise it loads name.dll from the given folder if that file
        /// exists, and returns null if not.
        /// </summary>
        private static Assembly LoadAssembly(AssemblyName assemblyName, string assembliesPath, CDictionary<string, Assembly> fullyLoadedAssemblies)
        {
            List<Assembly> loadedAssemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            Assembly returnValue = loadedAssemblies.Find(delegate(Assembly item) { return assemblyName.FullName == item.FullName; });
            
            if (returnValue == null)
            {
                string assemblyPath = Path.Combine(assembliesPath, assemblyName.Name + ".dll");
                if (File.Exists(assemblyPath))
                    returnValue = LoadAssembly(assemblyPath);
            }
            else if (!fullyLoadedAssemblies.ContainsKey(returnValue.GetName().Name))
            {
                // For an assembly that is already loaded, its matching references are checked
                // recursively in the folder it was loaded from, not in the scan folder, and a
                // missing one throws at once. fullyLoadedAssemblies marks assemblies whose
                // references have passed this check, so each is checked once.
                string assemblyDir = Path.GetDirectoryName(returnValue.Location);
                foreach (AssemblyName childAssemblyName in returnValue.GetReferencedAssemblies())
                {
                    if (IsPrirenorAssembly(childAssemblyName))
                    {
                        Assembly childAssembly = LoadAssembly(childAssemblyName, assemblyDir, fullyLoadedAssemblies);
                        if (childAssembly == null)
                        {
                            throw new Exception(string.Format("Cannot found assembly {0} in {1}.", childAssemblyName.Name, assemblyDir));
                        }
                    }
                }
                fullyLoadedAssemblies.Add(returnValue.GetName().Name, returnValue);
            }

            return returnValue;
        }
    }
}
