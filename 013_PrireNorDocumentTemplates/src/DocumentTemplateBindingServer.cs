using System;
using Prirenor.Metadata.Entities;

namespace PrireNor.DocumentTemplates
{
    /// <summary>
    /// Settings for one template binding: the binding's id, its name, its XPath and its
    /// configurations. It also holds the optional context entities used when data is read through
    /// an entity context.
    /// </summary>
    public class DocumentTemplateBindingServer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplateBindingServer"/> class.
        /// </summary>
        public DocumentTemplateBindingServer()
        {
            // These are already the bool defaults. Setting them here keeps a new binding from
            // appending documents or using the entity context unless a caller opts in.
            AppendDocuments = false;
            UsedEntityContext = false;
        }

        /// <summary>
        /// Gets or sets the id document template binding.
        /// </summary>
        public Guid IdDocumentTemplateBinding { get; set; }
        /// <summary>
        /// Gets or sets the xpath.
        /// </summary>
        public string Xpath { get; set; }
        /// <summary>
        /// Gets or sets the name of the binding.
        /// </summary>
        public string BindingName { get; set; }
        /// <summary>
        /// Gets or sets the configurations.
        /// </summary>
        public DocumentTemplateBindingConfigurationServer[] Configurations { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [append documents].
        /// </summary>
        public bool AppendDocuments { get; set; }
        /// <summary>
        /// Gets or sets the context entity.
        /// </summary>
        public Entity ContextEntity { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [used entity context].
        /// </summary>
        public bool UsedEntityContext { get; set; }
        /// <summary>
        /// Gets or sets the XPATH masive. XPath to query data
        /// when exists on entity context.
        /// </summary>
        public string XpathMasive { get; set; }
        /// <summary>
        /// Gets or sets the entity masive. Entity to query its data
        /// when exists on entity context.
        /// </summary>
        public Entity MasiveEntity { get; set; }
        /// <summary>
        /// Gets or sets the document context entity. Context entity to
        /// query masive data
        /// when exists on entity context.
        /// </summary>
        public Entity DocumentContextEntity { get; set; }

        /// <summary>
        /// Gets a copy of this binding that shares its configurations and entities.
        /// </summary>
        internal DocumentTemplateBindingServer Clone()
        {
            return (DocumentTemplateBindingServer)MemberwiseClone();
        }
    }
}
