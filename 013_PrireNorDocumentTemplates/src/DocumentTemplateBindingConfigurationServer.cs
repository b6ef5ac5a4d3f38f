using Prirenor.MD.BusinessLogic.DocumentTemplates;

namespace PrireNor.DocumentTemplates
{
    using System;

    using Prirenor.Metadata.Interop.DocumentTemplates;

    /// <summary>
    ///     Server representation to the document template binding configuration
    /// </summary>
    public class DocumentTemplateBindingConfigurationServer
    {
        /// <summary>
        ///     Gets or sets document template id
        /// </summary>
        /// <value>
        ///     Document template id.
        /// </value>
        public Guid IdDocumentTemplate { get; set; }

        /// <summary>
        ///     Gets or sets business rule id
        /// </summary>
        /// <value>
        ///     business rule id.
        /// </value>
        public Guid IdRule { get; set; }

        /// <summary>
        ///     Gets or sets mapping id
        /// </summary>
        /// <value>
        ///     mapping id.
        /// </value>
        public Guid IdMapping { get; set; }

        /// <summary>
        ///     Gets or sets has rule
        /// </summary>
        /// <value>
        ///     has rule.
        /// </value>
        public bool HasRule { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating the exportable format
        /// </summary>
        /// <value>
        /// The export to property.
        /// </value>
        public DocumentTemplatesExportFormats ExportTo { get; set; }

        /// <summary>
        /// Gets or sets document name to export
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        /// Gets or sets the tags that write in the document
        /// </summary>
        public ITag[] MappingTags { get; set; }

        /// <summary>
        /// Gets or sets a mapping info and layout xml
        /// </summary>
        public string MappingInfoAndLayout { get; set; }
        
        /// <summary>
        /// Gets or sets the custom file extension
        /// </summary>
        public string CustomExtension { get; set; }

        /// <summary>
        /// Culture name carried with the configuration; nothing in this class reads or validates
        /// it, so an empty or null value is passed on as is.
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DocumentTemplateBindingConfigurationServer" /> class.
        /// </summary>
        public DocumentTemplateBindingConfigurationServer()
        {
            // Configurations start without a rule, so IdRule is only meaningful once a caller sets
            // HasRule to true.
            this.HasRule = false;
        }
    }
}
