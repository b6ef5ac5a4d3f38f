using Prirenor.Interfaces.Multilanguage.Model;
using System;

namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Util
{
    /// <summary>
    /// Internal key helpers for entity localization.
    /// </summary>
    internal interface IMultilanguageHandlerUtil
    {
        /// <summary>
        /// Searches the surroget key.
        /// </summary>
        /// <param name="guidEnt">The unique ENT.</param>
        /// <param name="guidResource">The unique resource.</param>
        /// <returns></returns>
        int SearchSurrogetKey(Guid guidEnt, Guid guidResource);


        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <param name="parameterEntityLocation">The parameter entity location.</param>
        /// <param name="resource">The resource.</param>
        /// <returns></returns>
        string GetKeyFromParameterEntityLocalizationAndResource(ParameterEntityLocalization parameterEntityLocation, EntityResource resource);
    }
}
