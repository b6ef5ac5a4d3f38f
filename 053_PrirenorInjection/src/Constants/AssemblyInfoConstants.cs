/*
 * Holds compile-time string constants for the assembly's version, branch, patch and descriptive
 * metadata; because they are const, their values are copied into referencing assemblies when those
 * are compiled.
 */
namespace Prirenor.Injection.Constants
{
    public class AssemblyInfoConstants
    {
        public const string AssemblyVersion = "11.2.5.173";
        public const string Branch = "11.2.5";
        public const string Patch = "000";
        public const string Customer = "11.2.5";
        public const string Commit = "";
        public const string AssemblyVersionExt = "[000] 11.2.5 Commit - ";
        public const string FullDescription = "11.2.5 [000]";
        public const string AssemblyCompany = "Prirenor Group Ltd.";
        public const string AssemblyProduct = "Prirenor";
        public const string AssemblyCopyright = "Prirenor Group Ltd.";
    }
}
