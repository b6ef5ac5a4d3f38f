using System.Collections.Generic;
using Prirenor.Expression.Tokens;
using Prirenor.Expression.Elements.Literals;

namespace Prirenor.Expression.Elements
{
	/// <summary>
	/// GenericOperator abstract class.
	/// An operator which could have arguments
	/// </summary>
	public abstract class GenericOperator : Element
	{
		#region Variables

		private OperatorToken operatorToken;

		#endregion
		
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="operatorToken">Token which represents the operator</param>
		public GenericOperator(OperatorToken operatorToken) : base(operatorToken)
		{
			this.operatorToken = operatorToken;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Precedence comes from the operator token and is used to order operators while the tree
		/// is built.
		/// </summary>
		public int Precedence { get { return this.operatorToken.Precedence; } }

		#endregion

		#region Methods

		/// <summary>
		/// Fills the operator arguments
		/// </summary>
		/// <param name="arguments">Stack of operators</param>
		public abstract void FillArguments(Stack<Element> arguments);

		/// <summary>
		/// Finds a literal variable
		/// </summary>
		/// <param name="variableLiteral">The literal variable</param>
		/// <returns>Literal value</returns>
		public abstract Literal FindLiteralVariableValue(VariableLiteral variableLiteral);

		#endregion
	}
}
