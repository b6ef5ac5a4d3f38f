namespace PrireNor.Organization.SCIM.Schema.Filters
{
    /// <summary>
    /// none marks a filter that is not joined to another filter.
    /// </summary>
    public enum LogicalOperator
    {
        and,
        or,
        none
    }

    /// <summary>
    /// This filter corresponds to the ABNF filter
    /// http://www.simplecloud.info/specs/draft-scim-api-01.html#query-resources
    /// </summary>
    public interface IScimFilter
    {
        /// <summary>
        /// The next filter in the chain; LogicalOperator says how it is joined to this one.
        /// </summary>
        IScimFilter AdditionalFilter { get; set; }

        /// <summary>
        /// Gets the attributes for this filter expression
        /// </summary>
        string AttributePath { get; }

        /// <summary>
        /// Gets the value to compare with service provider attribute
        /// </summary>
        string ComparisonValue { get; }

        /// <summary>
        /// Gets the filter operator
        /// </summary>
        ComparisonOperator FilterOperator { get; }

        /// <summary>
        /// Gets or sets the filter logical operator to express a filter "AND/OR" another filter
        /// </summary>
        LogicalOperator LogicalOperator { get; set; }

        /// <summary>
        /// Turns the filter back into text.
        /// </summary>
        string Serialize();

        /// <summary>
        /// Gets a value indicating whether this instance has next filter.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has next filter; otherwise, <c>false</c>.
        /// </value>
        bool HasNextFilter { get; }
    }
}
