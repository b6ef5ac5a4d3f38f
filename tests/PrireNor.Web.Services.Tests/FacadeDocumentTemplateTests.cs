/*
 * Drives the document templates handler facade by reflection, because it is created as a plain
 * object. Uploads and restores reach a Fake IDocumentTemplatesFacade. Each call returns a message
 * key paired with a success flag, which the tests compare whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using PrireNor.Authentication.Service;
using PrireNor.Web.Interfaces.DocumentTemplates;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Document templates uploaded as a file and restored by id go to the document
    /// templates facade; a request without a file or a refused template answers false.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeDocumentTemplateTests
    {
        /// <summary>
        /// Wraps the recording Fake in the real handler facade, built by type name.
        /// </summary>
        private static object Templates(Fake<IDocumentTemplatesFacade> templates) =>
            FacadeSeams.Create<object>("PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Facade.DocumentTemplatesHandlerFacade", templates.Object);

        /// <summary>
        /// Invokes a public method by name with its single argument and casts the result to the
        /// (message key, success) pair.
        /// </summary>
        private static Tuple<string, bool> Call(object facade, string method, object argument) =>
            (Tuple<string, bool>)facade.GetType().GetMethod(method).Invoke(facade, new[] { argument });

        [Fact]
        public void An_uploaded_template_file_is_imported_as_sent()
        {
            byte[] imported = null;
            var templates = new Fake<IDocumentTemplatesFacade>().On("ImportDocumentTemplatesBdtData", a => { imported = (byte[])a[0]; return null; });
            // The import must receive these bytes unchanged, byte for byte.
            var file = new byte[] { 1, 2, 3, 250, 13, 10, 45, 45 };

            var result = Call(Templates(templates), "UploadDocumentTemplate", FacadeSeams.Upload(file, "invoice.bdt"));

            Assert.Equal(Tuple.Create("DocumentTemplateUploaded", true), result);
            Assert.Equal(file, imported);
        }

        [Fact]
        public void A_request_without_a_file_or_a_refused_template_or_restore_answers_false()
        {
            var templates = new Fake<IDocumentTemplatesFacade>()
                .On("ImportDocumentTemplatesBdtData", a => throw new InvalidDataException("not a template"))
                .On("RestoreDocumentTemplate", a => throw new KeyNotFoundException());
            var facade = Templates(templates);
            // A request whose URL and query carry no files; the facade answers false without
            // calling the templates facade, as the Calls check below shows.
            var noFile = new HttpContext(new HttpRequest("", "http://localhost/upload", ""), new HttpResponse(new StringWriter()));

            Assert.Equal(Tuple.Create("DocumentTemplateUploaded", false), Call(facade, "UploadDocumentTemplate", noFile));
            Assert.Empty(templates.Calls);
            // The import throws InvalidDataException, and the facade turns it into a false upload.
            Assert.Equal(Tuple.Create("DocumentTemplateUploaded", false), Call(facade, "UploadDocumentTemplate", FacadeSeams.Upload(new byte[] { 9 }, "x.bdt")));
            // The restore throws KeyNotFoundException and answers false under its own message key.
            Assert.Equal(Tuple.Create("DocumentTemplateRestored", false), Call(facade, "RestoreDocumentTemplate", Guid.NewGuid()));
        }
    }
}
