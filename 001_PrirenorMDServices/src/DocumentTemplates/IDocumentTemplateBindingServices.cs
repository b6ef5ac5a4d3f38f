using System;
using System.Collections.Generic;

using Prirenor.MD.BusinessEntities.DocumentTemplates;

namespace Prirenor.MD.Services.DocumentTemplates
{
    /// <summary>
    /// CRUD for document template bindings, plus lookup, export and configuration removal.
    /// </summary>
    public interface IDocumentTemplateBindingServices : ICrudServices<DocumentTemplateBinding>
    {
        /// <summary>
        /// Return all document template bindings that belong to an specific document template.
        /// </summary>
        List<DocumentTemplateBinding> GetByDocumentTemplate(Guid idDocumentTemplate);

        /// <summary>
        /// Export a document template binding as render
        /// </summary>
        void ExportTemplate(Guid idDocumentTemplateBinding, string fileName);

        /// <summary>
        /// Deletes the configuration.
        /// </summary>
        /// <param name="documentTemplateBinding">The document template binding.</param>
        /// <param name="idConfiguration">The id configuration.</param>
        void DeleteConfiguration(DocumentTemplateBinding documentTemplateBinding, Guid idConfiguration);
    }
}
