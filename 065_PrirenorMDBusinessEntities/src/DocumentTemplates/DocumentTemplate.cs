using System;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;
using System.Xml.Serialization;

namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Business Entity class for base documents in Prirenor
    /// </summary>
    public class DocumentTemplate : MetadataObject
    {
        /// <summary>
        /// Gets or sets the document.
        /// </summary>
        public byte[] Document { get; set; }

        /// <summary>
        /// Gets or sets the name of the template.
        /// </summary>
        /// <value>
        /// The name of the template.
        /// </value>
        public string TemplateName { get; set; }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        public DocumentTemplatesFormats Format { get; set; }

        /// <summary>
        /// Gets or sets the upload date.
        /// </summary>
        /// <value>
        /// The upload date.
        /// </value>
        public DateTime UploadDate { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplate"/> class.
        /// </summary>
        public DocumentTemplate()
            : base(System.Guid.Empty, string.Empty)
        {
            // Templates are deployed as standalone objects, never through a parent.
            DeployOnParent = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplate"/> class.
        /// </summary>
        /// <param name="id">Base document id.</param>
        /// <param name="name">Base document name.</param>
        public DocumentTemplate(Guid id, string name) : base(id, name)
        {
            // Same flag as the parameterless constructor, so both construction paths deploy the
            // same way.
            DeployOnParent = false;
        }

        /// <summary>
        /// Gets the managed object type.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.DocumentTemplate; }
        }

        /// <summary>
        /// Customizable lets deployed templates be overridden at the application level.
        /// </summary>
        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }

    }
}
