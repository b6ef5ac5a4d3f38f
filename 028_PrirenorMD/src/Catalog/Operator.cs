namespace Prirenor.MD.Catalog
{
    /// <summary>
    /// Enumeration of available operators for Entity
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// Operador Contains
        /// </summary>
        Contains,
        /// <summary>
        /// Equals
        /// </summary>
        Equals,
        /// <summary>
        /// Greater than
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Less than
        /// </summary>
        LessThan,
        /// <summary>
        /// Greater than or equal to
        /// </summary>
        GreaterThanOrEqualTo,
        /// <summary>
        /// Less than or equal to
        /// </summary>
        LessThanOrEqualTo,
        /// <summary>
        /// Not equal to
        /// </summary>
        NotEqualTo
    }
}
