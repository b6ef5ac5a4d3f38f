using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Interface for all templates
    /// Templates: are documents with custom tags on it so we need functionality to find it, retrieve it, replace it and convert it to anything
    /// </summary>
    public interface IDocumentTemplate : IDocument, IDisposable
    {
        /// <summary>
        /// It's the type of writing on the template
        /// </summary>
        ITagType TagType { get; set; }

        /// <summary>
        /// Find a tag into the template
        /// </summary>
        ITag[] FindTags();
    }
}
