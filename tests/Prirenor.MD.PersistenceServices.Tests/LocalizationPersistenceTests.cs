/*
 * LocalizationManager pulls each i18n block out of JSON content into LocalizableProperty items,
 * leaving only its uri in the stored content, and puts the texts back by uri when the content is
 * loaded.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Prirenor.Catalog.Entities;
using Prirenor.MD.PersistenceServices.Catalog.Serialization.Json;
using Xunit;

namespace Prirenor.MD.PersistenceServices.Tests
{
    public class LocalizationPersistenceTests
    {
        /// <summary>
        /// Two i18n blocks, one nested in an array item; only the title has other languages.
        /// </summary>
        private const string Content =
            "{\"title\":{\"i18n\":{\"uri\":\"form.title\",\"default\":\"Hello\",\"languages\":{\"es\":\"Hola\"}}}," +
            "\"items\":[{\"label\":{\"i18n\":{\"uri\":\"form.item\",\"default\":\"Item\"}}}]}";

        [Fact]
        public void LocalizedTextIsStoredApartAndPutBackWhenTheContentIsLoaded()
        {
            var manager = new LocalizationManager();
            var id = Guid.NewGuid();

            List<LocalizableProperty> properties = manager.GetLocalizationContent(id, Content, out string stored);

            // Properties come out in document order.
            Assert.Equal(new[] { "form.title", "form.item" }, properties.ConvertAll(p => p.URI));
            Assert.Equal("{\"uri\":\"form.title\"}", JObject.Parse(stored)["title"]["i18n"].ToString(Newtonsoft.Json.Formatting.None));

            string loaded = manager.SetLocalizationContent(stored, properties);
            Assert.Equal("Hola", (string)JObject.Parse(loaded).SelectToken("title.i18n.languages.es"));
            // The item, which has no languages, gets its default text back.
            Assert.Equal("Item", (string)JObject.Parse(loaded).SelectToken("items[0].label.i18n.default"));
        }

        [Fact]
        public void ALocalizedTextWithoutUriIsRejected()
        {
            // An i18n block with no uri throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() =>
                new LocalizationManager().GetLocalizationContent(Guid.NewGuid(), "{\"a\":{\"i18n\":{\"default\":\"x\"}}}", out _));
        }
    }
}
