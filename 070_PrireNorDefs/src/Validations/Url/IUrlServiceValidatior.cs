namespace PrireNor.Defs.Validations.Url {
    /// <summary>
    /// Validates the URL service.
    /// </summary>
    public interface IUrlServiceValidatior {
        /// <summary>
        /// Determines whether the requested service is still allowed (but deprecated) 
        /// </summary>
        /// <param name="requestUrl">The request URL.</param>
        /// <returns></returns>
        bool IsAllowedLegacyService(string requestUrl);

        /// <summary>
        /// Determines whether the request service is part of the legacy supported services (as WSLogin)
        /// </summary>
        /// <param name="requestUrl">The request URL.</param>
        /// <returns></returns>
        bool IsAllowedWSSecurityService(string requestUrl);

        /// <summary>
        /// Determines whether the request service is a legacy enabled service or not (like WSLogin)
        /// </summary>
        /// <param name="applicationUrl">The application URL.</param>
        /// <returns></returns>
        bool IsRequestWSSecurityService(string applicationUrl);

        /// <summary>
        /// Determines whether [is valid request to availability] [the specified request URL].
        /// </summary>
        /// <param name="requestUrl">The request URL.</param>
        /// <returns>
        ///   <c>true</c> if [is valid request to availability] [the specified request URL]; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidRequestToAvailability(string requestUrl);

        /// <summary>
        /// Gets the URL of the error page. The URL has the correct parameters to identify the problem
        /// </summary>
        /// <param name="isRequestWSSecurityService">if set to <c>true</c> [is request to ws security service].</param>
        /// <returns></returns>
        string GetErrorPageUrl(bool isRequestWSSecurityService);
    }
}
