using System.Collections.Generic;

using Prirenor.MD.BusinessEntities.DocumentTemplates;

namespace Prirenor.MD.Services.DocumentTemplates
{
    /// <summary>
    /// Collects templates, bindings, mappings and configurations into one exportable payload.
    /// Import reverses it from the coded string, and ClearData empties the lists between runs.
    /// </summary>
    public interface IExportService
    {
        /// <summary>
        /// Gets list of document templates.
        /// </summary>
        List<DocumentTemplate> DocumentTemplates { get; }

        /// <summary>
        /// Gets list of mappings.
        /// </summary>
        List<Mapping> Mappings { get; }

        /// <summary>
        /// Gets list of document templates binding configurations.
        /// </summary>
        List<DocumentTemplateBindingConfiguration> Configurations { get; }

        /// <summary>
        /// Gets list of document templates bindings.
        /// </summary>
        List<DocumentTemplateBinding> Bindings { get; }

        /// <summary>
        /// Adds the document template.
        /// </summary>
        /// <param name="template">The template.</param>
        void AddDocumentTemplate(DocumentTemplate template);

        /// <summary>
        /// Adds the document template binding.
        /// </summary>
        /// <param name="binding">The binding.</param>
        void AddDocumentTemplateBinding(DocumentTemplateBinding binding);

        /// <summary>
        /// Exports this instance.
        /// </summary>
        string Export();

        /// <summary>
        /// Imports the specified coded data.
        /// </summary>
        /// <param name="codedData">The coded data.</param>
        void Import(string codedData);

        /// <summary>
        /// Clears the data.
        /// </summary>
        void ClearData();
    }

}
