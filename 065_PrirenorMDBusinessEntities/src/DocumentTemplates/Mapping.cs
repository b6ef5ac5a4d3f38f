using System;
using System.Collections.Generic;
using Prirenor.MD.Catalog;
using System.Xml.Serialization;

namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Stores Mapping definitions
    /// </summary>
    public class Mapping : MetadataObject
    {
        /// <summary>
        /// Gets or sets the links.
        /// </summary>
        /// <value>The links.</value>
        public List<MappingItem> Links { get; set; }

        /// <summary>
        /// Gets or sets the layout.
        /// </summary>
        /// <value>The layout.</value>
        public string Layout { get; set; }

        /// <summary>
        /// Gets or sets the functions.
        /// </summary>
        /// <value>The functions.</value>
        public string Functions { get; set; }

        /// <summary>
        /// Gets or sets the template's mapping.
        /// </summary>
        /// <value>The template's mapping.</value>
        public DocumentTemplate DocumentTemplate { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mapping"/> class.
        /// </summary>
        public Mapping() : base(System.Guid.Empty, string.Empty)
        {
            // Mappings deploy with their parent.
            DeployOnParent = true;
            // Functions is explicitly null, so callers must handle a missing function script.
            Functions = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mapping"/> class.
        /// </summary>
        /// <param name="id">Mapping Id.</param>
        /// <param name="name">Mapping name.</param>
        public Mapping(System.Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
            Functions = null;
        }

        /// <summary>
        /// Gets the managed object type.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.DocumentTemplateMapping; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }

    }
}
