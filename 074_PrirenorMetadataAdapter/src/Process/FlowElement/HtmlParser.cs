/*
 * Turns an HTML fragment into plain text by loading it with HtmlAgilityPack and joining the
 * InnerText of each top-level node. Each piece is followed by a space, so non-empty results end
 * with a trailing space, and null or empty input gives an empty string.
 */
using Prirenor.Injection.Attributes;
using HtmlAgilityPack;

namespace Prirenor.Metadata.Adapter.Process.FlowElement
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class HtmlParser : IHtmlParser
    {
        public string GetPlainText(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            string plainText = string.Empty;
            var htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml(html);

            foreach (var node in htmlDoc.DocumentNode.ChildNodes)
            {
                plainText += node.InnerText + " ";
            }
            return plainText;
        }
    }
}
