using System;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements
{
	/// <summary>
	/// Literal
	/// </summary>
	public abstract class Literal : Element
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="token">Token which represents the operator</param>
		public Literal(Token token) : base(token) {}

		public virtual string SQLParameter {
			get { return this.SQLToken; }
		}

		/// <summary>
		/// Writes a string representation of the element into the console
		/// </summary>
		public override void Print()
		{
			Console.Write(this.token.ToString());
		}

		/// <summary>
		/// With useAlias set, the possibly provider-supplied alias is written instead of the raw
		/// token text.
		/// </summary>
		public override string GetExpression(bool useAlias)
        {
			if (useAlias) return this.Alias;
			return this.token.ToString();
        }

		public override String ToString()
		{
			return this.token.ToString();
		}
	}
}
