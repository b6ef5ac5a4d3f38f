/*
 * Turns an expression string into a tree of elements using an argument stack and an operator
 * stack, shunting-yard style, and then evaluates or renders that tree. Each reduction pops an
 * operator, lets it take its operands from the argument stack and pushes it back as an argument;
 * the last argument left becomes the root. EvalExpression, GetExpression and FindLiteralValue
 * therefore need a successful ParseExpression first. Variables are shared by name, so callers
 * assign values through VariableLiterals before evaluating.
 */
using System;
using System.Collections.Generic;
using Vision.Expression.Elements;
using Vision.Expression.Elements.Literals;
using Vision.Expression.Exceptions;
using Vision.Expression.Tokens;
using Vision.Expression.Util;

namespace Vision.Expression
{
	public class ExpressionParser
	{

		private Stack<Element> stArguments;
		private Stack<GenericOperator> stOperators;

		private Element root;

		private ExpressionParserContext context = new ExpressionParserContext();

		/// <summary>
		/// Keyed by variable text and never cleared between parses, so a later expression reuses
		/// the VariableLiteral objects, and the values, left by earlier ones.
		/// </summary>
		private Dictionary<string, VariableLiteral> variableLiterals = new Dictionary<string, VariableLiteral>();
		public Dictionary<string, VariableLiteral> VariableLiterals
		{
			get { return variableLiterals; }
		}

		public ExpressionParserContext Context
		{
			get { return context; }
		}

		public void ParseExpression(String expression)
		{
			try
			{
				stArguments = new Stack<Element>();
				stOperators = new Stack<GenericOperator>();

				TokenType lastTokenProcessed = TokenType.NONE;

				// A null expression fails on Length here and surfaces as the generic "Cannot parse
				// expression" error.
				if (expression.Length == 0)
				{
					throw new ExpressionParserException("There is nothing to parse");
				}

				Tokenizer tokenizer = new Tokenizer(expression);

				foreach (Token token in tokenizer)
				{
					if (token.GetTokenHashCode() == OperatorTokenHashTable.OPEN_PARENTHESIS.GetTokenHashCode())
					{
						lastTokenProcessed = TokenType.OPEN_PARENTHESIS;
						addOperatorStack(token as OperatorToken);
						continue;
					}
					else if (token.GetTokenHashCode() == OperatorTokenHashTable.CLOSE_PARENTHESIS.GetTokenHashCode())
					{
						lastTokenProcessed = TokenType.CLOSED_PARENTHESIS;
						// Reduces back to the matching open parenthesis and removes it; the
						// CLOSED_PARENTHESIS state makes a following '-' binary.
						reduceStacks(true);
						continue;
					}
					else if (token.GetTokenHashCode() == OperatorTokenHashTable.SUBSTRACT_TOKEN.GetTokenHashCode())
					{
						// A '-' at the start, after an operator or after '(' has no left operand
						// and becomes unary negation: in "a * -b" it negates b, while in "a - b"
						// it subtracts.
						if (lastTokenProcessed == TokenType.NONE || lastTokenProcessed == TokenType.OPERATOR || lastTokenProcessed == TokenType.OPEN_PARENTHESIS)
						{
							lastTokenProcessed = TokenType.OPERATOR;
							addOperatorStack(OperatorFactory.CreateNegationOperator(this.context));
							continue;
						}
					}

					if (tokenizer.IsOperator)
					{
						lastTokenProcessed = TokenType.OPERATOR;
						addOperatorStack(token as OperatorToken);
					}
					else
					{
						lastTokenProcessed = TokenType.ARGUMENT;
						addArgumentStack(token);
					}
				}
				// After the last token every pending operator is reduced, and an unmatched open
				// parenthesis is simply dropped along the way; the one argument left is the tree's
				// root.
				reduceStacks(false);
				root = stArguments.Pop();
			}
			catch (ExpressionParserException)
			{
				throw;
			}
			catch (Exception)
			{
				throw new ExpressionParserException(string.Format("Cannot parse expression {0}", expression));
			}
		}

		public void WriteExpression()
		{
			writeParsedExpression();
		}

		public string GetExpression(bool useAlias)
		{
			return root.GetExpression(useAlias);
		}

		public object EvalExpression()
		{
			return root.Resolve();
		}

		public string FindLiteralValue(VariableLiteral literal)
		{
			return root.GetLiteralValue(literal);
		}

		public string FindLiteralValue(string sLiteralName)
		{
			return root.GetLiteralValue(GetVariableLiteral(sLiteralName)); 
		}

		public VariableLiteral GetVariableLiteral(string sLiteralName)
		{
			if (variableLiterals.ContainsKey(sLiteralName))
			{
				return variableLiterals[sLiteralName];
			}
			return null;
		}

		/// <summary>
		/// The first occurrence of a variable name is pushed and registered; later occurrences push
		/// that same instance, so "x &gt; 1 and x &lt; 5" holds one x whose value is set once.
		/// </summary>
		private void addArgumentStack(Token token)
		{
			Literal literal = LiteralFactory.CreateLiteral(token, context);
            if (literal is VariableLiteral varliteral) 
			{
				if (!(variableLiterals.ContainsKey(literal.ToString())))
				{
					stArguments.Push(literal);
					variableLiterals.Add(literal.ToString(), varliteral);
				}
				else
				{
					stArguments.Push(variableLiterals[literal.ToString()]);
				}
			}
			else
			{
				stArguments.Push(literal);
			}
		}

		private void addOperatorStack(OperatorToken token)
		{
			GenericOperator incomming = OperatorFactory.CreateOperator(token, context);
			addOperatorStack(incomming);
		}

		private void addOperatorStack(GenericOperator newOperator)
		{
			if (stOperators.Count == 0)
			{
				stOperators.Push(newOperator);
				return;
			}
			GenericOperator currentOperator = stOperators.Peek();
			// Shunting-yard reduction: a higher Precedence number means the operator binds more
			// loosely, so pending operators with smaller numbers, or the same number before a binary
			// operator (equal precedence groups from the left), are reduced first. An open
			// parenthesis stops the reduction so that its group stays open until the closing
			// parenthesis.
			while (newOperator.Precedence > currentOperator.Precedence || (newOperator.Precedence == currentOperator.Precedence && newOperator is Elements.BinaryOperator))
			{
				if (currentOperator.Token.GetTokenHashCode() == OperatorTokenHashTable.OPEN_PARENTHESIS.GetTokenHashCode())
				{
					break;
				}
				currentOperator = stOperators.Pop();
				currentOperator.FillArguments(stArguments);
				// The reduced operator goes back on the argument stack so it becomes an operand of
				// a later operator.
				stArguments.Push(currentOperator);
				if (stOperators.Count == 0)
				{
					break;
				}
				currentOperator = stOperators.Peek();
			}
			stOperators.Push(newOperator);
		}

		private void reduceStacks(bool endOnParenthesis)
		{
			while (stOperators.Count > 0)
			{
				GenericOperator top = stOperators.Pop();
				if (top.Token.GetTokenHashCode() == OperatorTokenHashTable.OPEN_PARENTHESIS.GetTokenHashCode())
				{
					if (endOnParenthesis)
					{
						return;
					}
				}
				else
				{
					// A comparison whose top argument is a null literal is swapped for a null
					// test: the NullLiteral is popped, and IsNullOperator or IsNotNullOperator
					// takes the other operand alone, so "x = null" becomes a null test on x. This
					// swap happens only in this method, not in the reductions made by
					// addOperatorStack.
					if (top is Elements.Binary.EqualsOperator && stArguments.Peek() is NullLiteral)
					{
						top = OperatorFactory.CreateIsNullOperator(this.context);
						stArguments.Pop();
					}
					else if (top is Elements.Binary.NotEqualsOperator && stArguments.Peek() is NullLiteral)
					{
						top = OperatorFactory.CreateIsNotNullOperator(this.context);
						stArguments.Pop();
					}
					top.FillArguments(stArguments);
					stArguments.Push(top);
				}
			}
		}

		private void writeParsedExpression()
		{
			root.Print();
		}

		private enum TokenType : int
		{
			NONE = 0, ARGUMENT = 1, OPERATOR = 2, OPEN_PARENTHESIS = 3, CLOSED_PARENTHESIS = 4
		};
	}
}
