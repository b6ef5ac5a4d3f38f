/*
 * Classifies a single non-operator token into a concrete Literal subclass by inspecting its
 * characters, then attaches the parser context. internalCreateLiteral runs an ordered chain of
 * tests (quoted text, true or null, false, numeric, comma list, dotted path, '@' prefix) and
 * returns the first match, falling back to VariableLiteral, so reordering the tests changes how
 * ambiguous tokens are classified.
 */
using System;
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements
{
    /// <summary>
    /// LiteralFactory
    /// </summary>
    public class LiteralFactory
    {
        private const int QUOTE = 39;
        private const int DOUBLEQUOTE = 34;

        /// <summary>
        /// Creates a new CLiteral object
        /// </summary>
        /// <param name="token">Literal token</param>
        /// <returns>Literal</returns>
        public static Literal CreateLiteral(Token token, ExpressionParserContext context, bool reentry = false)
        {
            // Context is assigned only after construction, so literal constructors cannot rely on
            // it; reentry is passed on only in the InClauseLiteral branch.
            Literal createdLiteral = internalCreateLiteral(token, reentry);
            createdLiteral.Context = context;
            return createdLiteral;
        }

        /// <summary>
        /// Creates a new CLiteral object
        /// </summary>
        /// <param name="token">Literal token</param>
        /// <returns>Literal</returns>
        private static Literal internalCreateLiteral(Token token, bool reentry = false)
        {
            // Representation must hold at least one character, because the tests below index
            // positions 0 and iLength - 1 with no length check.
            int iLength = token.Representation.Length;

            // Check if its string literal
            if (token.Representation[0] == QUOTE && token.Representation[iLength - 1] == QUOTE)
            {
                return new StringLiteral(token);
            }

            // Check if its string literal
            if (token.Representation[0] == DOUBLEQUOTE && token.Representation[iLength - 1] == DOUBLEQUOTE)
            {
                return new StringLiteral(token);
            }

            // Check for boolean values
            if (iLength == 4)
            {
                // Check true
                if (token.Representation[0] == 't' || token.Representation[0] == 'T')
                {
                    // Each letter of true is accepted in either case, so both "TRUE" and "tRuE"
                    // give BooleanLiteral(true); false below follows the same pattern.
                    if (token.Representation[1] == 'r' || token.Representation[1] == 'R')
                    {
                        if (token.Representation[2] == 'u' || token.Representation[2] == 'U')
                        {
                            if (token.Representation[3] == 'e' || token.Representation[3] == 'E')
                            {
                                return new BooleanLiteral(token, true);
                            }
                        }
                    }
                }

                // Check null
                if (token.Representation[0] == 'n' && token.Representation[1] == 'u' && token.Representation[2] == 'l' && token.Representation[3] == 'l')
                {
                    // Unlike true and false, null is matched only in lower case; "NULL" fails
                    // every later test as well and ends as a VariableLiteral.
                    return new NullLiteral(token);
                }
            }

            // Check for boolean values
            if (iLength == 5)
            {
                // Check false
                if (token.Representation[0] == 'f' || token.Representation[0] == 'F')
                {
                    if (token.Representation[1] == 'a' || token.Representation[1] == 'A')
                    {
                        if (token.Representation[2] == 'l' || token.Representation[2] == 'L')
                        {
                            if (token.Representation[3] == 's' || token.Representation[3] == 'S')
                            {
                                if (token.Representation[4] == 'e' || token.Representation[4] == 'E')
                                {
                                    return new BooleanLiteral(token, false);
                                }
                            }
                        }
                    }
                }
            }

            // Check numeric values and values separated by commas or points.
            bool bIsNumeric = true;
            // numCommaChars counts both ',' and '.', so a number may hold one separator of either
            // kind, while numCommaSpaceChars counts only commas and numPointChars only points.
            int numCommaChars = 0;
            int numCommaSpaceChars = 0;
            int numPointChars = 0;
            for (int i = 0; i < iLength; i++)
            {
                char c = token.Representation[i];
                bool isSemanticDecimalChar = (c == ',' || c == '.');
                if (isSemanticDecimalChar) 
                {
                    numCommaChars++;
                }
                if (c == ',')
                {
                    numCommaSpaceChars++;
                }
                if (c == '.')
                {
                    numPointChars++;
                }
                
                // A second separator of any kind rules out a number: "1,5" and "1.5" stay numeric,
                // but "1.2.3" does not.
                if (numCommaChars > 1)
                    bIsNumeric = false;

                // Digits (by Char.IsNumber), separators and '-' pass at any position, so "1-2" and
                // a lone "-" also count as numeric.
                if (!Char.IsNumber(c) && !isSemanticDecimalChar && c != '-')
                    bIsNumeric = false;
            }

            if (bIsNumeric)
            {
                return new NumericLiteral(token);
            }
            // Commas are checked before points, so "a.b,c" becomes an InClauseLiteral built from
            // ToStringWithoutCommaAtEnd; a token with points and no commas, such as "1.2.3",
            // reaches the XPathVariableLiteral branch.
            if (numCommaSpaceChars > 0)
            {
                return new InClauseLiteral(new Token(token.ToStringWithoutCommaAtEnd()), reentry);
            }
            if (numPointChars > 0)
            {
                return new XPathVariableLiteral(token);
            }
            if (token.GetCharAt(0) == '@')
            {
                return new ParameterLiteral(token);
            }

            return new VariableLiteral(token);
        }
    }
}
