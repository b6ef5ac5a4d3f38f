namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Define the node function type
    /// </summary>
    public enum FunctionType
    {
        /// <summary>
        /// Unknown type
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Define constant node (One branch inside)
        /// </summary>
        Constant = 1,

        /// <summary>
        /// Define common operator, I.E, Concat, FormatDate, etc. (Multiple input branch)
        /// </summary>
        CommonOperator = 2,

        /// <summary>
        /// Define a specific function (one input and one output)
        /// </summary>
        SpecialOperation = 3,

        /// <summary>
        /// Define a node of today date variable
        /// </summary>
        TodayDate = 4,

        // Used by the entity manager's XSD generator.
        Conditionnal = 5
    }
}
