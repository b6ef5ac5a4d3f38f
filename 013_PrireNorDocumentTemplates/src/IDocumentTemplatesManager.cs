/*
 * Declares the document-template operations: generating a document from a template binding within
 * a scope and work item, using xpath context and attribute, an optional append flag, a culture and
 * a container xpath. It also lists stored templates and bindings, and joins documents, either byte
 * arrays in an export format or, by xpath, into a PDF.
 */
using System;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.DocumentTemplates;
using PrireNor.Web.Interfaces;
using Prirenor.Diagnostics.Collector;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using PrireNor.PAL;
using PrireNor.WFES;
using System.Globalization;
using AG = PrireNor.Authentication;
using Prirenor.Metadata.Interop.DocumentTemplates;

namespace PrireNor.DocumentTemplates
{
  public interface IDocumentTemplatesManager
  {
    void CreateDocument(IScopeable scope, ICAPIWorkItem apiWorkItem, Guid idDocumentTemplateBinding, AG.CCredential credential, string xpathContext, string xpathAttribute, bool? append, CultureInfo culture, string containerXpath);

    List<DocumentTemplateJson> GetStoreDocumentTemplates();

    List<DocumentTemplatesBindingJson> GetStoreDocumentTemplatesBindings();

    byte[] ConcatenateDocuments(List<byte[]> files, ExportType exportFormat);
    byte[] ConcatFilesToPdf(IScopeable scope, string xpathContext, string xpathAttribute);
  }
}
