namespace PrireNor.Commons.QRCode
{
    /// <summary>
    /// Defines a prirenor QRCode generator. 
    /// The responsibilities are extracting cartography information and
    /// composing a JSON with all the necessary data
    /// </summary>
    public interface IQRCodeGenerator
    {
        /// <summary>
        /// Converts the prirenor JSON object into a BASE64 image string.
        /// </summary>
        /// <param name="inputJson">The input json.</param>
        /// <returns>A base64 encoded string representing the generated image.</returns>
        string GenerateQRCodeAsBase64String(string inputJson);
    }
}
