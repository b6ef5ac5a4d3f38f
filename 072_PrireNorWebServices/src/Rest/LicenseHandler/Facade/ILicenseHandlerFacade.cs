using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.LicenseHandler.Facade
{
    /// <summary>
    /// Licensing information. Values come back in loosely typed dictionaries.
    /// </summary>
    public interface ILicenseHandlerFacade
    {
        /// <summary>
        /// Gets the license detail.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, object> GetLicense();

        /// <summary>
        /// Returns a dictionary rather than a bool, so the result can hold more than a yes or no.
        /// </summary>
        Dictionary<string, object> CanAddNewUser();

        /// <summary>
        /// Downloads the license content.
        /// </summary>
        /// <returns></returns>
        TxtStream DownloadLicenseStatus();
    }
}
