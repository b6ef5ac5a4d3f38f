/*
 * A variable literal whose path is its token text split at every dot.
 */
namespace Prirenor.Expression.Elements.Literals
{
    using System.Text;
    using Prirenor.Expression.Tokens;

    /// <summary>
    /// Stores xPaths of the form: '... .. .. xPath'
    /// </summary>
    public class XPathVariableLiteral : VariableLiteral
    {
        public XPathVariableLiteral(Token token) : base(token)
        {
            var token2 = new StringBuilder();
            
            // Refactor path obtaining substring
            path.Clear();

            // For example, "a.b.c" gives the path a, b, c, and "a..b" gives a, an empty segment,
            // b, since a dot with nothing pending still adds a token.
            foreach (var c in token.Representation)
            {
                if (c == '.')
                {
                    path.Add(new Token(token2.ToString()));
                    token2.Clear();
                }
                else
                {
                    token2.Append(c);
                }
            }

            // A trailing dot adds no empty final segment.
            if (token2.Length > 0)
            {
                path.Add(new Token(token2.ToString()));
            }
        }
    }
}
