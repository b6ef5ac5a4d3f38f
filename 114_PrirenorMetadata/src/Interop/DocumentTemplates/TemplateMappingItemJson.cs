namespace Prirenor.Metadata.Interop.DocumentTemplates
{
    /// <summary>
    /// One link of a mapping: from a field (or special function) of the context entity to a tag of
    /// the template. An IdFunction/IdFunctionTo of -1 means no function.
    /// </summary>
    public class TemplateMappingItemJson
    {
        public TemplateMappingFromFieldJson FromField { get; set; }

        public TemplateMappingToFieldJson ToField { get; set; }

        public string FromPosition { get; set; }

        public string ToPosition { get; set; }

        public int IdFunction { get; set; } = -1;

        public int IdFunctionTo { get; set; } = -1;

        public string SpecialFunction { get; set; }

        public string SpecialFunctionTo { get; set; }

        public string SpecialFunctionValue { get; set; }

        public string SpecialFunctionValueTo { get; set; }

        public TemplateXpathJson FunctionXpath { get; set; }

        public TemplateXpathJson FunctionXpathTo { get; set; }
    }

    /// <summary>
    /// The source side of a mapping link: an xpath of the context entity.
    /// </summary>
    public class TemplateMappingFromFieldJson
    {
        public TemplateXpathJson Xpath { get; set; }
    }

    /// <summary>
    /// The target side of a mapping link: a tag path of the template and how it is filled.
    /// </summary>
    public class TemplateMappingToFieldJson
    {
        public string Xpath { get; set; }

        public MappingTypes MappingType { get; set; }
    }
}
