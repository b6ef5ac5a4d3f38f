namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using Prirenor.Catalog.Entities;
    using Prirenor.Injection.Attributes;

    using JsonPath;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides as method for transform Json
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LocalizationManager : ILocalizationManager
    {
        /// <summary>
        /// Gets the localization content. Remove from the original json any property i18n
        /// </summary>
        /// <param name="guid">Identifier</param>
        /// <param name="jsonInput">The json input, original content</param>
        /// <param name="jsonResult">The json result after remove i18n propeties</param>
        /// <returns> Localizable objects list </returns>
        public List<LocalizableProperty> GetLocalizationContent(Guid guid, string jsonInput, out string jsonResult)
        {
            // The input must be a JSON object at the root, because an array makes JObject.Parse
            // throw.
            JToken jObject = JObject.Parse(jsonInput);
            var context = new JsonPathContext { ValueSystem = new JsonNetValueSystem() };

            //The $..i18n path return any nodes whit name i18n recursively traversed
            var nodes = context.SelectNodes(jObject, "$..i18n");

            //Get the values 
            var values = nodes.Select(node => node.Value);
            List<LocalizableProperty> localizableProperties = new System.Collections.Generic.List<LocalizableProperty>();
            foreach (JToken token in values)
            {                
                // Every i18n node must have a uri property, because BuildLocalizableProperty calls
                // ToString on it and a missing one throws.
                LocalizableProperty localizableProperty = BuildLocalizableProperty(guid, token);
                localizableProperties.Add(localizableProperty);

                //Removing the i18n properties passing the URI
                JObject newValue = JObject.Parse("{\"uri\" : \"" + localizableProperty.URI + "\" }");
                // Only the uri stays in the stored JSON, for example {"i18n":{"uri":"a.b"}}, while
                // the default text and the languages move into the returned list.
                token.Replace(newValue);
            }

            jsonResult = jObject.ToString(Newtonsoft.Json.Formatting.None,(JsonConverter[])null);

            return localizableProperties;
        }

        /// <summary>
        /// Sets the localization content. Return the original json with the properties i18n if no overrides content otherwise this exists
        /// </summary>
        /// <param name="jsonLoaded">The json loaded. Because this process is after the xpath parser</param>
        /// <param name="localizableProperties">The localizable properties.</param>
        /// <returns></returns>
        public string SetLocalizationContent(string jsonLoaded, List<LocalizableProperty> localizableProperties)
        {
            JToken jObject = JObject.Parse(jsonLoaded);

            var context = new JsonPathContext { ValueSystem = new JsonNetValueSystem() };
            var nodes = context.SelectNodes(jObject, "$..i18n");

            //cast to JObject because the JSON exists the properties with a URI property wich are added on the serializatión.
            foreach (var node in nodes.Select(node => node.Value).Cast<JObject>())
            {
                var nodeUri = node.SelectToken("uri");

                foreach (LocalizableProperty localizableProperty in localizableProperties)
                {
                    // Matching uses an exact, case-sensitive comparison, and a node with no
                    // matching property keeps its bare uri.
                    if (localizableProperty.URI.Equals(nodeUri.ToString(), StringComparison.InvariantCulture))
                    {
                        JObject json = JObject.Parse(BuildContent(localizableProperty));
                        node.Replace(json);    
                    }
                }
            }

            return jObject.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Builds the localizable property.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <param name="i18nToken">The i18n token.</param>
        /// <returns></returns>
        private LocalizableProperty BuildLocalizableProperty(Guid guid,JToken i18nToken) 
        {
            var nodeUri = i18nToken.SelectToken("uri").ToString();

            var tokenValue = i18nToken.SelectToken("default");
            string valueDefault = null;

            if (tokenValue != null)
            {
                valueDefault = tokenValue.ToString();
            }

            var languages = i18nToken.SelectToken("languages");
            // A missing default is stored as null, and a missing languages token is stored as null
            // too.
            string value = new JObject()
            {
                { "default", valueDefault },
                { "languages", languages }
            }.ToString(Newtonsoft.Json.Formatting.None, (JsonConverter[])null);

            return new LocalizableProperty(guid, nodeUri, value, string.Empty);
        }

        /// <summary>
        /// Builds the content.
        /// </summary>
        /// <param name="localizableObject">The localizable object.</param>
        /// <returns></returns>
        private string BuildContent(LocalizableProperty localizableObject)
        {
            JObject json = new JObject()
            {
                { "uri", localizableObject.URI }
            };

            JObject content = JObject.Parse(localizableObject.Content);

            json.Add("default", content.SelectToken("default"));
            JToken token = content.SelectToken("languages");

            // Override languages replace the default entry for the same language, and the other
            // defaults are kept.
            if (!string.IsNullOrWhiteSpace(localizableObject.OverrideContent))
            {
                token = MergeOverrideContent(token, localizableObject);
            }
            else
            {
                token = content.SelectToken("languages");
            }
            json.Add("languages", token);

            return json.ToString(Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Merges the override content.
        /// </summary>
        /// <param name="languages">The languages.</param>
        /// <param name="localizableObject">The localizable object.</param>
        /// <returns></returns>
        private JToken MergeOverrideContent(JToken languages, LocalizableProperty localizableObject)
        {
            JObject languagesResult = new JObject();
            // Override content must contain a languages object, because a null token makes the
            // foreach throw.
            JToken overrideLanguages = JObject.Parse(localizableObject.OverrideContent).SelectToken("languages");

            //add override content
            foreach (JToken itemLanguage in overrideLanguages)
            {
                JProperty overrideProperty = (JProperty)itemLanguage;
                languagesResult.Add(overrideProperty.Name, overrideProperty.Value);
            }

            //add default languages
            foreach (JToken itemLanguage in languages.Children())
            {
                JProperty propertyLanguage = (JProperty)itemLanguage;
                // Matching on language name ignores case, so "EN" in the overrides hides "en" in
                // the defaults.
                if (!this.ExistLanguage(propertyLanguage.Name, overrideLanguages.Children()))
                {
                    languagesResult.Add(propertyLanguage);
                }
            }

            return languagesResult;
        }

        /// <summary>
        /// Checks whether the language exists.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="languages">The languages.</param>
        /// <returns></returns>
        private bool ExistLanguage(string language, JEnumerable<JToken> languages)
        {
            foreach (JToken item in languages)
            {
                var property = (JProperty)item;
                if (language.Equals(property.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
