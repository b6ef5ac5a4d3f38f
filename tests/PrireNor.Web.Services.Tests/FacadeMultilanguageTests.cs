/*
 * Downloads a language as an Aspose.Cells workbook built from a Fake resource catalog through the
 * real ExcelResources helper. The test then edits one cell and sends the saved workbook back
 * through the same facade. What the catalog's SaveExcelResources receives is captured: a
 * dictionary from sheet category to the rows that carry a new value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Prirenor.Interfaces.Multilanguage.Model;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.Rest.Multilanguage;
using PrireNor.Web.Services.Rest.MultilanguageHandler.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The translators' workbook. A language is downloaded as one protected sheet per chosen
    /// category (key, current value, an empty New Value column, the hidden uri and category); the
    /// workbook sent back gives the catalog only the rows with a new value, by category.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeMultilanguageTests
    {
        private static readonly Guid Form = new Guid("0b7e9f5c-2d1a-4c1e-9f7a-3c2b1a0d9e8f");

        /// <summary>
        /// Key is set to the same text as Field.
        /// </summary>
        private static Resource Text(string category, string uri, string field, string value) =>
            new Resource { Category = category, Uri = uri, Field = field, Key = field, Value = value };

        [Fact]
        public void A_downloaded_language_comes_back_with_only_the_translated_rows_of_each_category()
        {
            FacadeSeams.Unlicensed();
            // The Other category is not asked for, so it gets no sheet.
            var resources = new List<Resource>
            {
                Text("client.workportal", "wp.title", "title", "Inbox"),
                Text("client.workportal", "wp.logout", "logout", "Log out"),
                Text("Process Forms", Form + ".label", "label", "Amount"),
                Text("Other", "other.x", "x", "not chosen")
            };
            Dictionary<string, List<Resource>> saved = null;
            var catalog = new Fake<IResourceCatalog>()
                .On("GetResources", a => new ReadOnlyCollection<Resource>(resources))
                .On("SaveExcelResources", a => { saved = (Dictionary<string, List<Resource>>)a[0]; return Tuple.Create(true, 0); });
            var excel = WebServices.Create<IExcelResources>("PrireNor.Web.Services.Rest.MultilanguageHandler.Util.ExcelResources");
            var facade = FacadeSeams.Create<IMultilanguageHandlerFacade>("PrireNor.Web.Services.Rest.MultilanguageHandler.Facade.MultilanguageHandlerFacade", catalog.Object, excel);

            var workbook = new Aspose.Cells.Workbook(new MemoryStream(facade.DownloadXlsLanguage("es-ES", new List<string> { "client.workportal", "Process Forms" }).Content));
            var portal = workbook.Worksheets[0].Cells;
            // Row 0 holds the three headers, and E1 holds the sheet's category. Row 1 is the title
            // resource: key, current value, an empty New Value, and its uri in column D.
            Assert.Equal(new[] { "Key", "Current Value", "New Value", "client.workportal", "title", "Inbox", "", "wp.title" },
                new[] { portal[0, 0], portal[0, 1], portal[0, 2], portal["E1"], portal[1, 0], portal[1, 1], portal[1, 2], portal[1, 3] }.Select(c => c.StringValue));
            // The Process Forms category is written without its space.
            Assert.Equal("ProcessForms", workbook.Worksheets[1].Cells["E1"].StringValue);
            // Only the logout row gets a new value.
            portal[2, 2].PutValue("Salir");
            var translated = new MemoryStream();
            workbook.Save(translated, Aspose.Cells.SaveFormat.Xlsx);

            var response = facade.UploadExcelLanguage(FacadeSeams.Upload(translated.ToArray(), "es.xlsx"), "es-ES");

            Assert.True(response.Result);
            // A category with no translated rows is still present, with an empty list.
            Assert.Empty(saved["ProcessForms"]);
            var row = Assert.Single(saved["client.workportal"]);
            // The saved row carries the uri wp.logout, Log out as its Key and the new text Salir
            // as its Value.
            Assert.Equal("wp.logout|Log out|Salir", row.Uri + "|" + row.Key + "|" + row.Value);
        }

        [Fact]
        public void A_language_without_resources_is_refused_as_an_invalid_template()
        {
            FacadeSeams.Unlicensed();
            var catalog = new Fake<IResourceCatalog>().On("GetResources", a => new ReadOnlyCollection<Resource>(new List<Resource>()));
            var excel = WebServices.Create<IExcelResources>("PrireNor.Web.Services.Rest.MultilanguageHandler.Util.ExcelResources");
            var facade = FacadeSeams.Create<IMultilanguageHandlerFacade>("PrireNor.Web.Services.Rest.MultilanguageHandler.Facade.MultilanguageHandlerFacade", catalog.Object, excel);

            // An empty catalog makes the download throw before any workbook is built.
            var error = Assert.Throws<PrireNor.Resources.CResourceException>(() => facade.DownloadXlsLanguage("es-ES", new List<string> { "client.workportal" }));
            Assert.Equal("No Resources available", error.Message);
        }
    }
}
