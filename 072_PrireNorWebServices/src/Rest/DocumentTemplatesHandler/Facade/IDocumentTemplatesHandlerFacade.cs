/*
 * Defines the internal document-template operations: building a case template from page cache and
 * XPath inputs, merging files into one PDF stream, and listing, restoring or uploading stored
 * templates.
 */
using System;
using System.Collections.Generic;
using System.Web;

using Prirenor.Metadata.Interop.DocumentTemplates;
using PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Model.ValueObject;


namespace PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Facade
{
    internal interface IDocumentTemplatesHandlerFacade
    {
        GenerateTemplateResult GenerateCaseDocumentTemplate(string pageCacheId, string contextXpath, string xpathAttribute, bool append, Guid groupMappingId, HttpContext context, string controlId);

        PdfStream ConcatFilesToPDF(HttpContext context, string contextXpath, string xpathAttribute, int idCase, long? idWorkItem);

        List<DocumentTemplateJson> GetStoreDocumentTemplates();

        /// <summary>
        /// Restore and upload both return a string paired with a boolean flag.
        /// </summary>
        Tuple<string, bool> RestoreDocumentTemplate(Guid id);

        Tuple<string, bool> UploadDocumentTemplate(HttpContext context);
    }
}
