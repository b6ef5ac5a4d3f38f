namespace PrireNor.Defs.Validations.Host {
    using System;
    using System.Web;
    /// <summary>
    /// Validates the host service.
    /// </summary>
    public interface IHostServiceValidator {
        /// <summary>
        /// Validates that the host is using integrated pipeline
        /// </summary>
        void ValidateIntegratedPipeline();

        /// <summary>
        /// Determines whether [is home default page] [the specified request].
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        /// <param name="ex">The exception.</param>
        /// <returns>
        ///   <c>true</c> if [is home default page] [the specified request]; otherwise, <c>false</c>.
        /// </returns>
        bool ShouldHandleDefaultHome404ErrorForWinXpIIS(HttpRequest request, HttpResponse response, Exception ex);

        /// <summary>
        /// Returns the name of the current process
        /// </summary>
        /// <returns>
        /// The name of the current process.
        /// </returns>
        string GetCurrentProcessName();

        /// <summary>
        /// Determines whether the host is using integrated pipeline.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the host is using integrated pipeline; otherwise, <c>false</c>.
        /// </returns>
        bool IsUsingIntegratedPipeline();

        /// <summary>
        /// Determines whether [is windows vista or higher].
        /// </summary>
        /// <returns>
        /// true if is windows vista or higher
        /// </returns>
        bool IsWindowsVistaOrHigher();

        /// <summary>
        /// Determines whether [is windows xp] .
        /// </summary>
        /// <returns>
        /// true if is windows xp
        /// </returns>
        bool IsWindowsXP();

        /// <summary>
        /// Determines whether [is windows xp on IIS]
        /// </summary>
        /// <returns>
        /// True if is windows xp on IIS
        /// </returns>
        bool IsWinXPOnIIS();
    }
}
