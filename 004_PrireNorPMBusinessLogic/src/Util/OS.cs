/*
 * Answers quick questions about the running environment and finds an installed PrireNor Studio.
 * The version checks read Environment.OSVersion and the bitness checks read IntPtr.Size. The two
 * install checks use IsX32 to pick a registry root, then read each edition's Path and Version
 * values under HKEY_LOCAL_MACHINE. An edition qualifies only if its version is strictly above a
 * fixed threshold and Studio\PrireNorStudio.exe exists under Path. The parameterless check tries
 * Xpress then Standard, while the overload tries Standard then Xpress and returns what it read
 * through its ref parameters.
 */
using System.IO;
using System;
using System.Diagnostics;
using System.Security.Permissions;
using Microsoft.Win32;

namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// This class helps to determine quick information about the operating system.
    /// </summary>
    public class OS
    {
        #region Operating Systems

        /// <summary>
        /// Determines if the OS is Vista, or greater (X64 or X32)
        /// </summary>
        public static bool IsVistaOrGreater()
        {
            // Major version 6 or above counts, so 6.0 and 10.0 both return true and 5.1 returns
            // false.
            return ( System.Environment.OSVersion.Version.Major >= 6 );
        }

        /// <summary>
        /// Determines if the OS is Windows Seven
        /// </summary>
        public static bool IsSevenOrGreater()
        {
            // The result is true for a major above 6, or for major 6 with minor at least 1: 6.1
            // and 6.2 pass, 6.0 fails.
            return ( System.Environment.OSVersion.Version.Major > 6
                || ( System.Environment.OSVersion.Version.Major == 6 && System.Environment.OSVersion.Version.Minor >= 1 ) );
        }

        /// <summary>
        /// Determines if the OS is Vista X64 or grater
        /// </summary>
        public static bool IsVistaOrGreaterX64()
        {
            return ( IsVistaOrGreater() && IsX64() );
        }

        /// <summary>
        /// Determines if the OS is Windows Seven X64 or greater
        /// </summary>
        public static bool IsSevenOrGreaterX64()
        {
            return ( IsSevenOrGreater() && IsX64() );
        }

        /// <summary>
        /// Determines if the OS is X64
        /// </summary>
        public static bool IsX64()
        {
            // IntPtr.Size is the pointer width of the running process, 8 bytes in a 64-bit
            // process, so the result follows the process bitness.
            return ( IntPtr.Size == 8 );
        }

        /// <summary>
        /// Determines if the OS is X32
        /// </summary>
        public static bool IsX32()
        {
            // The result is true for 4-byte pointers, as in a 32-bit process, which makes IsX32
            // and IsX64 opposites for the two sizes .NET uses.
            return ( IntPtr.Size == 4 );
        }

        /// <summary>
        /// Checks if Prirenor Xpress or Standard is installed.
        /// </summary>
        /// <returns></returns>
        public static bool IsPrireNorXpressOrStandardInstalled()
        {

            string registryKeyExpress;

            string registryKeyStandard;

            // A 64-bit process goes through Wow6432Node to read the 32-bit registry view, where
            // 32-bit installers write their entries, while a 32-bit process is redirected there
            // automatically and uses the plain path.
            if ( OS.IsX32() )
            {
                registryKeyExpress = "SOFTWARE\\PrireNor\\PrireNor Xpress";
                registryKeyStandard = "SOFTWARE\\PrireNor\\PrireNor Standard";
            }
            else
            {
                registryKeyExpress = "SOFTWARE\\Wow6432Node\\PrireNor\\PrireNor Xpress";
                registryKeyStandard = "SOFTWARE\\Wow6432Node\\PrireNor\\PrireNor Standard";
            }

            string exeFile;

            string path;

            string version;

            // OpenSubKey returns null when the key is absent, which is how a missing edition is
            // detected; both Path and Version must also be strings to go on.
            RegistryKey k = Registry.LocalMachine.OpenSubKey( registryKeyExpress );

            /* Validation for Prirenor Xpress  */
            if ( k != null )
            {
                path = k.GetValue( "Path" ) as string;

                version = k.GetValue( "Version" ) as string;

                if ( path != null && version != null )
                {
                    // The Version constructor throws on a string it cannot parse, so a malformed
                    // registry value escapes to the caller instead of producing false.
                    Version xpressVersion = new Version( version );
                    // CompareTo > 0 requires a strictly newer version, so 9.1.0.1038 itself fails
                    // while 9.1.0.1039 or 9.2 pass.
                    if ( xpressVersion.CompareTo( new Version( "9.1.0.1038" ) ) > 0 )
                    {
                        exeFile = System.IO.Path.Combine( path, "Studio\\PrireNorStudio.exe" );

                        // A matching registry entry is not enough; the executable must also exist
                        // on disk, otherwise the Standard key is tried next.
                        if ( System.IO.File.Exists( exeFile ) )
                            return true;
                    }

                }
            }

            k = Registry.LocalMachine.OpenSubKey( registryKeyStandard );

            /* Validation for Prirenor Standard  */
            if ( k != null )
            {
                path = k.GetValue( "Path" ) as string;

                version = k.GetValue( "Version" ) as string;

                if ( path != null && version != null )
                {
                    Version standardVersion = new Version( version );
                    if ( standardVersion.CompareTo( new Version( "9.1.3.2009" ) ) > 0 )
                    {
                        exeFile = System.IO.Path.Combine( path, "Studio\\PrireNorStudio.exe" );

                        if ( System.IO.File.Exists( exeFile ) )
                            return true;
                    }

                }

            }
            return false;

        }

        /// <summary>
        /// Checks if Prirenor Xpress or Standard is installed.
        /// </summary>
        /// <returns></returns>
        public static bool IsPrireNorXpressOrStandardInstalled( string projectPath, ref string exeFileName, ref string path, ref string version )
        {
            string registryKeyExpress;

            string registryKeyStandard;

            if ( OS.IsX32() )
            {
                registryKeyExpress = "SOFTWARE\\PrireNor\\PrireNor Xpress";
                registryKeyStandard = "SOFTWARE\\PrireNor\\PrireNor Standard";
            }
            else
            {
                registryKeyExpress = "SOFTWARE\\Wow6432Node\\PrireNor\\PrireNor Xpress";
                registryKeyStandard = "SOFTWARE\\Wow6432Node\\PrireNor\\PrireNor Standard";
            }

            // Standard is checked before Xpress here, the reverse of the parameterless overload,
            // so when both qualify the Standard location is reported.
            RegistryKey k = Registry.LocalMachine.OpenSubKey( registryKeyStandard );

            /* Validation for Prirenor Standard  */
            if ( k != null )
            {
                // The path and version values are overwritten as soon as the key exists, even if
                // later checks fail, so after a false return they hold the last values read,
                // possibly null.
                path = k.GetValue( "Path" ) as string;

                version = k.GetValue( "Version" ) as string;

                if ( path != null && version != null )
                {
                    Version standardVersion = new Version( version );
                    if ( standardVersion.CompareTo( new Version( "9.1.3.2009" ) ) > 0 )
                    {
                        // exeFileName is assigned before File.Exists runs, so after a false return
                        // it may name a file that does not exist.
                        exeFileName = Path.Combine( path, "Studio\\PrireNorStudio.exe" );

                        if ( File.Exists( exeFileName ) )
                            return true;
                    }

                }
            }

            k = Registry.LocalMachine.OpenSubKey( registryKeyExpress );

            /* Validation for Prirenor Xpress  */
            if ( k != null )
            {

                path = k.GetValue( "Path" ) as string;

                version = k.GetValue( "Version" ) as string;

                if ( path != null && version != null )
                {
                    Version xpressVersion = new Version( version );
                    if ( xpressVersion.CompareTo( new Version( "9.1.0.1038" ) ) > 0 )
                    {
                        exeFileName = Path.Combine( path, "Studio\\PrireNorStudio.exe" );

                        if ( File.Exists( exeFileName ) )
                            return true;
                    }

                }
            }

            return false;
        }

        #endregion Operating Systems

        /// <summary>
        /// Opens an Url using the Windows Shell
        /// </summary>
        /// <param name="url">URL</param>
        [EnvironmentPermission( SecurityAction.LinkDemand, Unrestricted = true )]
        public static void OpenUrl( string url )
        {
            // Handing the URL to the shell opens it with its associated handler. Any exception
            // from Start is swallowed, so the caller gets no sign of failure.
            using ( Process process = new Process() )
            {
                try
                {
                    process.StartInfo.FileName = url;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    process.Start();
                }
                catch ( Exception )
                {
                }
            }
        }
    }
}
