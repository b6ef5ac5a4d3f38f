namespace PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject
{
    /// <summary>
    /// Plain holder with both strings defaulting to null. Nothing here requires Uri or Default to
    /// be set.
    /// </summary>
    public class I18n
    {
        /// <summary>
        /// Uri
        /// </summary>
        public string Uri { get; set; }

        /// <summary>
        /// Default
        /// <value>Form fulfillment</value>
        /// </summary>
        public string Default { get; set; }
    }
}
