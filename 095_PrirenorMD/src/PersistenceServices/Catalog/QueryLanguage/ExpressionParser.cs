/*
 * Turns a text filter such as name = 'x' AND (a <> 1 OR b IN ('p','q')) into a tree of
 * ExpressionNode objects. Quoted constants are cut out first, then parenthesised groups, and each
 * is replaced by an #EXPn placeholder. The placeholders live in one dictionary per call, so later
 * steps see only top-level operators. The reduced string is then split recursively: OR or AND
 * first, then a single comparison, and a bare placeholder is expanded by parsing its stored text.
 * Leaves keep their text in Value with Operator None, and malformed quotes, parentheses or
 * comparisons raise InvalidExpressionException.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using Prirenor.Catalog.Exceptions;
    using Prirenor.MD.Catalog.QueryLanguage;

    using ExpressionNode = Prirenor.Catalog.Exceptions.ExpressionNode;
    using ExpressionOperator = Prirenor.Catalog.Exceptions.ExpressionOperator;
    using Prirenor.Injection.Attributes;

    /// <summary>
    /// The class keeps no fields: all parse state lives in the dictionary that the public
    /// ParseExpression creates, so one shared instance carries nothing from one call to the next.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ExpressionParser : IExpressionParser
    {
        /// <summary>
        /// True only when the first quoted constant spans the whole string. For 'abc' it opens at 0
        /// and closes at 4 with length 5, so true. For 'a' = 'b' the first constant closes at 2, so
        /// false, and text with no quote gives an open index of -1 and false.
        /// </summary>
        public bool IsStringConstant(string expression)
        {
            int openIndex = -1;
            int closeIndex = -1;

            FindStringConstant(expression, ref openIndex, ref closeIndex);
            return (openIndex == 0) && (closeIndex == expression.Length - 1);
        }

        public ExpressionNode ParseExpression(string expression)
        {
            // Null and empty input are rejected alike with ArgumentNullException, before any
            // placeholder work is done.
            if (string.IsNullOrEmpty(expression))
            {
                throw new ArgumentNullException();
            }
            else
            {
                // Steps run in order: quoted constants become #EXPn placeholders first, then
                // parenthesised groups, so the final string holds only operators and placeholders.
                Dictionary<string, string> subExpressions = new Dictionary<string, string>();
                string surrogateExpression = this.ParseStringConstants(expression, subExpressions);
                this.ValidateParentheses(surrogateExpression);
                surrogateExpression = this.ParseParentheses(surrogateExpression, subExpressions);
                // For x IN ('a','b') the text here is x IN #EXP3, with #EXP1 and #EXP2 holding the
                // two constants and #EXP3 holding #EXP1,#EXP2.
                return this.ParseExpression(surrogateExpression, subExpressions);
            }
        }

        /// <summary>
        /// Sets openIndex to the first '(' and closeIndex to its matching ')' by tracking depth. In
        /// (a(b))c the depth runs 1, 2, 1, 0 and closeIndex is 5. With no '(' both end at -1, and
        /// an unmatched '(' leaves closeIndex at -1.
        /// </summary>
        private void FindOuterParenthesis(string expression, ref int openIndex, ref int closeIndex)
        {
            openIndex = expression.IndexOf("(");
            closeIndex = -1;
            if (openIndex != -1)
            {
                int openCounter = 1;
                char[] chars = expression.ToCharArray();
                for (int index = openIndex + 1; index < chars.Length; index++)
                {
                    if (chars[index] == '(')
                    {
                        openCounter++;
                    }
                    else if (chars[index] == ')')
                    {
                        openCounter--;
                    }

                    if (openCounter == 0)
                    {
                        closeIndex = index;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first quote and the quote that ends that constant, treating a doubled quote
        /// inside it as an escaped quote. For 'it''s' the quotes at 3 and 4 are passed over, one
        /// because a quote follows it and the other because a quote precedes it, so closeIndex is
        /// 6. closeIndex stays -1 when no ending quote exists.
        /// </summary>
        private void FindStringConstant(string expression, ref int openIndex, ref int closeIndex)
        {
            openIndex = expression.IndexOf("'");
            closeIndex = -1;
            if (openIndex != -1)
            {
                char[] chars = expression.ToCharArray();
                for (int index = openIndex + 1; index < chars.Length; index++)
                {
                    if (chars[index] == '\'')
                    {
                        // A quote further in closes the constant only if neither neighbour is a
                        // quote. The branch below handles a quote directly after the opening one,
                        // so '' is an empty constant closing at 1.
                        if ((index > (openIndex + 1)))
                        {
                            if ((chars[index - 1] != '\'')
                               && ((index == (chars.Length - 1))
                                  || (chars[index + 1] != '\'')))
                            {
                                closeIndex = index;
                                break;
                            }
                        }
                        else if ((index == (chars.Length - 1)) || (chars[index + 1] != '\''))
                        {
                            closeIndex = index;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: two-character symbols are tested before &lt;, &gt; and =, so a &lt;= 1 is
        /// not read as &lt; or =. IN or LIKE is chosen only when no symbol appears anywhere.
        /// Constants are placeholders by now, so symbols inside them are never seen here.
        /// </summary>
        private ExpressionOperator GetComparisonOperator(string expression)
        {
            if (expression.Contains("<="))
            {
                return ExpressionOperator.LessOrEqualThan;
            }
            else if (expression.Contains(">="))
            {
                return ExpressionOperator.GreatherOrEqualThan;
            }
            else if (expression.Contains("<>"))
            {
                return ExpressionOperator.NotEquals;
            }
            else if (expression.Contains("="))
            {
                return ExpressionOperator.Equals;
            }
            else if (expression.Contains("<"))
            {
                return ExpressionOperator.LessThan;
            }
            else if (expression.Contains(">"))
            {
                return ExpressionOperator.GreaterThan;
            }
            else if (expression.ToUpper().Contains(" IN "))
            {
                return ExpressionOperator.In;
            }
            else if (expression.ToUpper().Contains(" LIKE"))
            {
                return ExpressionOperator.Like;
            }
            else
            {
                return ExpressionOperator.None;
            }
        }

        /// <summary>
        /// Names are #EXP plus the entry count plus one, e.g. #EXP1 for an empty dictionary.
        /// Entries are never removed, so every name is new as long as it is added before the next
        /// name is taken.
        /// </summary>
        private string GetSubExpressionName(Dictionary<string, string> subExpressions)
        {
            return "#EXP" + Convert.ToString(subExpressions.Count + 1);
        }

        /// <summary>
        /// Order of attempts: a whole constant as a leaf, then the OR/AND split, then a bare
        /// placeholder replaced by its stored text, then one comparison or a plain value.
        /// </summary>
        private ExpressionNode ParseExpression(string expression, Dictionary<string, string> subExpressions)
        {
            // A whole quoted constant is a value, even when it holds " OR " or " AND ".
            if (this.IsStringConstant(expression))
            {
                return new ExpressionNode
                    {
                        Operator = ExpressionOperator.None,
                        Value = expression
                    };
            }
            ExpressionNode expressionAndOr = this.ParseExpressionAndOr(expression, subExpressions);
            if (expressionAndOr != null)
            {
                return expressionAndOr;
            }

            // A stored constant parsed again comes back through IsStringConstant as a leaf whose
            // Value keeps its quotes, e.g. 'abc'.
            if (subExpressions.ContainsKey(expression))
            {
                return this.ParseExpression(subExpressions[expression], subExpressions);
            }

            else
            {
                return ParseExpressionComparisonOperators(expression, subExpressions);
            }
        }

        /// <summary>
        /// Any OR wins over AND wherever they stand, and the split is at the first one. So a=1 AND
        /// b=2 OR c=3 becomes (a=1 AND b=2) OR c=3, and a OR b OR c nests to the right. Returns
        /// null when neither word appears.
        /// </summary>
        private ExpressionNode ParseExpressionAndOr(string expression, Dictionary<string, string> subExpressions)
        {
            int indexOfOr = expression.ToUpper().IndexOf(" OR ", StringComparison.InvariantCultureIgnoreCase);
            int indexOfAnd = expression.ToUpper().IndexOf(" AND ", StringComparison.InvariantCultureIgnoreCase);

            if (indexOfOr != -1
                || indexOfAnd != -1)
            {
                int indexOfOperator = indexOfOr != -1 ? indexOfOr : indexOfAnd;
                ExpressionOperator operatorSymbol = indexOfOperator == indexOfOr ? ExpressionOperator.Or : ExpressionOperator.And;
                // The offsets 4 and 5 skip the operator word together with its surrounding spaces.
                int afterOperatorIndex = indexOfOperator + (indexOfOperator == indexOfOr ? 4 : 5);
                string expSplit1 = expression.Substring(0, indexOfOperator).Trim();
                string expSplit2 = expression.Substring(afterOperatorIndex, expression.Length - afterOperatorIndex).Trim();

                ExpressionNode result = new ExpressionNode
                    {
                        Operator = operatorSymbol,
                        LeftNode = this.ParseExpression(expSplit1, subExpressions),
                        RightNode = this.ParseExpression(expSplit2, subExpressions)
                    };
                return result;
            }

            return null;
        }

        private ExpressionNode ParseExpressionComparisonOperators(string expression, Dictionary<string, string> subExpressions)
        {
            ExpressionOperator comparisonOperator = this.GetComparisonOperator(expression);
            if (comparisonOperator == ExpressionOperator.None)
            {
                // Quoted constants left in a plain value, such as those of an IN list, get their
                // text back.
                return new ExpressionNode
                    {
                        Operator = ExpressionOperator.None,
                        Value = Regex.Replace(expression, "#EXP[0-9]+", match => subExpressions.ContainsKey(match.Value) && this.IsStringConstant(subExpressions[match.Value]) ? subExpressions[match.Value] : match.Value)
                    };
            }
            else
            {
                string[] expValues = null;

                if (comparisonOperator == ExpressionOperator.In || comparisonOperator == ExpressionOperator.Like)
                {
                    // The word is found in any case, and the right operand starts after it: " IN "
                    // is four characters and " LIKE" five.
                    string operatorWord = comparisonOperator == ExpressionOperator.In ? " IN " : " LIKE";
                    int indexOfWord = expression.ToUpper().IndexOf(operatorWord);

                    expValues = new string[]
                                        {
                                            expression.Substring(0, indexOfWord),
                                            expression.Substring(indexOfWord + operatorWord.Length, expression.Length - indexOfWord - operatorWord.Length)
                                        };
                }
                else
                {
                    // At each position Split tries the separators in array order, so <= is cut
                    // before < or = can match it.
                    expValues =
                        expression.Split(
                            new[] { "<=", ">=", "<>", "<", ">", "=" }, StringSplitOptions.None);
                }

                // Exactly one operator must split the text. For a=1=2 the split gives three parts
                // and throws.
                if (expValues.Length != 2)
                {
                    throw new InvalidExpressionException();
                }

                ExpressionNode result = new ExpressionNode
                    {
                        Operator = comparisonOperator,
                        LeftNode = this.ParseExpression(expValues[0].Trim(), subExpressions),
                        RightNode = this.ParseExpression(expValues[1].Trim(), subExpressions)
                    };
                return result;
            }
        }

        /// <summary>
        /// Replaces each top-level group, left to right, with a new placeholder. The placeholder's
        /// stored text is the inside of the group, with its own groups reduced the same way. For
        /// ((a)) the result is #EXP1, with #EXP1 = #EXP2 and #EXP2 = a.
        /// </summary>
        private string ParseParentheses(string expression, Dictionary<string, string> subExpressions)
        {
            int openIndex = -1;
            int closeIndex = -1;
            do
            {
                this.FindOuterParenthesis(expression, ref openIndex, ref closeIndex);
                if ((openIndex != -1) && (closeIndex != -1) && (openIndex < closeIndex))
                {
                    string subexpression = expression.Substring(openIndex + 1, closeIndex - openIndex - 1);
                    string subexpressionName = this.GetSubExpressionName(subExpressions);
                    expression = expression.Substring(0, openIndex) + subexpressionName + expression.Substring(closeIndex + 1, expression.Length - closeIndex - 1);
                    // The name is added before recursing so that nested groups named by
                    // GetSubExpressionName take later numbers instead of reusing it. The entry is
                    // then overwritten with the reduced text.
                    subExpressions.Add(subexpressionName, subexpression);
                    subExpressions[subexpressionName] = this.ParseParentheses(subexpression, subExpressions);
                }

                // Reached when a '(' has no match after it. For example, )( passes the count
                // check, but its '(' at 1 never closes.
                if (((openIndex != -1) && (closeIndex == -1)) || ((openIndex == -1) && (closeIndex != -1)) || (openIndex > closeIndex))
                {
                    // Invalid expression!
                    throw new InvalidExpressionException();
                }
            }
            while ((openIndex != -1) && (closeIndex != -1));
            return expression;
        }

        /// <summary>
        /// Cuts out each quoted constant, quotes included. For example, name = 'O''Brien' becomes
        /// name = #EXP1 with #EXP1 = 'O''Brien', and doubled quotes stay as written. A quote that
        /// never closes throws.
        /// </summary>
        private string ParseStringConstants(string expression, Dictionary<string, string> subExpressions)
        {
            int openIndex = -1;
            int closeIndex = -1;
            do
            {
                this.FindStringConstant(expression, ref openIndex, ref closeIndex);
                if ((openIndex != -1) && (closeIndex != -1))
                {
                    string strConstant = expression.Substring(openIndex, closeIndex - openIndex + 1);
                    string subexpressionName = this.GetSubExpressionName(subExpressions);
                    expression = expression.Substring(0, openIndex) + subexpressionName + expression.Substring(closeIndex + 1, expression.Length - closeIndex - 1);
                    subExpressions.Add(subexpressionName, strConstant);
                }

                if (((openIndex != -1) && (closeIndex == -1)) || ((openIndex == -1) && (closeIndex != -1)))
                {
                    // Invalid expression!
                    throw new InvalidExpressionException();
                }
            }
            while ((openIndex != -1) && (closeIndex != -1));
            return expression;
        }

        /// <summary>
        /// Only the totals of '(' and ')' are compared here; their order is checked later by
        /// ParseParentheses.
        /// </summary>
        private void ValidateParentheses(string expression)
        {
            int openCounter = 0;
            int closeCounter = 0;
            foreach (char c in expression.ToCharArray())
            {
                if (c == '(')
                {
                    openCounter++;
                }
                else if (c == ')')
                {
                    closeCounter++;
                }
            }

            if (openCounter != closeCounter)
            {
                // Invalid expression!
                throw new InvalidExpressionException();
            }
        }
    }
}
