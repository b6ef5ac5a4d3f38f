using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interop.DocumentTemplates
{
    /// <summary>
    /// Binds document template configurations to a context entity and the attribute that receives
    /// the generated file, as stored in the metadata catalog in JSON.
    /// </summary>
    public class DocumentTemplatesBindingJson : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.DocumentTemplatesBindingJson; }
        }

        public string Name { get; set; }

        public Guid? ContextEntity { get; set; }

        public TemplateXpathJson XPathAttribute { get; set; }

        public TemplateXpathJson XpathMasive { get; set; }

        public bool AppendDocument { get; set; }

        public List<DocumentTemplatesConfigurationJson> Configurations { get; set; } = new List<DocumentTemplatesConfigurationJson>();
    }
}
