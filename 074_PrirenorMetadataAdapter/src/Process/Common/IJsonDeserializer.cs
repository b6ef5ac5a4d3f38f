namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Provides the service to deserialize the Prirenor Proceslets 
    /// </summary>
    internal interface IJsonDeserializer
    {
        /// <summary>
        /// Deserializes the specified json.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        IJsonObject Deserialize(string json);
    }
}
