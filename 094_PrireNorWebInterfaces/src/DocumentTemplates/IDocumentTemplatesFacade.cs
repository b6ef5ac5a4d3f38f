/*
 * Declares document template operations: creating a document from a template binding into a scope
 * attribute, joining files into a PDF or into Word or PDF output, and importing, listing and
 * restoring stored templates and bindings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Prirenor.Metadata.Interop.DocumentTemplates;
using PrireNor.Defs;
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.DocumentTemplates
{
    /// <summary>
    /// Type of document in export
    /// </summary>
    public enum ExportType
    {
        /// <summary>
        /// Word export
        /// </summary>
        Word = 1,
        /// <summary>
        /// PDF export
        /// </summary>
        Pdf = 2
    }

    public interface IDocumentTemplatesFacade
    {
        /// <summary>
        /// The append flag is nullable, so a caller may leave it unset, and containerXpath may be
        /// omitted.
        /// </summary>
        void CreateDocument(IScopeable scope, Object apiWorkItem, Guid idDocumentTemplateBinding, Object credential, String xpathContext, String xpathAttribute, Boolean? append, CultureInfo culture, String containerXpath = null);

        byte[] ConcatFilesToPDF(IScopeable scope, string xpathContext, string xpathAttribute);

        void ImportDocumentTemplatesBdtData(byte[] bdtData);

        List<DocumentTemplateJson> GetStoreDocumentTemplates();

        List<DocumentTemplatesBindingJson> GetStoreDocumentTemplatesBindings();

        void RestoreDocumentTemplate(Guid id);

        void RestoreDocumentTemplateBinding(Guid id);

        /// <summary>
        /// The ExportType value picks Word or PDF output for the joined bytes.
        /// </summary>
        byte[] ConcatenateDocuments(List<byte[]> files, ExportType exportFormat);
    }
}
