/*
 * Binary expression node that labels its two operands with the operator "not-equals".
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
	class NotEqualsExpression: BinaryExpression 
	{
		#region Public Methods
		public NotEqualsExpression(Object element1, Object element2) : base("not-equals", element1, element2)
		{

		}
		#endregion
	}
}
