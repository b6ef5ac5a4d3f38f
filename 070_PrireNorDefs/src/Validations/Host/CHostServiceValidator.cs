/*
 * Checks the hosting process and the Windows version. One method throws unless the app runs under
 * the development server, on an NT version below 6, or in integrated pipeline mode. The other
 * redirects 404s at the app root to index.html, but only under the aspnet_wp process on Windows
 * XP. The process, pipeline and OS probes are virtual so they can be replaced. The XP check is
 * cached in a nullable field after its first call, and because the class is marked singleton, that
 * cached answer holds for the instance's lifetime.
 */
using Prirenor.Injection.Attributes;

using System;
using System.Web;
using System.Diagnostics;

namespace PrireNor.Defs.Validations.Host
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CHostServiceValidator : IHostServiceValidator
    {
        #region Methods

        /// <summary>
        /// Validates the integrated pipeline.
        /// </summary>
        public void ValidateIntegratedPipeline()
        {
            // Throws only when all three hold: the process is not named WebDev.WebServer40 (an
            // exact, case-sensitive match), the NT major version is 6 or more, and the pipeline is
            // not integrated.
            if ((!GetCurrentProcessName().Equals(WEB_DEV_SERVER_40)) &&
                IsWindowsVistaOrHigher() &&
                !IsUsingIntegratedPipeline())
            {
                throw new Exception(ERROR_MESSAGE_WRONG_PIPELINE);
            }
        }

        /// <summary>
        /// Handles the default 404 error for app with empty bindings and expecting "index.html" on Win XP.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        /// <param name="ex">The exception.</param>
        public bool ShouldHandleDefaultHome404ErrorForWinXpIIS(HttpRequest request, HttpResponse response, Exception ex)
        {
            if (!IsWinXPOnIIS())
            {
                return false;
            }

            var httpException = ex as HttpException;
            if (httpException != null && httpException.GetHttpCode() == 404)
            {
                // Leading and trailing slashes are trimmed from both, so ApplicationPath "/app"
                // and a request path of "/app/" both become "app" and count as the app root. A
                // null request leaves both values null, and they also compare equal.
                var appPath = request?.ApplicationPath?.Trim(new[] { '/' });
                var path = request?.Url?.AbsolutePath?.Trim(new[] { '/' });

                if (string.Equals(appPath, path, StringComparison.OrdinalIgnoreCase))
                {
                    // An empty app path yields "/index.html"; otherwise the result is
                    // "/app/index.html". Passing true ends the current response.
                    response.Redirect(string.IsNullOrEmpty(appPath) ? "/index.html" : "/" + appPath + "/index.html", true);
                    return true;
                }
            }

            return false;
        }

        public virtual string GetCurrentProcessName()
        {
            return Process.GetCurrentProcess().ProcessName;
        }

        public virtual bool IsUsingIntegratedPipeline()
        {
            return HttpRuntime.UsingIntegratedPipeline;
        }

        public virtual bool IsWindowsVistaOrHigher()
        {
            // Major version 6 and above covers Vista and later NT releases. Non-NT platforms never
            // qualify.
            return _operatingSystem.Platform == PlatformID.Win32NT &&
                   _operatingSystem.Version.Major >= OPERATING_SYSTEM_VERSION_6;
        }

        public virtual bool IsWindowsXP()
        {
            return _operatingSystem.Platform == PlatformID.Win32NT &&
                   _operatingSystem.Version.Major == OPERATING_SYSTEM_VERSION_5 &&
                   _operatingSystem.Version.Minor == OPERATING_SYSTEM_VERSION_1;
        }

        public virtual bool IsWinXPOnIIS()
        {
            if (_isWinXPIIS5 != null)
            {
                return (bool)_isWinXPIIS5;
            }

            _isWinXPIIS5 = false;

            // The process name is compared case-insensitively here, unlike in
            // ValidateIntegratedPipeline.
            if (string.Equals(this.GetCurrentProcessName(), ASP_NET_PROCESS_NAME, StringComparison.OrdinalIgnoreCase) &&
                this.IsWindowsXP())
            {
                _isWinXPIIS5 = true;
            }
            return (bool)_isWinXPIIS5;
        }

        #endregion

        #region Variables

        private const string WEB_DEV_SERVER_40 = "WebDev.WebServer40";
        private const int OPERATING_SYSTEM_VERSION_6 = 6;
        private const int OPERATING_SYSTEM_VERSION_5 = 5;
        private const int OPERATING_SYSTEM_VERSION_1 = 1;

        private const string ERROR_MESSAGE_WRONG_PIPELINE =
            "Prirenor is intendend to use an Application Pool with Integrated Managed Pipeline Mode. " +
                "Use the default 'ASP.NET v4.0' Application " +
                "Pool, or change the 'Managed Pipeline Mode' option to 'Integrated' for custom Prirenor Application Pool.";

        private const string ASP_NET_PROCESS_NAME = "aspnet_wp";

        private readonly OperatingSystem _operatingSystem;
        private bool? _isWinXPIIS5;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CHostServiceValidator" /> class.
        /// </summary>
        public CHostServiceValidator()
        {
            // The OS version is captured once, so both version checks use the same snapshot.
            _operatingSystem = Environment.OSVersion;
        }

        #endregion


    }

    public class ValidatorHostServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IHostServiceValidator> { }
}
