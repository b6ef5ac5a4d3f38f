namespace PrireNor.Web.Interfaces.MessageTemplate.Model
{
    /// <summary>
    /// Carries the process context as an untyped object, so consumers must cast it themselves.
    /// </summary>
    public class MessagingBizData
    {
        /// <summary>
        /// Gets or sets the process context.
        /// </summary>
        /// <value>The process context.</value>
        public object Process { get; set; }
    }
}
