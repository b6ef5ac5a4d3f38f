/*
 * Maps a grammar rule name to the Element subclass used for it. Checks run in order: the exact
 * Function and LambdaFunction names first, then constants, then function identifiers (including
 * the lambda one), then operators, and finally a plain Element for any other name.
 */
using Prirenor.oData.Core.Exceptions;

namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    public static class ElementFactory<T>
    {
        public static Element<T> CreateElement(string type)
        {
            if (type == ElementTypes.Function)
            {
                return new FunctionElement<T>(type);
            }

            if (type == ElementTypes.LambdaFunction)
            {
                return new LambdaFunctionElement<T>(type);
            }
            
            if (ElementTypes.KnownConstants.Contains(type))
            {
                return new ConstantElement<T>(type);
            }

            if (ElementTypes.KnownFunctions.Contains(type) || type == ElementTypes.LambdaFunctionIdentifier)
            {
                return new FunctionIdentifierElement<T>(type);
            }

            if (ElementTypes.KnownOperators.Contains(type))
            {
                return new OperatorElement<T>(type);
            }

            // Other custom element which is not a lexical
            return new Element<T>(type);
        }

        /// <summary>
        /// The symbol name is not kept; a lexical node carries only its text.
        /// </summary>
        public static Element<T> CreateLexicalElement(string type, string token)
        {
            return new LexicalElement<T>(token);
        }
    }
}
