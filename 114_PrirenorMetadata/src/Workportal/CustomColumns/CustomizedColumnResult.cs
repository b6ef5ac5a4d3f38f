using System;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Workportal.CustomColumns
{
    /// <summary>
    /// One customized result column: an internal column (its EInternalColumns number), an entity
    /// attribute (by xpath) or a vocabulary definition.
    /// </summary>
    public class CustomizedColumnResult
    {
        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        public int? InternalColumn { get; set; }

        public BaXpath Attribute { get; set; }

        public Guid? VocabularyDefinition { get; set; }
    }
}
