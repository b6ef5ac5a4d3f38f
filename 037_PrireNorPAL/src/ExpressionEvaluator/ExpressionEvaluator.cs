/*
 * Parses an infix expression into an element tree held in root, which evalExpression,
 * findLiteralValue and writeExpression then read, so parseExpression must run first. Parsing first
 * rewrites IN lists and LIKE clauses into plain operators, then scans the characters. Literal text
 * gathers in expBuffer and operator characters in opBuffer, and switching from one kind to the
 * other flushes the pending buffer onto stArguments or stOperators. Operators are reduced by
 * precedence onto the argument stack, with parentheses acting as barriers, and variable literals
 * met on the way are kept for lookup by name.
 */
using System;
using System.Text.RegularExpressions;

using PrireNor.PAL.ExpressionEvaluator.Element;
using PrireNor.PAL.ExpressionEvaluator.Element.Literals;
using PrireNor.PAL.ExpressionEvaluator.Token;
using PrireNor.PAL.Util;

namespace PrireNor.PAL.ExpressionEvaluator
{
	public class ExpressionEvaluator
	{
        private const int SPACE = 32;
        private const int QUOTE = 39;
        private const int DOUBLE_QUOTE = 34;
		private const int MINUS_TOKEN = 45;
		private const int OPEN_PARENTHESIS = 40;
		private const int CLOSE_PARENTHESIS = 41;
        private const int ESCAPE_CHAR = 92;

        /// <summary>
        /// Requires the uppercase keyword IN, e.g. x IN (1, 'a'). The guard in parseExpression uses
        /// ToUpper, but a lowercase in still fails this case-sensitive pattern and stays
        /// unrewritten.
        /// </summary>
        const string IN_EXPR_REGEXPR = "[A-Za-z0-9.,]+ IN \\([A-Za-z0-9., ']+\\)";
        const string REPLACE_LIKE_PATTERN = "([A-Za-z0-9.,]+) LIKE ('%?.*%?'\\s*)";

		private System.Collections.Stack stArguments;
		private System.Collections.Stack stOperators;
		private PrireNor.PAL.ExpressionEvaluator.Element.Element root;
		/// <summary>
		/// Fixed capacities: a literal over 5000 characters, or more than 10 operator characters in
		/// a row, throws IndexOutOfRangeException.
		/// </summary>
		private char[] expBuffer = new char[5000];
		private int expBufferCount;
		private char[] opBuffer = new char[10];
		private int opBufferCount;


		/// <summary>
		/// Never cleared, so repeated parseExpression calls on one instance keep adding to it;
		/// every occurrence of a variable adds its own entry.
		/// </summary>
		private System.Collections.ArrayList variableLiterals = new System.Collections.ArrayList();

		public System.Collections.ArrayList getVariableLiterals()
		{
			return variableLiterals;
		}
		public void  parseExpression(System.String expression)
		{
            if (expression.ToUpper().IndexOf(" IN ") > -1)
            {
                expression = replaceInExpression(expression);
            }

            // Runs on every expression: name LIKE 'A%' becomes name %% 'A%'.
            expression = replaceLikeExpression(expression);

			System.Char[] chars = expression.ToCharArray();
			bool isStringOpened = false;
            bool escaped = false;
			
			stArguments = new System.Collections.Stack();
			stOperators = new System.Collections.Stack();
			
			for (int charCounter = 0; charCounter < chars.Length; charCounter++)
			{
				char currentChar = chars[charCounter];

                // An unescaped quote toggles string mode and then still falls through to
                // parseLiteral, so both the opening and the closing quote stay in the literal
                // text. An escaped quote is appended without toggling.
                if (currentChar == QUOTE || ( currentChar == DOUBLE_QUOTE))
                {
                    if (!escaped)
                    {
                        isStringOpened = !isStringOpened;
                    }
                    else
                    {
                        parseLiteral(currentChar);
                        escaped = false;
                        continue;
                    }
                }

                if (!isStringOpened)
                {

                    // Spaces outside quotes are dropped without flushing a buffer, so they never
                    // split a token: a > = b still yields the operator >=.
                    if (currentChar == SPACE)
                    {
                        continue;
                    }
                    if (currentChar == OPEN_PARENTHESIS)
                    {
                        resetBuffers();
                        addOperatorStack(new Token.Token(new char[] { (char) OPEN_PARENTHESIS }));
                        continue;
                    }
                    if (currentChar == CLOSE_PARENTHESIS)
                    {
                        resetBuffers();
                        reduceStacks(true);
                        continue;
                    }
                    if (currentChar == MINUS_TOKEN)
                    { // Parsing operator MINUS: It could mean a negation -3
                        // Minus is a negation after a pending operator (3 * -2), at the start, or
                        // after an open parenthesis. createOperator pushes the pending operator
                        // first, so * and - are not buffered together as one token. Otherwise the
                        // minus continues as a binary minus.
                        int previousChar = previousNonSpace(chars, charCounter);
                        if ((opBufferCount > 0) || (previousChar == -1) || (previousChar == OPEN_PARENTHESIS))
                        {
                            createOperator();
                            addOperatorStack(OperatorFactory.createNegationOperator());
                            continue;
                        }
                    }
                    // Operator characters pile up in opBuffer until a non-operator character
                    // arrives, which is how >=, != and && are formed.
                    if (isToken(currentChar))
                    {
                        parseOperator(currentChar);
                    }

                    if (!isToken(currentChar))
                    {
                        parseLiteral(currentChar);
                    } 
           
                }
                else
                { 
                    if(currentChar == ESCAPE_CHAR)
                    {
                        if (escaped)
                        {
                            parseLiteral(currentChar);     
                            escaped = false;
                        }
                        else 
                        {
                            escaped = true;    
                        }
                    }
                    else 
                    {
                        escaped = false;
                        parseLiteral(currentChar);                         
                    }
                }
			}
			// Flushes the trailing token and reduces everything, dropping unmatched open
			// parentheses. An empty expression leaves stArguments empty, so Pop throws
			// InvalidOperationException.
			resetBuffers();
			reduceStacks(false);
			root = (PrireNor.PAL.ExpressionEvaluator.Element.Element) stArguments.Pop();
		}

		private static bool isToken(char c)
		{
			return perfOpTokens.exists(c);
		}

		private static int previousNonSpace(char[] chars, int index)
		{
			for (int i = index - 1; i >= 0; i--)
			{
				if (chars[i] != SPACE)
				{
					return chars[i];
				}
			}
			return -1;
		}

		/// <summary>
		/// A literal character ends any operator run, so the buffered operator is pushed before the
		/// literal grows; parseOperator does the reverse.
		/// </summary>
		private void parseLiteral(char currentChar)
		{
			expBuffer[expBufferCount] = currentChar;
			expBufferCount++;
			createOperator();
		}

		private char[] parseOperator(char currentChar)
		{
			opBuffer[opBufferCount] = currentChar;
			opBufferCount++;
			createArgument();
			return expBuffer;
		}

		private void createOperator()
		{
			if (opBufferCount > 0)
			{
				Token.Token t = resetBuffer(this.opBuffer, this.opBufferCount);
				this.opBufferCount = 0;
				addOperatorStack(t);
			}
		}
		private void createArgument()
		{
			if (this.expBufferCount > 0)
			{
				Token.Token t = resetBuffer(this.expBuffer, this.expBufferCount);
				this.expBufferCount = 0;
				addArgumentStack(t);
			}
		}
		private void addArgumentStack(Token.Token token)
		{
			Literal element = LiteralFactory.createLiteral(token);
			stArguments.Push(element);
			if (element is VariableLiteral)
			{
				variableLiterals.Add(element);
			}
		}
		private void addOperatorStack(Token.Token token)
		{
			GenericOperator operator_Renamed = OperatorFactory.createOperator(token);
			addOperatorStack(operator_Renamed);
		}
		/// <summary>
		/// Before pushing, reduces stacked operators whose precedence value is lower than the new
		/// one's, stopping at an open parenthesis or an empty stack. Each reduced operator gets
		/// stArguments through fillArguments and is pushed back as one argument. Example, if *
		/// carries 10 and + carries 20: in a * b + c, the arriving + reduces * first.
		/// </summary>
		private void addOperatorStack(GenericOperator newOperator)
		{
			if (stOperators.Count == 0)
			{
				stOperators.Push(newOperator);
				return ;
			}
			GenericOperator oper = (GenericOperator) stOperators.Peek();
			// Arithmetic operators of equal precedence are reduced left to right (10 - 4 - 3 is 3).
			while (newOperator.getPrecedence() > oper.getPrecedence()
				|| (newOperator is BinaryOperator && newOperator is Interface.INumericElement && newOperator.getPrecedence() == oper.getPrecedence()))
			{
				// A one-character token's hash code is its own character code, so '(' compares as
				// 40.
				if (oper.getToken().getTokenHashCode() == OPEN_PARENTHESIS)
				{
					break;
				}
				oper = (GenericOperator) stOperators.Pop();
				oper.fillArguments(stArguments);
				stArguments.Push(oper);
				if (stOperators.Count == 0)
				{
					break;
				}
				oper = (GenericOperator) stOperators.Peek();
			}
			stOperators.Push(newOperator);
		}

		private static Token.Token resetBuffer(char[] buffer, int counter)
		{
			return new Token.Token(buffer, counter);
		}
		
		private void resetBuffers()
		{
			createArgument();
			createOperator();
		}
		
		/// <summary>
		/// On ')' it stops at the nearest open parenthesis, which is discarded. At the end,
		/// parenthesis markers are skipped and everything is reduced.
		/// </summary>
		private void reduceStacks(bool endOnParenthesis)
		{
			while (stOperators.Count > 0)
			{
				GenericOperator oper = (GenericOperator) stOperators.Pop();
				if (oper.getToken().getTokenHashCode() == OPEN_PARENTHESIS)
				{
					if (endOnParenthesis)
					{
						return ;
					}
				}
				else
				{
					oper.fillArguments(stArguments);
					stArguments.Push(oper);
				}
			}
		}
		public object evalExpression()
		{
			// root is null until parseExpression succeeds, so calling this earlier throws
			// NullReferenceException.
			return root.resolve();
		}
		public System.String findLiteralValue(VariableLiteral literal)
		{
			return root.findLiteralValue(literal);
		}
		public System.String findLiteralValue(System.String sLiteralName)
		{
			return root.findLiteralValue(getVariableLiteral(sLiteralName));
		}
        /// <summary>
        /// Returns the first recorded variable whose token text equals the name exactly, case
        /// included, or null; findLiteralValue(string) passes that null on.
        /// </summary>
        public VariableLiteral getVariableLiteral(System.String sLiteralName)
		{
            for(int i = 0; i < variableLiterals.Count; i++)
            {
                VariableLiteral lit = (VariableLiteral) variableLiterals[i];
                if(lit.getToken().toString().Equals(sLiteralName))
                {
                    return lit;
                }
            }
            return null;
		}

        public int getVariableLiteralCount(System.String sLiteralName)
		{
            int count = 0;
            for(int i = 0; i < variableLiterals.Count; i++)
            {
                if(((VariableLiteral) variableLiterals[i]).getToken().toString().Equals(sLiteralName))
                {
                    count++;
                }
            }
            return count;
		}
		public void  writeExpression()
		{
			writeParsedExpression();
		}
		
		private void  writeParsedExpression()
		{
            root.print();
		}

        /// <summary>
        /// Rewrites name IN (v1, v2) as an OR of equalities. Example: stripping the parentheses
        /// from x IN (1, 2) gives the values 1 and 2, which build (x = 1) || (x = 2) || ; the last
        /// four characters are dropped and the result is wrapped as ((x = 1) || (x = 2)). The +4
        /// skips the keyword and its spaces, and values are split on every comma.
        /// </summary>
        private static string replaceInExpression(string expression)
        {
            System.Collections.IEnumerator expressions = replaceInExpressionRegex.Matches(expression).GetEnumerator();
            while (expressions.MoveNext())
            {
                String expressionId = ((Match)expressions.Current).Value;

                String variableName = expressionId.Substring(0, expressionId.ToUpper().IndexOf(" IN ")).Trim();
                String variableValues = expressionId.Substring((expressionId.ToUpper().IndexOf(" IN ")) + 4).Trim();

                String[] replaceList = (variableValues.Substring(1, variableValues.Length - 2)).Split(',');
                string toReplace = "";

                for (int i = 0; i < replaceList.Length; i++)
                {
                    toReplace = toReplace + "(" + variableName + " = " + replaceList[i].Trim() + ") || ";
                }

                if (toReplace.Length > 0)
                {
                    toReplace = toReplace.Substring(0, toReplace.Length - 4);
                    toReplace = "(" + toReplace + ")";
                }

                expression = CommonUtil.replaceAll(expression, expressionId, toReplace);
            }
            return expression;
        }

        private static Regex replaceInExpressionRegex = new Regex(IN_EXPR_REGEXPR);

        private static string replaceLikeExpression(string expression)
        {
            return expression = replaceLikeRegex.Replace(expression, "$1 %% $2");
        }

        private static Regex replaceLikeRegex = new Regex(REPLACE_LIKE_PATTERN);


        private static PrireNor.PAL.ExpressionEvaluator.Util.OperatorCharacterArray perfOpTokens = 
            new PrireNor.PAL.ExpressionEvaluator.Util.OperatorCharacterArray();
	}
}
