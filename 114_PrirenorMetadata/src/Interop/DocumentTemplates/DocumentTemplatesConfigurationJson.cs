using System;

namespace Prirenor.Metadata.Interop.DocumentTemplates
{
    /// <summary>
    /// One configuration of a binding: the mapping to apply, the rule that enables it and the
    /// output it produces.
    /// </summary>
    public class DocumentTemplatesConfigurationJson
    {
        public TemplateMappingJson Mapping { get; set; }

        public string DocumentName { get; set; }

        public string Culture { get; set; }

        public string CustomExtension { get; set; }

        public Guid? RuleCondition { get; set; }

        public ExportFormats ExportFormat { get; set; }
    }
}
