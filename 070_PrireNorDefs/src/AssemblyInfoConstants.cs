/*
 * Holds assembly metadata strings and build-flag suffixes as compile-time constants, plus a
 * release date worked out at run time. AssemblyReleaseDate reads the last write time of the file
 * the executing assembly was loaded from. If that lookup throws, for example when the location is
 * empty, it returns a fixed fallback date instead.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System;
using System.IO;
using System.Resources;
namespace PrireNor.Defs
{
    /// <summary>
    ///  Summary description for AssemblyInfo.
    /// </summary>
    public class AssemblyInfoConstants
    {
        // define company, product, and trademark
        public const string AssemblyVersion = "11.2.5.1148";
        public const string AssemblyCompany = "Prirenor Group Ltd.";
        public const string AssemblyProduct = "Prirenor";
        public const string AssemblyCopyright = "Copyright © Prirenor Corp 2002-2021";
        public const string AssemblyTrademark = "";
        public const string AssemblyCulture = "";

        // Building flags
        public const string Express = " (x64)";
        public const string Enterprise = " (x64)";
        public const string Debug = " DEBUG";
        public const string ServicedComponents = " SC";

        public static DateTime AssemblyReleaseDate
        {
            get
            {
                try
                {
                    FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    // Local time of the file's last write, so rebuilding or copying the file
                    // changes the reported date.
                    return fi.LastWriteTime;
                }
                catch
                {
                    return new DateTime(2010, 1, 29);
                }
            }
        }
    }
}
