namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// A name/value pair (system properties, action headers).
    /// </summary>
    public class PropertyKeyValue
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
