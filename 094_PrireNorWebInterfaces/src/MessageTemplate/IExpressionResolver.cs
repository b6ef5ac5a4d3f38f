namespace PrireNor.Web.Interfaces.MessageTemplate
{
    /// <summary>
    /// Entry point for a dynamic expression resolver.
    /// </summary>
    public interface IExpressionResolver
    {
        /// <summary>
        /// Renders the specified work item.
        /// </summary>
        /// <param name="workItem">Work item to apply the expression, can be null.</param>
        /// <param name="key">The expression.</param>
        /// <returns> The evaluated field</returns>
        string RenderTag(dynamic workItem, string key, string userTimeZone);

        string RenderTag(dynamic workItem, string key, string userTimeZone, System.Globalization.CultureInfo cultureSpecific);
    }
}
