namespace Prirenor.Metadata.Adapter.Process.FlowElement
{
    /// <summary>
    /// Provides the service to remove HTML tags and return plain text 
    /// </summary>
    internal interface IHtmlParser
    {
        /// <summary>
        /// Gets the plain text from a HTML text<see cref="IHtmlParser"/> implementation.
        /// </summary>
        /// <param name="html">The html.</param>
        /// <returns></returns>
        string GetPlainText(string html);
    }
}
