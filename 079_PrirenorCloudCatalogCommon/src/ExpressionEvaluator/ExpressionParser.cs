/*
 * Parses an infix expression into a tree of Element nodes using two stacks, one of arguments and
 * one of operators, in the manner of a shunting-yard parser, then evaluates, prints or rewrites
 * that tree. ParseExpression walks the tokens from Tokenizer, sending literals to addArgumentStack
 * and operators to addOperatorStack, which folds already-stacked operators of tighter precedence
 * into argument nodes. A closing parenthesis or the end of input calls reduceStacks to fold the
 * rest. The last remaining argument becomes root, so ParseExpression must run before
 * EvalExpression, GetExpression, WriteExpression or FindLiteralValue.
 */
using System;
using System.Collections;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util;
using System.Collections.Generic;
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator
{
	public class ExpressionParser
	{
		/// <summary>
		/// Operands and already-built operator nodes; each reduced operator is pushed back here as
		/// an argument for the next one.
		/// </summary>
		private Stack<Element> stArguments;
		/// <summary>
		/// Operators not yet applied, including open parentheses, which act as barriers for
		/// reduction.
		/// </summary>
		private Stack<GenericOperator> stOperators;
	    /// <summary>
	    /// Keyed by the literal's text. It is created once per parser and kept across
	    /// ParseExpression calls, since only the two stacks are recreated there.
	    /// </summary>
	    private Dictionary<string, VariableLiteral> variableLiterals = new Dictionary<string, VariableLiteral>();
	    private Element root;
		public Dictionary<string, VariableLiteral> VariableLiterals => variableLiterals;
        private ExpressionParserContext context = new ExpressionParserContext();
        public ExpressionParserContext Context => context;
        private enum TokenType
		{
			NONE,
			ARGUMENT,
			OPERATOR,
			OPEN_PARENTHESIS,
			CLOSED_PARENTHESIS
		}
		public void ParseExpression(string expression)
		{
			try
			{
				stArguments = new Stack<Element>();
				stOperators = new Stack<GenericOperator>();
				// Kind of the previous token, used only to tell a unary minus from a subtraction.
				TokenType TT = TokenType.NONE;
				if (expression.Length == 0)
				{
					throw new ExpressionParserException("There is nothing to parse");
				}
                Tokenizer tokenizer = new Tokenizer(expression);
                foreach (Token token in tokenizer)
				{
					// Tokens are matched by GetTokenHashCode, the sum of their character codes,
					// because Token.Equals compares instances only.
					if (token.GetTokenHashCode() == OperatorTokenHashTable.OPEN_PARENTHESIS.GetTokenHashCode())
					{
						TT = TokenType.OPEN_PARENTHESIS;
						addOperatorStack(token as OperatorToken);
					} 
					else if (token.GetTokenHashCode() == OperatorTokenHashTable.CLOSE_PARENTHESIS.GetTokenHashCode())
					{
						TT = TokenType.CLOSED_PARENTHESIS;
						// Folds operators back to the matching '(' and drops it, leaving the
						// parenthesised group as one argument.
						reduceStacks(true);
					} 
					else
					{
						// A '-' at the start, after an operator or after '(' has no left operand,
						// so it becomes a negation. In "2*-3" and "(-3)" it negates 3, while in
						// "5-3" it subtracts.
						if (token.GetTokenHashCode() == OperatorTokenHashTable.SUBSTRACT_TOKEN.GetTokenHashCode()
							&& (TT == TokenType.NONE || TT == TokenType.OPERATOR || TT == TokenType.OPEN_PARENTHESIS))
						{
							TT = TokenType.OPERATOR;
							addOperatorStack(OperatorFactory.CreateNegationOperator(context));
						} 
						else 
						{
							// Whether the current token is an operator comes from the tokenizer's
							// state, not from the token itself.
							if (tokenizer.IsOperator)
							{
								TT = TokenType.OPERATOR;
								addOperatorStack(token as OperatorToken);
							} 
							else 
							{
								TT = TokenType.ARGUMENT;
								addArgumentStack(token);
							}
						}
					}

				}
				// End of input: every remaining operator is folded, and any unmatched '(' still on
				// the stack is popped and skipped.
				reduceStacks(false);
				// After a full reduction, the single remaining argument is the tree's root.
				root = stArguments.Pop();
			    root.IsRoot = true;
				return;
			}
			catch (ExpressionParserException)
			{
				// Parser errors keep their own message. Any other failure, such as popping an
				// empty stack on a malformed expression, is wrapped below with the expression
				// text.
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
            return root.GetExpression(true);
        }

        public Object EvalExpression()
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
			// Returns null for a name that addArgumentStack has never seen.
			return variableLiterals.ContainsKey(sLiteralName) ? variableLiterals[sLiteralName] : null;
		}
		/// <summary>
		/// Variables are interned by text. The first occurrence is registered and pushed, and each
		/// later occurrence pushes that same instance, so every use of a name in the tree is one
		/// object, also reachable through GetVariableLiteral.
		/// </summary>
		private void addArgumentStack(Token token)
		{
			Literal l = LiteralFactory.CreateLiteral(token, context);
			VariableLiteral vl = l as VariableLiteral;
			if (vl != null)
			{
				if (!(variableLiterals.ContainsKey(l.ToString())))
				{
					stArguments.Push(l);
					variableLiterals.Add(l.ToString(), vl);
				} 
				else 
				{
					stArguments.Push(variableLiterals[l.ToString()]);
				}
			}
			else
			{
				stArguments.Push(l);
			}
		}
		private void addOperatorStack(OperatorToken token)
		{
			GenericOperator go = OperatorFactory.CreateOperator(token, context);
			addOperatorStack(go);
		}

		/// <summary>
		/// Lower Precedence numbers bind tighter: "*" is 10 and "+" is 20. Operators on the stack
		/// with a smaller number than the incoming one are reduced first, and before a binary operator
		/// those with the same number too, so equal precedence groups from the left ("10 - 4 - 3" is 3).
		/// </summary>
		private void addOperatorStack(GenericOperator newOperator)
		{
			if (stOperators.Count == 0)
			{
				stOperators.Push(newOperator);
				return;
			}
			GenericOperator go = stOperators.Peek();
			// A new operator with equal precedence that is not a BinaryOperator is stacked above
			// the top instead of reducing it, so consecutive prefix operators apply right to left.
			while (newOperator.Precedence > go.Precedence || (newOperator.Precedence == go.Precedence && newOperator is BinaryOperator))
			{
				// Reduction never passes an open parenthesis; its group is closed only by
				// reduceStacks.
				if (go.Token.GetTokenHashCode() == OperatorTokenHashTable.OPEN_PARENTHESIS.GetTokenHashCode()) 
				{
					break;
				}
				go = stOperators.Pop();
				go.FillArguments(stArguments);
				stArguments.Push(go);
				if (stOperators.Count == 0)
				{
					break;
				}
				go = stOperators.Peek();
			}
			stOperators.Push(newOperator);
		}
		
		/// <summary>
		/// Pops and applies operators, each taking its operands from stArguments and going back
		/// there as a node. With endOnParenthesis it stops at the first '(' and discards it;
		/// without it, '(' entries are skipped and the stack is emptied.
		/// </summary>
		private void reduceStacks(bool endOnParenthesis)
		{
			while (stOperators.Count > 0)
			{
				GenericOperator go = stOperators.Pop();
				if (go.Token.GetTokenHashCode() == OperatorTokenHashTable.OPEN_PARENTHESIS.GetTokenHashCode())
				{
				    if (endOnParenthesis)
				    {
				        return;
				    }
				} 
				else 
				{
					// "x = null" and "x != null" become IS NULL and IS NOT NULL nodes, and the
					// null literal is dropped, leaving one operand. This rewrite happens only
					// here, on ')' or at the end of input, not when addOperatorStack reduces an
					// operator.
					if (go is EqualsOperator && stArguments.Peek() is NullLiteral)
					{
						go = OperatorFactory.CreateIsNullOperator(context);
						stArguments.Pop();
					} 
					else if (go is NotEqualsOperator && stArguments.Peek() is NullLiteral)
					{
						go = OperatorFactory.CreateIsNotNullOperator(context);
						stArguments.Pop();
					}
					go.FillArguments(stArguments);
					stArguments.Push(go);
				}
			}
		}

		private void writeParsedExpression()
		{
			root.Print();
		}
	}
}
