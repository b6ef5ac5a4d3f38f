namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Define the operation function
    /// </summary>
    public enum FunctionOperation
    {
        /// <summary>
        /// No functions
        /// </summary>
        None = 0,

        /// <summary>
        /// Concatenation operation
        /// </summary>
        Concat = 1,

        /// <summary>
        /// Constant number operation
        /// </summary>
        ConstantNumber = 2,

        /// <summary>
        /// Constant string operation
        /// </summary>
        ConstantString = 3,

        /// <summary>
        /// XPath operation
        /// </summary>
        XPath = 4,

        /// <summary>
        /// Empty instance operation
        /// </summary>
        EmptyInstance = 5,

        /// <summary>
        /// GET CASE NUMBER dynamic variable
        /// </summary>
        CaseNumber = 6,

        /// <summary>
        /// GET CASE ID dynamic variable
        /// </summary>
        CaseId = 7,

        /// <summary>
        /// GET CASE INFO dynamic variable
        /// </summary>
        CaseInfo = 8,

        /// <summary>
        /// GET TODAY DATE SHORT dynamic variable
        /// </summary>
        TodayDateShort = 9,

        /// <summary>
        /// GET TODAY DATE LONG dynamic variable
        /// </summary>
        TodayDateLong = 10,

        /// <summary>
        /// Fact filter
        /// </summary>
        FactFilter = 11,

        /// <summary>
        /// Format number operation
        /// </summary>
        FormatNumber = 12,

        /// <summary>
        /// Format date operation
        /// </summary>
        FormatDate = 13,

        /// <summary>
        /// Function SORT EXPRESSION
        /// </summary>
        SortFunction = 14,

        /// <summary>
        /// Substring function
        /// </summary>
        Substring = 15,

        /// <summary>
        /// Substring before function
        /// </summary>
        SubstringBefore = 16,

        /// <summary>
        /// Substring after function
        /// </summary>
        SubstringAfter = 17,

        /// <summary>
        /// String length function
        /// </summary>
        StringLength = 18,

        /// <summary>
        /// Define the operation function String
        /// </summary>
        String = 19,

        /// <summary>
        /// Define the operation function Constant
        /// </summary>
        Constant = 20,

        /// <summary>
        /// Define the operation function If
        /// </summary>
        If_else = 21,

        /// <summary>
        /// Complementar function with providerName == null. Get instance description
        /// </summary>
        BusinessKey = 22,

        /// <summary>
        /// Arithmetic operator +
        /// </summary>
        Add = 23,

        /// <summary>
        /// Arithmetic operator -
        /// </summary>
        Substract = 24,

        /// <summary>
        /// Arithmetic operator *
        /// </summary>
        Multiply = 25,

        /// <summary>
        /// Arithmetic operator /
        /// </summary>
        Divide = 26,

        /// <summary>
        /// Arithmetic operator %
        /// </summary>
        Modulus = 27,

        /// <summary>
        /// Arithmetic operator =
        /// </summary>
        Equal = 28,

        /// <summary>
        /// Arithmetic operator >=
        /// </summary>
        Equal_or_greater = 29,

        /// <summary>
        /// Arithmetic operator <=
        /// </summary>
        Equal_or_less = 30,

        /// <summary>
        /// Arithmetic operator >
        /// </summary>
        Greater = 31,

        /// <summary>
        /// Arithmetic operator <
        /// </summary>
        Less = 32,

        /// <summary>
        /// Get the process attribs as a function
        /// </summary>
        ProcessAttribs = 33,

        /// <summary>
        /// Get the task attribs as a function
        /// </summary>
        TaskAttribs = 34
    }
}
