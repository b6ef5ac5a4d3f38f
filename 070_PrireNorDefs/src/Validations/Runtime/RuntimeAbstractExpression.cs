using System;

namespace PrireNor.Defs.Validations.Runtime
{
	/// <summary>
	/// Base class of runtime expressions
	/// </summary>
	[Serializable]
	public abstract class RuntimeAbstractExpression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RuntimeAbstractExpression"/> class.
		/// </summary>
		protected RuntimeAbstractExpression()
		{
		}
	}
}
