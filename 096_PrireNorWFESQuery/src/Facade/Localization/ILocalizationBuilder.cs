using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.WFES.Query;
using System.Globalization;

namespace PrireNor.WFES.Query.Facade.Localization
{
    /// <summary>
    /// This class allows to easily retrieve and create keys for getting resources used for localizing queries
    /// </summary>
    internal interface ILocalizationBuilder
    {
        /// <summary>
        /// Builds a resource key to retrieve an internal parameter such as CASE NUMBER or WORKITEM NUMBER
        /// </summary>
        /// <param name="internalParam">The internal parameter</param>
        /// <returns>A string resource key</returns>
        string BuildKeyName(EQueryEngineInternalParam internalParam);

        /// <summary>
        /// Builds a resource key to retrieve a main attribute or an entity of the information
        /// provided in xPathInfo which contains information like AttributeId, entity name, and other things.
        /// </summary>
        /// <param name="xPathInfo">The metadata retrieved with XPathAnalizer</param>
        /// <returns>A string resource key</returns>
        string[] BuildKeyNames(XPathAnalizer.XPathInfo xPathInfo);

        /// <summary>
        /// Gets the value from a resource
        /// </summary>
        /// <param name="keyValue">The resource key to retrieve</param>
        /// <param name="attributeName">The attribute/entity name</param>
        /// <param name="currentUiCulture">The current ui culture, you should pass it as it's in the caller, i.e: Thread.CurrentThread.CurrentUICulture</param>
        /// <param name="defaultValue">A default value if the key is not found</param>
        string Localize(object keyValue, int attributeId, string attributeName, CultureInfo currentUiCulture, string defaultValue);

        /// <summary>
        /// Same as the overload above, but keyed by a metadata type instead of an attribute id.
        /// </summary>
        string Localize(object keyValue, eMetadataType resourceId, string attributeName, CultureInfo currentUiCulture, string defaultValue);
    }
}
