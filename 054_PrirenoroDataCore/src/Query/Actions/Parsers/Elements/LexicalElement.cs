/*
 * Leaf node for a raw terminal token; it has no Type, and EvaluableChildren skips it.
 */
namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    public sealed class LexicalElement<T> : Element<T>
    {
        internal LexicalElement(string token)
        {
            Token = token;
        }
    }
}
