/*
 * Holds errors raised while evaluating a parsed query expression. Only oDataEvaluationException
 * derives from Exception directly. The argument, boolean-result, logic-operator and lambda errors
 * derive from oDataParsingException, so a handler for oDataParsingException catches them and a
 * handler for oDataEvaluationException does not.
 */
using System;

namespace Prirenor.oData.Core.Exceptions
{
    public class oDataEvaluationException : Exception
    {
        public oDataEvaluationException(string message) : base(message)
        {
        }

        public oDataEvaluationException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class oDataEvaluationInvalidArgumentException : oDataParsingException
    {
        /// <summary>
        /// A null argument is printed as the text "null" through the ?? fallback, so building the
        /// message does not depend on the argument being set.
        /// </summary>
        public oDataEvaluationInvalidArgumentException(object argument, string @operator) : base(string.Format("Invalid argument evaluating operator '{0}', argument: {1}", @operator, argument ?? "null"))
        {
        }

        public oDataEvaluationInvalidArgumentException(object argument1, object argument2, string @operator) : base(string.Format("Invalid argument evaluating operator '{0}', argument1: {1}, argument2: {2} ", @operator, argument1 ?? "null", argument2 ?? "null"))
        {
        }
    }

    public class oDataEvaluationResultNotBooleanException : oDataParsingException
    {
        public oDataEvaluationResultNotBooleanException(string filter) : base("Invalid evaluation from filter: '" + filter + "', the result must be boolean")
        {
        }
    }
    public class oDataEvaluationLogicOperatorWithNoBooleanParametersException : oDataParsingException
    {
        /// <summary>
        /// Both overloads print null arguments as "null". The two-argument form serves binary
        /// operators, where either side may be the one that is not boolean.
        /// </summary>
        public oDataEvaluationLogicOperatorWithNoBooleanParametersException(string @operator, Object argument) : base(string.Format("Cannot perform '{0}' expressions, because one of the parameters is not boolean; argument = '{1}'", @operator, argument ?? "null"))
        {
        }


        public oDataEvaluationLogicOperatorWithNoBooleanParametersException(string @operator, Object argument1, Object argument2) : base(string.Format("Cannot perform '{0}' expressions, because one of the parameters is not boolean; argument1 = '{1}', argument2 = {2}", @operator, argument1 ?? "null", argument2 ?? "null"))
        {
        }
    }

    public class oDataInvalidLambaFunctionContext : oDataParsingException
    {
        /// <summary>
        /// The lambda function object is written into the message through its string form.
        /// </summary>
        public oDataInvalidLambaFunctionContext(Object lambdaFunction) : base(string.Format("Cannot perform '{0}' function, if the previous entry is not an array", lambdaFunction))
        {
        }
    }

}
