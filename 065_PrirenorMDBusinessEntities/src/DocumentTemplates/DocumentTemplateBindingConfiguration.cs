using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Stores the configurations to use for every bidding step
    /// </summary>
    public class DocumentTemplateBindingConfiguration : MetadataObject
    {
        /// <summary>
        /// Gets or sets the template rule.
        /// </summary>
        /// <value>
        /// The template rule.
        /// </value>
        public TemplateRule TemplateRule { get; set; }

        /// <summary>
        /// Gets or sets the export format.
        /// </summary>
        public ExportFormats ExportFormat { get; set; }

        /// <summary>
        /// Gets or sets the document name.
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        /// Stores the id of the selected mapping
        /// </summary>
        public Mapping TemplateMapping { get; set; }

        /// <summary>
        /// Free-text extension; nothing here validates it against ExportFormat.
        /// </summary>
        public string CustomExtension { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplateBindingConfiguration"/> class.
        /// </summary>
        public DocumentTemplateBindingConfiguration()
            : base(System.Guid.Empty, string.Empty)
        {
            // Configurations always deploy with their owning binding.
            DeployOnParent = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplateBindingConfiguration"/> class.
        /// </summary>
        /// <param name="id">Binding id.</param>
        /// <param name="name">Binding name.</param>
        public DocumentTemplateBindingConfiguration(Guid id, string name)
            : base(id, name)
        {
            DeployOnParent = true;
        }

        /// <summary>
        /// Gets the managed object type.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.DocumentTemplateBindingConfiguration; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }

    }
}
