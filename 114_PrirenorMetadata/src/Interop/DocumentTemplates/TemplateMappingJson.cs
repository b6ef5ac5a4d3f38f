using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Interop.DocumentTemplates
{
    /// <summary>
    /// Maps values of the context entity onto the tags of a document template.
    /// </summary>
    public class TemplateMappingJson
    {
        public Guid Guid { get; set; }

        /// <summary>
        /// Id of the document template the mapping fills.
        /// </summary>
        public Guid Template { get; set; }

        public string Functions { get; set; }

        public string Layout { get; set; }

        public List<TemplateMappingItemJson> Links { get; set; } = new List<TemplateMappingItemJson>();
    }
}
