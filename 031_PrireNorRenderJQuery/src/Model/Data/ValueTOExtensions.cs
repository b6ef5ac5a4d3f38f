namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// Helpers of IValueTO
    /// </summary>
    public static class ValueTOExtensions
    {
        /// <summary>
        /// Indicates whether the transport object carries a data-type prefix
        /// </summary>
        public static bool HasType(this IValueTO valueTO)
        {
            return !string.IsNullOrEmpty(valueTO.DataType);
        }
    }
}
