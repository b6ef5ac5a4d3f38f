/*
 * Declares native Windows logon, handle and password-change entry points and bundles them into an
 * authenticator base class bound to Windows options. The derived WindowsAuthenticator calls
 * LogonUser, CloseHandle and NetUserChangePassword through this class. The constructor supplies a
 * fixed options cache prefix to the base class.
 */
using System;
using System.Runtime.InteropServices;
using PrireNor.Authentication.Options;

namespace PrireNor.Authentication.Authenticator.Windows
{
    public class WindowsApi : BaseAuthenticator<PrireNor.Defs.Authentication.WindowsOptions>
    {

        #region Constants

        /// <summary>
        /// Logon type values for LogonUser; WindowsAuthenticator passes 3, the network value, as a
        /// literal.
        /// </summary>
        internal const long Logon32LogonInteractive = 2;
        internal const long Logon32LogonNetwork = 3;

        /// <summary>
        /// Provider values for LogonUser; WindowsAuthenticator passes 0, the default provider.
        /// </summary>
        internal const long Logon32ProviderDefault = 0;
        internal const long Logon32ProviderWinnt50 = 3;
        internal const long Logon32ProviderWinnt40 = 2;
        internal const long Logon32ProviderWinnt35 = 1;

        #endregion

        #region API Functions

        /// <summary>
        /// On success the token handle comes back through phToken, and the caller must release it
        /// with CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll")]
        internal static extern bool LogonUser(
          string lpszUsername,
          string lpszDomain,
          string lpszPassword,
          int dwLogonType,
          int dwLogonProvider,
          ref IntPtr phToken);

        [DllImport("Kernel32.dll")]
        internal static extern int GetLastError();

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        [DllImport("Netapi32.dll")]
        internal static extern int NetUserChangePassword([MarshalAs(UnmanagedType.LPWStr)] string domainname,
                             [MarshalAs(UnmanagedType.LPWStr)] string username,
                             [MarshalAs(UnmanagedType.LPWStr)] string oldpassword,
                             [MarshalAs(UnmanagedType.LPWStr)] string newpassword);
        #endregion
        /// <summary>
        /// ORs a Win32 error code into the 0x8007xxxx HRESULT form and lets the framework build the
        /// matching exception just to read its message; for example, lastErr 5 becomes 0x80070005.
        /// </summary>
        internal static string GetMessageWithException(Int32 lastErr)
        {
            try
            {
                Marshal.ThrowExceptionForHR(unchecked((int)0x80070000) | lastErr);
                return string.Empty;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsApi"/> class.
        /// </summary>
        /// <param name="optionsManager">The options manager.</param>
        public WindowsApi(IOptionsManager optionsManager) : base(optionsManager, new BaseAuthenticatorMetadata()
        {
            OptionsCachePrefix = "WINAUTHOPT"
        })
        {}
    }
}
