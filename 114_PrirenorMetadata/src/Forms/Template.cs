using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// An entity template of the metadata (035's EntityTemplateExpression reads it by id for the time
    /// of its last change; 122's Templates reads the same catalog object as a form). Only the member
    /// the code reads.
    /// </summary>
    public class Template : MetadataObjectAdapter
    {
        public override Objects Type
        {
            get { return Objects.Template; }
        }

        public DateTime? ModifiedDate { get; set; }
    }
}
