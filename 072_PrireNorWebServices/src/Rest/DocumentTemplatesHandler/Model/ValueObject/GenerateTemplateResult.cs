using PrireNor.Defs.AppDomains.Interfaces;


namespace PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Model.ValueObject
{
    /// <summary>
    /// ResultType is one of the strings "success" or "error", as set by the facade and helper.
    /// </summary>
    internal class GenerateTemplateResult
    {
        /// <summary>
        /// Gets or sets the result type (error or success)
        /// </summary>
        public string ResultType { get; set; }

        /// <summary>
        /// Gets or sets the message result
        /// </summary>
        public string Message { get; set; }
    }
}
