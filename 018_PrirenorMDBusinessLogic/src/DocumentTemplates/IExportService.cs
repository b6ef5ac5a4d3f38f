using Prirenor.Metadata.Interop.DocumentTemplates;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Defines all members to manage the import and export service for document templates
    /// </summary>
    public interface IExportService
    {
        /// <summary>
        /// List of all document templates on the bean
        /// </summary>
        List<DocumentTemplateJson> DocumentTemplates { get; }

        /// <summary>
        /// Mapping of all document templates
        /// </summary>
        List<TemplateMappingJson> Mappings { get; }

        /// <summary>
        /// List of all configurations
        /// </summary>
        List<DocumentTemplatesConfigurationJson> Configurations { get; }

        /// <summary>
        /// List of all bindings on the bean
        /// </summary>
        List<DocumentTemplatesBindingJson> Bindings { get; }

        /// <summary>
        /// Adds the document template.
        /// </summary>
        /// <param name="template">The template.</param>
        void AddDocumentTemplate(DocumentTemplateJson template);

        /// <summary>
        /// Adds the document template binding.
        /// </summary>
        /// <param name="binding">The binding.</param>
        void AddDocumentTemplateBinding(DocumentTemplatesBindingJson binding);

        /// <summary>
        /// Exports the binding.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="fileName">Name of the file.</param>
        void ExportBiniding(DocumentTemplatesBindingJson binding, string fileName);

        /// <summary>
        /// Exports the template.
        /// </summary>
        /// <param name="completeTemplate">The complete template.</param>
        /// <param name="fileName">Name of the file.</param>
        void ExportTemplate(DocumentTemplateJson completeTemplate, string fileName);

        /// <summary>
        /// Imports from a coded data package
        /// </summary>
        /// <param name="codedData">Coded requeriments, configurations, bindings, templates</param>
        void Import(string codedData);

        /// <summary>
        /// Clears the data.
        /// </summary>
        void ClearData();
    }
}
