using System;
using System.IO;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;

namespace PrireNor.Defs
{
    /// <summary>
    /// Locator for the IWsdlUtil, this serves only for compatibility purposes of the entire solution, don't use this locator when it is possible to instatiate the types by any other way,
    /// like contructors or method injection
    /// </summary>
    /// <seealso cref="Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode{PrireNor.Defs.IWsdlUtil}" />
    public class WsdlUtilServiceLocator : GlobalLazyComponentForLegacyCode<IWsdlUtil>
    {
    }

    /// <summary>
    /// Summary description for CWsdlUtil.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    public class WsdlUtil : IWsdlUtil
    {
        private const string WsdlDirectory = "WsdlTemp";
        private const string WsdlFilename = "wsdl.exe";

        private readonly string _wsdlDirectoryPath;
        private readonly Lazy<string> _wsdlExecutablePath;

        private readonly object _explicitFileDecompressionLock;

        /// <summary>
        /// Initializes a new instance of the <see cref="WsdlUtil"/> class.
        /// </summary>
        public WsdlUtil()
        {
            // The folder path is fixed once per instance, and a per-application lifetime makes
            // that once per application.
            _wsdlDirectoryPath = CPathManager.CombinePath(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary), WsdlDirectory);
            // Lazy defers the unpacking until the first request, and its default thread-safe mode
            // runs LoadWsdlFile at most once per instance.
            _wsdlExecutablePath = new Lazy<string>(() => LoadWsdlFile(CalculateFullWsdlPath()));

            _explicitFileDecompressionLock = new object();
        }

        /// <summary>
        /// Gets the wsdl file.
        /// </summary>
        /// <returns>Wsdl path</returns>
        public string GetOrCreateWsdlExecutablePath()
        {
            return _wsdlExecutablePath.Value;
        }

        /// <summary>
        /// Calculates the full path to the wsdl file
        /// </summary>
        private string CalculateFullWsdlPath()
        {
            // Plain concatenation, so _wsdlDirectoryPath must not end with a separator or the
            // result holds a doubled one.
            return _wsdlDirectoryPath + Path.DirectorySeparatorChar + WsdlFilename;
        }

        /// <summary>
        /// Loads the file, uncompressing and other operations needed to leaving the file in the 
        /// appropriate directory
        /// </summary>
        /// <param name="wsdlFullPath">The wsdl full path.</param>
        /// <returns>The path of the file</returns>
        private string LoadWsdlFile(string wsdlFullPath)
        {
            lock (_explicitFileDecompressionLock)
            {
                PrireNor.Commons.Compression.EnsureDirectory(_wsdlDirectoryPath);
                var wsdlFileData = Properties.Resources.wsdl_zip;

                var wsdlZipFileName = wsdlFullPath + ".zip";

                // The zip file serves as the marker that extraction already happened, so the
                // executable itself is not checked on this path.
                if (File.Exists(wsdlZipFileName))
                {
                    //File already exists, quit without uncompressing file again
                    return wsdlFullPath;
                }

                // The zip is written before unzipping, so a failure during extraction leaves the
                // marker behind and later calls skip extraction.
                PrireNor.Commons.Compression.WriteByteBufferToFile(wsdlZipFileName, wsdlFileData);
                if (!File.Exists(wsdlZipFileName))
                {
                    throw new RuntimeException("Cannot save wsdl zip file to '" + wsdlZipFileName + "'");
                }
                PrireNor.Commons.Compression.UnzipFileToDirectory(wsdlZipFileName, _wsdlDirectoryPath);

                // The archive must hold wsdl.exe at its root, because only the directory plus file
                // name is checked.
                if (!File.Exists(wsdlFullPath))
                {
                    throw new RuntimeException("Cannot find wsdl file at '" + wsdlFullPath + "'");
                }

                return wsdlFullPath;
            }
        }
    }
}
