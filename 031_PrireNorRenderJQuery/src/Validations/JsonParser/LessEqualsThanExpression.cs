/*
 * Binary expression node that labels its two operands with the operator "less-equals-than".
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
	class LessEqualsThanExpression: BinaryExpression 
	{
		#region Public Methods
		public LessEqualsThanExpression(Object element1, Object  element2) : base("less-equals-than", element1, element2)
		{

		}
		#endregion
	}
}
