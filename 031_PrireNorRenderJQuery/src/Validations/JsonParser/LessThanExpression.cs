/*
 * Binary expression node that labels its two operands with the operator "less-than".
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
	class LessThanExpression: BinaryExpression 
	{
		#region Public Methods

		public LessThanExpression(Object element1, Object  element2) : base("less-than", element1, element2)
		{

		}

		#endregion
	}
}
