using System;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// An entity template of the metadata (035's EntityTemplateExpression reads it by id for the time
    /// of its last change). Only the member the code reads.
    /// </summary>
    public class Template : MetadataObjectAdapter
    {
        public DateTime? ModifiedDate { get; set; }
    }
}
