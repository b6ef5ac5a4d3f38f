using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Template document that fills its tags with values and returns the result as a new document.
    /// </summary>
    public interface IDocumentTemplateServer : IDocument
    {
        /// <summary>
        /// Gets or sets the name of the document.
        /// </summary>
        /// <value>
        /// The name of the document.
        /// </value>
        string TemplateName { get; set; }

        /// <summary>
        /// Replaces the tags.
        /// </summary>
        /// <param name="tagWithValues">The tag with values.</param>
        IDocument ReplaceTags(Dictionary<ITag, IValue> tagWithValues);
    }
}
