namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions
{
    using System;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

    /// <summary>
    /// The Expression Parser generic exception.
    /// </summary>
    public class ExpressionParserException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionParserException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ExpressionParserException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionParserException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public ExpressionParserException(string message, Exception inner)
            : base(message, inner)
        {

        }
    }

    /// <summary>
    /// Invalid Data Type Exception
    /// </summary>
    public class InvalidDataTypeException : ExpressionParserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidDataTypeException"/> class.
        /// </summary>
        /// <param name="resolvingElement">The resolving element.</param>
        /// <param name="invalidElement">The invalid element.</param>
        public InvalidDataTypeException(Element resolvingElement, Element invalidElement)
            : base(String.Format("Cannot resolve expression [{0}], incompatible datatype for {1}", resolvingElement, invalidElement))
        {

        }
    }

    /// <summary>
    /// /Invalid NumericValue Exception
    /// </summary>
    /// <example>
    ///xxx 1,300 yyy
    /// </example>
    public class InvalidNumericValueException : ExpressionParserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidNumericValueException"/> class.
        /// </summary>
        /// <param name="invalidValue">The invalid value.</param>
        public InvalidNumericValueException(string invalidValue)
            : base("Invalid numeric value --> " + invalidValue)
        {

        }
    }

    /// <summary>
    /// Invalid Operator Exception
    /// </summary>
    public class InvalidOperatorException : ExpressionParserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidOperatorException"/> class.
        /// </summary>
        /// <param name="token">The token.</param>
        public InvalidOperatorException(Token token)
            : base("Cannot parse operator token --> " + token)
        {

        }
    }

    /// <summary>
    /// Invalid Variable Type Exception
    /// </summary>
    public class InvalidVariableTypeException : ExpressionParserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidVariableTypeException"/> class.
        /// </summary>
        /// <param name="internalValue">The internal value.</param>
        /// <param name="newType">The new type.</param>
        public InvalidVariableTypeException(object internalValue, string newType)
            : base(String.Format("Cannot convert {0} into a {1} value", internalValue, newType))
        {

        }
    }

    /// <summary>
    /// Undeclared Variable Exception
    /// </summary>
    public class UndeclaredVariableException : ExpressionParserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndeclaredVariableException"/> class.
        /// </summary>
        /// <param name="token">The token.</param>
        public UndeclaredVariableException(Token token)
            : base("Variable " + token + " not assigned")
        {
        }
    }
}
