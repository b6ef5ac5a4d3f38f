using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.BusinessEntities.Rendering.Model;
using Prirenor.MD.Catalog;
using System.Xml.Serialization;

namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Relates a <see cref="DocumentTemplate"/> with an <see cref="Entity"/>
    /// </summary>
    public class DocumentTemplateBinding : MetadataObject
    {
        /// <summary>
        /// Gets or sets the XPath Masive element in the <see cref="Attribute"/> value.
        /// </summary>
        /// <value>The XPath Masive.</value>
        public XpathElement XpathMasive { get; set; }

        /// <summary>
        /// Gets or sets the element in the <see cref="Entity"/> in which the attribute of the documenta.
        /// </summary>
        /// <value>The context masive.</value>
        public Entity ContextMasive { get; set; }

        /// <summary>
        /// Gets or sets the id element in the <see cref="Entity"/> in which the attribute of the documenta.
        /// </summary>
        /// <value>The context masive Id.</value>
        [XmlIgnore]
        public Guid? ContextMasiveId { get; set; }

        /// <summary>
        /// Gets or sets the XPath <see cref="Attribute"/> value.
        /// </summary>
        /// <value>The XPath attribute.</value>
        public XpathElement XPathAttribute { get; set; }

        /// <summary>
        /// Gets or sets the name of the binding.
        /// </summary>
        /// <value>The name of the binding.</value>
        public string BindingName { get; set; }

        /// <summary>
        /// Gets or sets the configurations.
        /// </summary>
        /// <value>The configurations.</value>
        public List<DocumentTemplateBindingConfiguration> Configurations { get; set; }
        /// <summary>
        /// Gets or sets the context <see cref="Entity"/> to associate the attribute.
        /// </summary>
        /// <value>The context <see cref="Entity"/>.</value>
        public Entity ContextEntity { get; set; }

        /// <summary>
        /// Gets or sets the context <see cref="Entity"/>  id to associate the attribute.
        /// </summary>
        /// <value>The context <see cref="Entity"/>  id.</value>
        [XmlIgnore]
        public Guid? ContextEntityId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [append document].
        /// </summary>
        /// <value><c>true</c> if [append document]; otherwise, <c>false</c>.</value>
        public bool AppendDocument { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplateBinding"/> class.
        /// </summary>
        public DocumentTemplateBinding()
            : base(System.Guid.Empty, string.Empty)
        {
            // Bindings deploy on their own, while their configurations and mappings deploy with
            // their parent.
            DeployOnParent = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplateBinding"/> class.
        /// </summary>
        /// <param name="id">Binding id.</param>
        /// <param name="name">Binding name.</param>
        /// <param name="contextEntity">The context entity</param>
        public DocumentTemplateBinding(Guid id, string name, Entity contextEntity = null) : base(id, name)
        {
            DeployOnParent = false;
            ContextEntity = contextEntity;
        }

        /// <summary>
        /// Gets the managed object type.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.DocumentTemplateBinding; }
        }

        public override Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle OverrideStyle
        {
            get { return Prirenor.Catalog.BackwardCompatibility.Entities.OverrideStyle.Customizable; }
        }

    }
}
