/*
 * Supplies the textual spelling of each operator kind, such as "AND", "IS NULL", and "-" for both
 * subtraction and negation. Every member except Equals is virtual, so a subclass can change the
 * other spellings.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util
{
	public class DefaultAliasProvider : IAliasProvider
	{
		public virtual string Add => "+";
		public virtual string And => "AND";
		public virtual string DivideBy => "/";
		public string Equals => "=";
		public virtual string GreaterThanOrEquals => ">=";
		public virtual string GreaterThan => ">";
		public virtual string LessOrEquals => "<=";
		public virtual string LessThan => "<";
		public virtual string Like => "LIKE";
		public virtual string Multiply => "*";
		public virtual string NotEquals => "!=";
		public virtual string Or => "OR";
		public virtual string Substract => "-";
		public virtual string LogicalNegation => "!";
		public virtual string Negation => "-";
		public virtual string In => "IN";
		public virtual string IsNull => "IS NULL";
		public virtual string IsNotNull => "IS NOT NULL";
	}
}
