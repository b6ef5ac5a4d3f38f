/*
 * Classifies a token's characters into a literal type, checking in this order: quoted text,
 * lowercase null, true or false in any case, an all-numeric character set, and otherwise a
 * variable. The first match wins, so a quoted 123 stays a string literal.
 */
using System;
using PrireNor.PAL.ExpressionEvaluator.Element.Literals;
using PrireNor.PAL.ExpressionEvaluator.Token;
using PrireNor.PAL.ExpressionEvaluator.Util;

namespace PrireNor.PAL.ExpressionEvaluator.Element
{
    public class LiteralFactory
    {
        public static Literal createLiteral(Token.Token token)
        {
            // An empty representation throws at index 0. A one-character token that is just a
            // quote passes both end checks.
            int strlen = token.getRepresentation().Length;
            if ((token.getRepresentation()[0] == QUOTE) && (token.getRepresentation()[strlen - 1] == QUOTE))
            {
                return new StringLiteral(token);
            }
            else if ((token.getRepresentation()[0] == DOUBLE_QUOTE) && (token.getRepresentation()[strlen - 1] == DOUBLE_QUOTE))
            {
                return new StringLiteral(token);
            }
            else if ((strlen == 4) && (token.getRepresentation()[0] == 'n') && (token.getRepresentation()[1] == 'u') && (token.getRepresentation()[2] == 'l') && (token.getRepresentation()[3] == 'l'))
            {
                return new NullLiteral(token);
            }
            else if (strlen == 4)
            {
                // The match ignores case, so TRUE and True both give a true literal; any other
                // four-character word drops to the numeric scan.
                char[] acLower = new System.String(token.getRepresentation()).ToLower().ToCharArray();

                if ((acLower[0] == 't') && (acLower[1] == 'r') && (acLower[2] == 'u') && (acLower[3] == 'e'))
                {
                    return new BooleanLiteral(token, true);
                }
            }
            else if (strlen == 5)
            {
                char[] acLower = new System.String(token.getRepresentation()).ToLower().ToCharArray();

                if ((acLower[0] == 'f') && (acLower[1] == 'a') && (acLower[2] == 'l') && (acLower[3] == 's') && (acLower[4] == 'e'))
                {
                    return new BooleanLiteral(token, false);
                }
            }

            // Any mix of digits, dots, commas and minus signs counts as a number, so 1,5 and 1-2
            // both become numeric literals, and the actual parsing happens in NumericLiteral.
            bool bIsNumber = true;
            for (int i = 0; i < strlen; i++)
            {
                if (!System.Char.IsDigit(token.getRepresentation()[i]) &&
                     (token.getRepresentation()[i] != '.') && 
                     (token.getRepresentation()[i] != ',') &&
                     (token.getRepresentation()[i] != '-'))
                {
                    bIsNumber = false;
                }
            }

            if (bIsNumber)
            {
                return new NumericLiteral(token);
            }
            else
            {
                // Anything left, such as foo, becomes a variable literal whose value stays null
                // until setInternalValue is called.
                return new VariableLiteral(token);
            }
        }
        private const int QUOTE = '\'';
        private const int DOUBLE_QUOTE = '\"';
    }
}
