using System;
using System.Collections.Generic;

using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.BusinessEntities.DocumentTemplates;

namespace Prirenor.MD.Services.DocumentTemplates
{
    /// <summary>
    /// CRUD for document templates. Its GetByParentId result also includes letters.
    /// </summary>
    public interface IDocumentTemplateServices : ICrudServices<DocumentTemplate>
    {
        /// <summary>
        /// Return an document template with all references loaded
        /// </summary>
        /// <param name="id">document template id</param>
        /// <returns>The document template unique instance</returns>
        DocumentTemplate GetWithAllReferencesById(Guid id);

        /// <summary>
        /// Export a document template
        /// </summary>
        void ExportTemplate(Guid idDocumentTemplate, string fileName);

        /// <summary>
        /// Get all children of an parent element
        /// </summary>
        /// <param name="parentId">The parent element id</param>
        /// <returns>A list with all element children including letters</returns>
        List<DocumentTemplate> GetByParentId(Nullable<Guid> parentId);

        /// <summary>
        /// Indicates whether there are any letters.
        /// </summary>
        /// <returns>
        /// <c>true</c> if has letters; otherwise, <c>false</c>.
        /// </returns>
        bool HasLetters();
    }
}
