using System.Collections.Generic;
using System.Web;
using Prirenor.Interfaces.Multilanguage.Model;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.MultilanguageHandler.Model.ValueObject;
using Newtonsoft.Json.Linq;

namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Facade
{
    /// <summary>
    /// Facade for multilanguage
    /// </summary>
    public interface IMultilanguageHandlerFacade
    {
        /// <summary>
        /// Reset the personalization of the language choosen
        /// </summary>    
        /// <returns>Flag of the operation</returns>    
        bool ResetPersonalization();

        /// <summary>
        /// Downloads the XLS language.
        /// </summary>
        /// <param name="cultureName">Name of the culture.</param>
        /// <param name="elements">The elements.</param>
        /// <returns></returns>
        ExcelStream DownloadXlsLanguage(string cultureName, List<string> elements);

        /// <summary>
        /// Gets the client resources.
        /// </summary>
        /// <param name="cultureName"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        JObject GetClientResources(string cultureName, string category);

        /// <summary>
        /// Updates the multilanguage.
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="languageName">Name of the language.</param>
        /// <returns></returns>
        MultilanguageResponse UploadExcelLanguage(HttpContext httpContext, string languageName);

        /// <summary>
        /// Gets the features.
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns></returns>
        List<KeyValueVO> GetPrirenorObjects(HttpContext httpContext);

        /// <summary>
        /// Gets the languages.
        /// </summary>
        /// <returns></returns>
        List<KeyValueVO> GetLanguages();

        /// <summary>
        /// Gets the enabled languages.
        /// </summary>
        /// <returns></returns>
        List<KeyValueVO> GetEnabledLanguages();

        /// <summary>
        /// Saves the languages.
        /// </summary>
        /// <param name="languages">The languages.</param>
        /// <returns></returns>
        bool SaveLanguages(string languages);

        /// <summary>
        /// Gets the entities.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        List<ParameterEntityLocalization> GetEntities(ICredential credential);

        /// <summary>
        /// Entity elements are chosen by int id, while DownloadXlsLanguage takes element names as
        /// strings.
        /// </summary>
        ExcelStream DownloadXlsEntities(string cultureName, List<int> elements);

        MultilanguageResponse UploadExcelEntities(HttpContext httpContext, string cultureName);

        /// <summary>
        /// Builds the translations into an assembly.
        /// </summary>
        void BuildAssembly();

        /// <summary>
        /// When no code is given, languageCode defaults to de-DE.
        /// </summary>
        JObject ModifyMultilanguageItem(string uri, string key, string value, string languageCode = "de-DE");
    }
}
