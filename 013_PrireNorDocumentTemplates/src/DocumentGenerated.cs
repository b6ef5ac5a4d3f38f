namespace PrireNor.DocumentTemplates
{
    /// <summary>
    ///     Generated document data
    /// </summary>
    public class DocumentGenerated
    {
        /// <summary>
        ///     Binding configuration
        /// </summary>
        public DocumentTemplateBindingConfigurationServer configuration { get; set; }

        /// <summary>
        ///     Generated document
        /// </summary>
        public Prirenor.MD.BusinessLogic.DocumentTemplates.IDocument Document { get; set; }

        /// <summary>
        ///     Document generated name
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        ///     Custom extension
        /// </summary>
        public string CustomExtension { get; set; }
    }
}
