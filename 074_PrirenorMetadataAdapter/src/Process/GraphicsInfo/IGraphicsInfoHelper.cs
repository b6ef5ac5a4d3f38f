namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo
{
    /// <summary>
    /// Interface for Graphics info objects helper methods.
    /// </summary>
    internal interface IGraphicsInfoHelper
    {
        /// <summary>
        /// Converts a string into an integer
        /// </summary>
        /// <param name="value">The numeric value represented by a string.</param>
        /// <returns>The integer value for the string</returns>
        int StringToInt(string value);
    }
}
