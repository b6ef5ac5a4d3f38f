namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements
{
    using System;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

    /// <summary>
    /// Creates literal instances {Numeric | String | Variable | InClause | Parameter...}, 
    /// this is the main mechanism to create literals in the Expression Builder.
    /// </summary>
    public class LiteralFactory
    {
        private const int QUOTE = 39;
        private const int DOUBLEQUOTE = 34;

        /// <summary>
        /// Creates a literal for the the expression parser.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="context">The context.</param>
        /// <returns>The literal.</returns>
        public static Literal CreateLiteral(Token token, ExpressionParserContext context)
        {
            // Context is assigned after construction, so constructors cannot use it.
            Literal literal = internalCreateLiteral(token);

            literal.Context = context;

            return literal;
        }

        /// <summary>
        /// Creates an internal instance object for the list of more specialized <see cref="ElementLiterals"/> classes based on 
        /// the type of the evaluated token.
        /// </summary>
        /// <param name="token">An object containing a <see cref="OperatorToken"/> token item to be created</param>
        /// <returns>The created instance.   Null if the input param give is not known or cannot be handled.</returns>
        private static Literal internalCreateLiteral(Token token)
        {
            // Deal with string or boolean literals
            int nTokenLength = token.Representation.Length;

            // String ---------------
            if (token.Representation[0] == QUOTE && token.Representation[nTokenLength - 1] == QUOTE)
            {
                // A single quote character alone matches as both first and last, and is read as a
                // string.
                return new StringLiteral(token);
            }
            else if (token.Representation[0] == DOUBLEQUOTE && token.Representation[nTokenLength - 1] == DOUBLEQUOTE)
            {
                return new StringLiteral(token);
            }
            else if (nTokenLength == 4 &&
                    (token.Representation[0] == 'T' || token.Representation[0] == 't') &&
                    (token.Representation[1] == 'R' || token.Representation[1] == 'r') &&
                    (token.Representation[2] == 'U' || token.Representation[2] == 'u') &&
                    (token.Representation[3] == 'E' || token.Representation[3] == 'e'))
            {
                // "true" and "false" match in any letter case, while "null" below must be
                // lowercase.
                return new BooleanLiteral(token, true);
            }
            else if (nTokenLength == 5 &&
                        (token.Representation[0] == 'F' || token.Representation[0] == 'f') &&
                        (token.Representation[1] == 'A' || token.Representation[1] == 'a') &&
                        (token.Representation[2] == 'L' || token.Representation[2] == 'l') &&
                        (token.Representation[3] == 'S' || token.Representation[3] == 's') &&
                        (token.Representation[4] == 'E' || token.Representation[4] == 'e'))
            {
                return new BooleanLiteral(token, false);
            }
            else if (nTokenLength == 4 &&
                            (token.Representation[0] == 'n') &&
                            (token.Representation[1] == 'u') &&
                            (token.Representation[2] == 'l') &&
                            (token.Representation[3] == 'l'))
            {
                return new NullLiteral(token);
            }
            else
            {
                // Initializes the flags for the type of value
                bool isNumeric = true;
                int iCommaCount = 0;
                int iSemiCount = 0;
                int iDotCount = 0;

                for (int i = 0; i < nTokenLength; i++)
                {
                    // Gets the current character
                    char currentChar = token.Representation[i];
                    // Comma and dot both count as numeric separators in the first tally.
                    bool isBreakChar = currentChar == ',' || currentChar == '.';

                    // Increments for counting the here existing
                    iCommaCount += isBreakChar ? 1 : 0;
                    iSemiCount += (currentChar == ',') ? 1 : 0;
                    iDotCount += (currentChar == '.') ? 1 : 0;


                    // More than one comma or dot in an entire string indicates a mixed numeric
                    if (iCommaCount > 1)
                    {
                        isNumeric = false;
                    }

                    // Check for all characters in the string
                    if (!Char.IsNumber(currentChar) && !isBreakChar && currentChar != '-')
                    {
                        isNumeric = false;
                    }
                }

                // Creates the numeric literal
                if (isNumeric)
                {
                    return new NumericLiteral(token);
                }
                else if (iSemiCount > 0)
                {
                    return new InClauseLiteral(token);
                }
                else if (iDotCount > 0)
                {
                    return new XPathVariableLiteral(token);
                }
                else if (token.GetCharAt(0) == '@')
                {
                    return new ParameterLiteral(token);
                }
                return new VariableLiteral(token);
            }
        }
    }
}
