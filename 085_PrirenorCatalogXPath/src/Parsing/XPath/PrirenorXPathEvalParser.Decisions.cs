namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    using Antlr.Runtime;

    /// <summary>
    /// The three LL(*) decisions of PrirenorXPathEvalParser. The generated DFA tables of
    /// PrirenorXPathEvalParser.NoSharedInputs.cs are truncated (their min/max/accept
    /// strings are empty), so each decision is predicted here from the grammar rules it chooses
    /// between (see the rule comments of the generated parser).
    /// </summary>
    public partial class PrirenorXPathEvalParser
    {
        /// <summary>
        /// main : ( filterExpr | complexXpathExpr | functionXpathExpr ) EOF
        /// </summary>
        private partial class DFA1
        {
            public override int Predict(IIntStream input)
            {
                int first = input.LA(1);
                if (first == DISTINCT_FUNCTION)
                {
                    return 3;
                }
                if (first != Name)
                {
                    return 1;
                }
                if (input.LA(2) == LPAR)
                {
                    // Name '(' ')' is a function of a filter; with an argument it is an xpath function.
                    return input.LA(3) == RPAR ? 1 : 3;
                }
                // A path followed by a comparison, a null test or in/not in is a filter.
                return IsAfterPathOperand(input.LA(SkipPath(input, 1))) ? 1 : 2;
            }
        }

        /// <summary>
        /// termExpr : ( booleanExpr | '(' logicalExpr ')' )
        /// </summary>
        private partial class DFA13
        {
            public override int Predict(IIntStream input)
            {
                if (input.LA(1) != LPAR)
                {
                    return 1;
                }
                // '(' simpleExpr ')' is an operand of a boolean expression.
                int length = SimpleExprLength(input, 2);
                return length > 0 && input.LA(2 + length) == RPAR ? 1 : 2;
            }
        }

        /// <summary>
        /// booleanExpr : ( anyExpr ( operator anyExpr | IsNull | IsNotNull ) | inExpr )
        /// </summary>
        private partial class DFA15
        {
            public override int Predict(IIntStream input)
            {
                int first = input.LA(1);
                int next;
                if (first == Name && input.LA(2) != LPAR)
                {
                    next = SkipPath(input, 1);
                }
                else if (first == LESS && input.LA(2) == Name)
                {
                    next = SkipPath(input, 2);
                    if (input.LA(next) != GREATER)
                    {
                        return 1;
                    }
                    next++;
                }
                else
                {
                    return 1;
                }
                int token = input.LA(next);
                return token == In || token == NotIn ? 2 : 1;
            }
        }

        /// <summary>
        /// The lookahead index after Name ( DOT Name )* starting at index.
        /// </summary>
        private static int SkipPath(IIntStream input, int index)
        {
            index++;
            while (input.LA(index) == DOT && input.LA(index + 1) == Name)
            {
                index += 2;
            }
            return index;
        }

        private static bool IsAfterPathOperand(int token)
        {
            return (token >= LESS && token <= NOTEQUALS2) || token == LikeToken
                || token == IsNull || token == IsNotNull || token == In || token == NotIn;
        }

        /// <summary>
        /// The number of tokens of the simpleExpr at index (String, Number, Boolean, Null,
        /// '@' Name, Name '(' ')'); 0 when none starts there.
        /// </summary>
        private static int SimpleExprLength(IIntStream input, int index)
        {
            int token = input.LA(index);
            if (token == String || token == Number || token == Boolean || token == Null)
            {
                return 1;
            }
            if (token == AT)
            {
                return input.LA(index + 1) == Name ? 2 : 0;
            }
            if (token == Name && input.LA(index + 1) == LPAR && input.LA(index + 2) == RPAR)
            {
                return 3;
            }
            return 0;
        }
    }
}
