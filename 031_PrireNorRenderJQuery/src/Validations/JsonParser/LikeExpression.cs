/*
 * Binary expression node that labels its two operands with the operator "like".
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
	class LikeExpression: BinaryExpression 
	{
		#region Public Methods
		public LikeExpression(Object element1, Object element2) : base("like", element1, element2)
		{

		}
		#endregion
	}
}
