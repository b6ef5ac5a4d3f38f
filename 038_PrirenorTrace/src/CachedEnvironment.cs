using System;
using System.Diagnostics;
using System.Security.Permissions;
namespace Prirenor.Trace
{
    /// <summary>
    /// Static class to cached information about system envirotment
    /// </summary>
    static class CachedEnvironment
    {
        /// <summary>
        /// Caches the path of the current directory.
        /// </summary>
        private static string currentDirectory;
        /// <summary>
        /// Caches the name of the local computer.
        /// </summary>
        private static string machineName;
        /// <summary>
        /// Caches the number of processors on the local machine.
        /// </summary>
        private static int processorCount;
        /// <summary>
        /// Caches the path to the system folder.
        /// </summary>
        private static string systemDirectory;
        /// <summary>
        /// Caches the network domain name associated with the current user.
        /// </summary>
        private static string userDomainName;
        /// <summary>
        /// Caches the user name of the person who is currently logged on to the
        /// Windows operating system.
        /// </summary>
        private static string userName;
        /// <summary>
        /// Caches the version of the runtime.
        /// </summary>
        private static string version;
        
        /// <summary>
        /// Caches the operative system version.
        /// </summary>
        private static string osversion;

        /// <summary>
        /// Gets the current directory
        /// </summary>
        /// <value>The current directory.</value>
        public static string CurrentDirectory
        {
            // Each value is read once and reused; later changes to the environment, such as a new
            // current directory, are not seen.
            get
            {
                // Caching is not synchronized, so two threads may both read the value on first
                // use; they store equal results.
                if (currentDirectory == null)
                {
                    currentDirectory = Environment.CurrentDirectory;
                }
                return currentDirectory;
            }
        }

        /// <summary>
        /// Gets the name of the local computer.
        /// </summary>
        /// <value>The name of the machine.</value>
        public static string MachineName
        {
            get
            {
                if (machineName == null)
                {
                    machineName = Environment.MachineName;
                }
                return machineName;
            }
        }

        /// <summary>
        /// Gets the number of processors on the current machine.
        /// </summary>
        /// <value>The processor count.</value>
        public static int ProcessorCount
        {
            get
            {
                // Zero marks the uncached state because a processor count is always at least 1.
                if (processorCount <= 0)
                {
                    processorCount = Environment.ProcessorCount;
                }
                return processorCount;
            }
        }


        /// <summary>
        /// Gets the name of the fully qualified path to the system folder.
        /// </summary>
        /// <value>The system directory.</value>
        public static string SystemDirectory
        {
            get
            {
                if (systemDirectory == null)
                {
                    systemDirectory = Environment.SystemDirectory;
                }
                return systemDirectory;
            }
        }

        /// <summary>
        /// Gets the user domain name.
        /// </summary>
        /// <value>The name of the user domain.</value>
        public static string UserDomainName
        {
            get
            {
                if (userDomainName == null)
                {
                    userDomainName = Environment.UserDomainName;
                }
                return userDomainName;
            }
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public static string UserName
        {
            get
            {
                if (userName == null)
                {
                    userName = Environment.UserName;
                }
                return userName;
            }
        }

        /// <summary>
        /// Gets the environment version.
        /// </summary>
        /// <value>The version.</value>
        public static string Version
        {
            get
            {
                if (version == null)
                {
                    // ToString(4) gives all four parts, for example "4.0.30319.42000".
                    version = Environment.Version.ToString(4);
                }
                return version;
            }
        }

        /// <summary>
        /// Gets the version of the operative system.
        /// </summary>
        public static string OSVersion
        {
            get
            {
                if (osversion == null)
                {
                    // VersionString includes the platform name and service pack as well as the
                    // number.
                    osversion = Environment.OSVersion.VersionString;
                    
                }
                return osversion;
            }
        }
    }
}
