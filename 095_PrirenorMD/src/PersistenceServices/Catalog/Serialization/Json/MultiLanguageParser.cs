namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using Prirenor.Catalog;
    using Prirenor.Catalog.Serialization.Entities;
    using Prirenor.Catalog.Serialization.Interfaces;
    using Prirenor.Catalog.Tags.Entities;

    using Newtonsoft.Json.Linq;

    using System.Collections.Generic;
    using Prirenor.Catalog.Entities;

    /// <summary>
    /// Remove the json properties before serialization
    /// </summary>
    internal class MultiLanguageParser : IParser
    {

        /// <summary>
        /// The i18n manager
        /// </summary>
        ILocalizationManager _localizationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLanguageParser"/> class.
        /// </summary>
        /// <param name="localizationManager">The i18n manager.</param>
        public MultiLanguageParser(ILocalizationManager localizationManager)
        {
            this._localizationManager = localizationManager;
        }

        /// <summary>
        /// Deserialize the specified content.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="content">The content.</param>
        public void Deserialize(CatalogObject obj, ref OutputValue content)
        {
            // This reads obj.Content and not content.Content, so earlier parser output is taken
            // through obj.Content.
            content.Content = this._localizationManager.SetLocalizationContent(obj.Content, obj.LocalizableProperties);
            obj.Content = content.Content;
        }

        /// <summary>
        /// Serializes the specified content.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="content">The content.</param>
        public void Serialize(Schema schema, CatalogObject obj, ref OutputValue content)
        {
            string jsonResult;
            // This reads obj.Content, and the result is written to both obj.Content and content so
            // that later steps see the same text.
            List<LocalizableProperty> propertiesResult = this._localizationManager.GetLocalizationContent(obj.Id, obj.Content, out jsonResult);

            content.Content = jsonResult;
            obj.Content = content.Content;
            obj.LocalizableProperties.AddRange(propertiesResult);
        }
    }
}
