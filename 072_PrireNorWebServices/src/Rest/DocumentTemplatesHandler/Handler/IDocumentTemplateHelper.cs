/*
 * Declares the document template operations that take the raw HttpContext and leave reading the
 * request values to the implementation. ConcatFilesToPDF also returns a content disposition
 * through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Web;

using Prirenor.Metadata.Interop.DocumentTemplates;
using PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Model.ValueObject;


namespace PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Handler
{
    internal interface IDocumentTemplateHelper
    {
        GenerateTemplateResult GenerateCaseDocumentTemplate(HttpContext context);

        PdfStream ConcatFilesToPDF(HttpContext context, out string disposition);

        List<DocumentTemplateJson> StoreDocumentTemplates();

        Tuple<string, bool> RestoreDocumentTemplate(HttpContext context);

        Tuple<string, bool> UploadDocumentTemplate(HttpContext context);
    }
}
