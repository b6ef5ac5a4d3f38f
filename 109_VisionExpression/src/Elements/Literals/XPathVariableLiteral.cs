/*
 * Variable whose name is split at each '.' into Path segments, so "a.b.c" gives a, b and c; a
 * trailing dot adds no empty segment, but "a..b" keeps one between a and b.
 */
using System.Text;
using Vision.Expression.Tokens;

namespace Vision.Expression.Elements.Literals
{
	public class XPathVariableLiteral : VariableLiteral
	{
		public XPathVariableLiteral(Token token) : base(token)
		{
			StringBuilder buffer = new StringBuilder();
			path.Clear();
			foreach (char c in token.Representation)
			{
				if (c == '.')
				{
					path.Add(new Token(buffer.ToString()));
					buffer.Clear();
				}
				else
				{
					buffer.Append(c);
				}
			}
			if (buffer.Length > 0)
			{
				path.Add(new Token(buffer.ToString()));
			}
		}
	}
}
