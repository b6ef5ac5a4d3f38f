/*
 * Returns the file version of a DLL found relative to the current working directory, or a fixed
 * version string when that file does not exist.
 */
using System.Diagnostics;
using System.IO;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.Process.Process
{
    [DefaultInterfaceImplementation(
        LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ProcessModelerVersionFinder : IProcessModelerVersionFinder
    {
        public string GetProcessModelerVersion()
        {
            const string filePath = "Prirenor.ProcessModeler.Studio.dll";
            return File.Exists(filePath) ? FileVersionInfo.GetVersionInfo(filePath).FileVersion : "3.0.0.003";
        }
    }
}
