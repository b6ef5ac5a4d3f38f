/*
 * Lets the process load assemblies that are not on its normal probing path. A public entry point
 * chooses which folders to scan. The private overload collects every .dll beneath those folders
 * into a static list that it shares with the resolve handler, then subscribes that handler to
 * AppDomain.AssemblyResolve. When the runtime cannot find an assembly, the handler turns the
 * requested name into a file name and loads the first listed file with exactly that name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PrireNor.Commons
{
    public static class AssemblyLoader
    {
        public static void BindAssemblyResolveEventHandler()
        {
            BindAssemblyResolveEventHandler(new List<string>
            {
                "CommonReferences",
            });
        }

        public static void BindAssemblyResolveEventHandlerManagementConsole()
        {
            BindAssemblyResolveEventHandler(new List<string>
            {
                "CommonReferences",
                "Studio",
            });
        }

        static List<FileInfo> _otherCompanyDlls = new List<FileInfo>();

        private static void BindAssemblyResolveEventHandler(List<string> folders)
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            foreach (var folder in folders)
            {
                // The folders are siblings of the directory that holds this assembly: with the
                // assembly in X\bin, the first folder scanned is X\CommonReferences; missing
                // folders are skipped.
                string path2 = Path.Combine(Directory.GetParent(path).FullName, folder);

                if (Directory.Exists(path2))
                {
                    _otherCompanyDlls.AddRange(new DirectoryInfo(path2).GetFiles("*.dll", SearchOption.AllDirectories));
                }
            }


            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainAssemblyResolve;
        }

        private static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {

            AssemblyName assemblyName = new AssemblyName(args.Name);
            string dllName = assemblyName.Name;

            // The file-name match below uses case-sensitive ==, so names containing this fragment
            // are looked up with an upper-case extension and all others with a lower-case one.
            if (dllName.Contains("Northwoods") == true)
            {
                dllName = string.Format("{0}.DLL", dllName);
            }
            else
            {
                dllName = string.Format("{0}.dll", dllName);
            }

            // The first match wins if one file name occurs in several scanned folders; returning
            // null tells the runtime that this handler could not resolve the request.
            var file = _otherCompanyDlls.FirstOrDefault((FileInfo fi) => fi.Name == dllName);
            if (file == null)
            {
                return null;
            }

            Assembly targetAssembly = null;

            // A load failure is swallowed, so the handler returns null, just as for an unknown
            // name.
            try
            {
                targetAssembly = Assembly.LoadFile(file.FullName);
            }
            catch
            {
            }

            return targetAssembly;
        }
    }
}
