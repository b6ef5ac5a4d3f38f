using System;

namespace Prirenor.Metadata.Interop.DocumentTemplates
{
    /// <summary>
    /// An xpath together with the entity it starts from.
    /// </summary>
    public class TemplateXpathJson
    {
        public string Xpath { get; set; }

        public Guid? ContextEntity { get; set; }
    }
}
