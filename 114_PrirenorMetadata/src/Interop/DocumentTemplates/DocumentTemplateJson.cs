using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interop.DocumentTemplates
{
    /// <summary>
    /// A document template (Word/Excel file) as stored in the metadata catalog in JSON.
    /// </summary>
    public class DocumentTemplateJson : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.DocumentTemplateJson; }
        }

        public string TemplateName { get; set; }

        /// <summary>
        /// The template's file format, as the document template factory takes it.
        /// </summary>
        public string Format { get; set; }

        public byte[] Document { get; set; }

        public DateTime UploadDate { get; set; }
    }
}
