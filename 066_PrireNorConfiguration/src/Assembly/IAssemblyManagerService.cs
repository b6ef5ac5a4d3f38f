/*
 * Contract for CAssemblyManagerService's bin-folder loading and single-name redirection.
 * LoadVjsNativComDll and the AssemblyName overload of LoadAssembly are not part of it, so callers
 * of this interface cannot reach them.
 */
using System;
using System.Reflection;
using System.Web;

namespace PrireNor.Configuration.Assembly
{
    using Assembly = System.Reflection.Assembly;

    public interface IAssemblyManagerService
    {
        Assembly LoadFirstAssemblyFoundInArgs(ResolveEventArgs args);
        Tuple<Version, string> LoadSapAssemblies(string binFolderPath);
        void RedirectAssembly(string binFolderPath, string shortName, Version targetVersion, string publicKeyToken);
        Assembly LoadAssemblyWebPath(string assemblyName);
        Assembly LoadAssembly(string assemblyPath);
        string GetBinAssemblyPath(string assemblyName);
    }
}
