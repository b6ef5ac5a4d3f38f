using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.Expression.Elements;
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Exceptions;
using Prirenor.Expression.Util;
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression
{
	/// <summary>
	/// Shunting-yard style parser that builds an operator tree from a business-rule expression. One
	/// instance holds one parsed tree; each call to ParseExpression replaces the stacks and, on
	/// success, the root.
	/// </summary>
	public class ExpressionParser
	{
		#region Fields

		private ExpressionParserContext context = new ExpressionParserContext();
		private Stack<Element> stArguments;
		private Stack<GenericOperator> stOperators;
		private Element root;
		/// <summary>
		/// Keyed by the literal's ToString(), so every occurrence of the same variable in an
		/// expression shares one VariableLiteral instance. Entries are never cleared between
		/// parses.
		/// </summary>
		Dictionary<String, VariableLiteral> variableLiterals = new Dictionary<string, VariableLiteral>();
		#endregion

		#region Properties

		/// <summary>
		/// Determines wether the stored expression can be parsed
		/// </summary>
		public bool IsParseable
		{ get; set; }

		/// <summary>
		/// Contains the identified variable literals
		/// </summary>
		public Dictionary<string, VariableLiteral> VariableLiterals
		{
			get { return variableLiterals; }
		}

		/// <summary>
		/// Gets the parser context
		/// </summary>
		public ExpressionParserContext Context
		{
			get { return context; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Parses an expression
		/// </summary>
		/// <param name="expression">Expression string</param>
		/// <param name="skipException">If true, then skip exceptions</param>
		public void ParseExpression(String expression, bool skipException = false)
		{
			try
			{
				// Stacks are recreated on every call, so a failed parse leaves no partial
				// operators behind for the next one.
				this.stArguments = new Stack<Element>();
				this.stOperators = new Stack<GenericOperator>();
				TokenType prevToken = TokenType.NONE;

				// A null expression throws here and is rethrown wrapped as
				// ExpressionParserException by the general catch below, unless skipException is
				// set.
				if (expression.Length == 0)
				{
					if (skipException)
					{
						IsParseable = false;
						return;
					}
					else
					{
						throw new ExpressionParserException("There is nothing to parse");
					}
				}

				Prirenor.Expression.Tokens.Token prevTk = null;

				Prirenor.Expression.Tokens.Tokenizer tokenizer = new Prirenor.Expression.Tokens.Tokenizer(expression);

				foreach (Prirenor.Expression.Tokens.Token t in tokenizer)
				{
					// Chech '(' token
					if (t == Prirenor.Expression.Util.OperatorTokenHashTable.OPEN_PARENTHESIS)
					{
						prevToken = TokenType.OPEN_PARENTHESIS;
						this.addOperatorStack((OperatorToken)t);
					}
					// Check ')' token
					else if (t == Prirenor.Expression.Util.OperatorTokenHashTable.CLOSE_PARENTHESIS)
					{
						prevToken = TokenType.CLOSED_PARENTHESIS;
						this.reduceStacks(true);
					}
					else
					{
						// Check '-' operator
						if (t == Prirenor.Expression.Util.OperatorTokenHashTable.SUBSTRACT_TOKEN)
						{
							// A '-' is unary when it starts the expression or follows an operator
							// or '('. The second test also requires that the operator on top of
							// the stack is the one just read, so that a previous token already
							// reduced away does not count. For example, in "-3 + 4" and "2 * (-3)"
							// the minus becomes a negation.
							if ((prevToken == TokenType.NONE || prevToken == TokenType.OPERATOR || prevToken == TokenType.OPEN_PARENTHESIS) && (this.stOperators.Count == 0 || this.stOperators.Peek().Token == prevTk))
							{
								//This is an unary operator
								prevToken = TokenType.OPERATOR;
								this.addOperatorStack(OperatorFactory.CreateNegationOperator(context));
								continue;
							}
						}

						// The tokenizer reports whether the current token is an operator, so this
						// check has to happen during enumeration, before the next token is read.
						if (tokenizer.IsOperator)
						{
							prevToken = TokenType.OPERATOR;
							this.addOperatorStack((OperatorToken)t);
						}
						else
						{
							// It's an argument token
							prevToken = TokenType.ARGUMENT;
							this.addArgumentStack(t);
						}
					}
					// Only tokens that reach the end of the loop are remembered, so a unary minus
					// (skipped by continue) never becomes prevTk.
					prevTk = t;
				}

				// Reduce all operators to form the binary tree
				this.reduceStacks(false);

				//The only element left in the argument stack is the final tree
				this.root = this.stArguments.Pop();
				// Only reached when reduction left a tree. An empty argument stack makes Pop
				// throw, which is reported as a parse error.
				IsParseable = true;
			}
			catch (ExpressionParserException)
			{
				IsParseable = false;
				if (skipException)
				{
					return;
				}
				//We're rethrowing without changing the stack trace
				throw;
			}
			catch (Exception)
			{
				IsParseable = false;
				if (skipException)
				{
					return;
				}
				// Any non-parser exception, such as a stack underflow from unbalanced input, is
				// wrapped. The original exception is not kept as the inner one.
				throw new ExpressionParserException(String.Format("Cannot parse expression {0}", expression));
			}
		}

		/// <summary>
		/// Writes the expression to Console output, this is a debugging method
		/// </summary>
		public void WriteExpression()
		{
			// Write the exression
			this.writeParsedExpression();
		}

		/// <summary>
		/// Gets the generated SQL for this expression
		/// </summary>
		/// <returns>SQL Expression</returns>
		public String GetSQLExpression()
		{
			StringBuilder sql = new StringBuilder();
			this.root.BuildSQLExpression(sql);
			return sql.ToString();
		}

		/// <summary>
		/// Gets the full expression in a printable manner
		/// </summary>
		/// <param name="useAlias">Load alias in the expression</param>
		/// <returns>The full expression as a string</returns>
		public string GetExpression(bool useAlias)
		{
			return root.GetExpression(useAlias);
		}

		/// <summary>
		/// Eval the parsed expression
		/// </summary>
		/// <returns>An object, it could be: VariableLiteral, bool, string, int, decimal</returns>
		public object EvalExpression()
		{
			// Like the other root accessors, this needs a successful ParseExpression first;
			// otherwise root is null.
			return root.Resolve();
		}

		/// <summary>
		/// Finds the value of a variable literal
		/// </summary>
		/// <param name="literal">Variable literal to find</param>
		/// <param name="unquoted">Removes quotation if the literal if a quoted name string</param>
		/// <returns>The value of the found variable or an empty string if the literal was not found</returns>
		public string FindLiteralValue(VariableLiteral literal, bool unquoted = false)
		{
			return root.GetLiteralValue(literal, unquoted);
		}

		/// <summary>
		/// Finds the value of a variable literal
		/// </summary>
		/// <param name="sLiteralName">Literal name to find</param>
		/// <param name="unquoted">Removes quotation if the literal if a quoted name string</param>
		/// <returns>The value of the found variable or an empty string if the literal was not found</returns>
		public string FindLiteralValue(string sLiteralName, bool unquoted = false)
		{
			return root.GetLiteralValue(GetVariableLiteral(sLiteralName), unquoted);
		}

		/// <summary>
		/// Find a sub-element that met a predicate
		/// </summary>
		/// <param name="predicate">Predicate to meet</param>
		/// <returns>The element that met the predicate</returns>
		public Element FindElement(Func<Element, bool> predicate)
		{
			return FindElement(root, predicate);
		}

		/// <summary>
		/// Gets the variable literal given the name of the variable
		/// </summary>
		/// <param name="sLiteralName">Name of the variable</param>
		/// <returns>The variable literal or null if not found</returns>
		public VariableLiteral GetVariableLiteral(string sLiteralName)
		{
			if (variableLiterals.ContainsKey(sLiteralName))
				return variableLiterals[sLiteralName];

			// If not found then return null
			return null;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Finds an element
		/// </summary>
		/// <param name="element">Actual element</param>
		/// <param name="predicate">predicate</param>
		/// <returns>Element found, or null if not found</returns>
		private Element FindElement(Element element, Func<Element, bool> predicate)
		{
			// Depth-first, pre-order: the node itself, then the single operand, or the left then
			// the right operand. The first match wins.
			if (predicate(element))
			{
				return element;
			}

			// Find in unary operator
			if (element is UnaryOperator)
			{
				Element _rslt = FindElement(((UnaryOperator)element).SingleOperand, predicate);
				if (_rslt != null)
				{
					return _rslt;
				}
			}
			// Find in binary operator
			else if ((element is BinaryOperator))
			{
				Element _rslt = FindElement(((BinaryOperator)element).LeftOperand, predicate);
				if (_rslt != null)
				{
					return _rslt;
				}
				_rslt = FindElement(((BinaryOperator)element).RightOperand, predicate);
				if (_rslt != null)
				{
					return _rslt;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds an argument to the argument stack
		/// </summary>
		/// <param name="token">Argument token</param>
		private void addArgumentStack(Token token)
		{
			// Variable literals are deduplicated by name. Constants are pushed as new instances
			// every time.
			Literal lit = LiteralFactory.CreateLiteral(token, this.context);
			VariableLiteral variableLiteral = lit as VariableLiteral;

			// Check if is a literal operand
			if (variableLiteral != null)
			{
				if (!variableLiterals.ContainsKey(lit.ToString()))
				{
					this.stArguments.Push(lit);
					variableLiterals.Add(lit.ToString(), variableLiteral);
                }
				else
				{
					this.stArguments.Push(variableLiterals[lit.ToString()]);
                }
			}
			else // If it's not a LiteralOperand, then is a constant literal
			{
				// Push the literal
				this.stArguments.Push(lit);
			}
		}

		/// <summary>
		/// Adds an operator to the operator stack
		/// </summary>
		/// <param name="token">Operator token to add</param>
		private void addOperatorStack(OperatorToken token)
		{
			GenericOperator newOperator = OperatorFactory.CreateOperator(token, context);
			addOperatorStack(newOperator);
		}

		/// <summary>
		/// Adds an operator to the operator stack
		/// </summary>
		/// <param name="newOperator">Operator to add</param>
		private void addOperatorStack(GenericOperator newOperator)
		{
			// Operators pushed in stack accomplish the precedence ordering
			if (this.stOperators.Count == 0)
			{
				this.stOperators.Push(newOperator);
				return;
			}

			GenericOperator operatorTop = this.stOperators.Peek();
			// Before a binary operator other than AND/OR, pending operators of the same precedence
			// are reduced too, so equal precedence groups from the left ("10 - 4 - 3" is 3). AND/OR
			// keep grouping from the right, which BETWEEN needs for its "AND" bound.
			while (newOperator.Precedence > operatorTop.Precedence || (newOperator.Precedence == operatorTop.Precedence && newOperator is BinaryOperator
				&& !(newOperator is Elements.Binary.AndOperator || newOperator is Elements.Binary.OrOperator)))
			{
				// An open parenthesis acts as a floor: nothing below it is reduced until its
				// matching ')' arrives.
				if (operatorTop.Token == OperatorTokenHashTable.OPEN_PARENTHESIS)
				{
					// Parenthesis are opened
					break;
				}

				// Pop of the operator
				operatorTop = this.stOperators.Pop();

				// Pick last arguments for this operator
				operatorTop.FillArguments(this.stArguments);

				// Revert to argument stack
				this.stArguments.Push(operatorTop);

				if (this.stOperators.Count == 0)
				{
					// We empty the stack, so no operator left
					break;
				}
				operatorTop = this.stOperators.Peek();
			}

			// Push new operator
			this.stOperators.Push(newOperator);
		}

		/// <summary>
		/// Reduce the operators stack to form the binary tree
		/// </summary>
		/// <param name="endOnParenthesis">Ends reduction in the last found open parenthesis</param>
		private void reduceStacks(bool endOnParenthesis)
		{
			// With endOnParenthesis true, reduction stops at the first '(' and discards it. With
			// false, any leftover '(' is simply dropped, so unclosed parentheses are tolerated.
			while (this.stOperators.Count > 0)
			{
				// Pop of the operator
				GenericOperator _operator = this.stOperators.Pop();
				if (_operator.Token == Prirenor.Expression.Util.OperatorTokenHashTable.OPEN_PARENTHESIS)
				{
					if (endOnParenthesis)
					{
						return;
					}
				}
				else
				{
					//Check if null was not written in the right operand
					if (_operator is Elements.Binary.EqualsOperator
							&& (stArguments.Peek() is NullLiteral))
					{
						_operator = OperatorFactory.CreateIsNullOperator(this.context);
						stArguments.Pop();
					}
					else if (_operator is Elements.Binary.NotEqualsOperator && (stArguments.Peek() is NullLiteral))
					{
						_operator = OperatorFactory.CreateIsNotNullOperator(this.context);
						stArguments.Pop();
					}

					// Pick last arguments for this operator
					_operator.FillArguments(this.stArguments);

					// Now operator is full
					this.stArguments.Push(_operator);
				}
			}
		}

		/// <summary>
		/// Writes the internal parsed expression
		/// It meas Print() on the root element
		/// </summary>
		private void writeParsedExpression()
		{
			this.root.Print();
		}

		/// <summary>
		/// Classifies the previous token, only to decide whether '-' is unary.
		/// </summary>
		private enum TokenType
		{
			NONE,
			ARGUMENT,
			OPERATOR,
			OPEN_PARENTHESIS,
			CLOSED_PARENTHESIS
		}

		#endregion
	}
}
