namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Defines a serialization type to create xml schema
    /// </summary>
    public enum SerializationType
    {
        /// <summary>
        /// Null property
        /// </summary>
        None = 0,

        /// <summary>
        /// Define a xmlAttribute property
        /// </summary>
        Attribute = 1,

        /// <summary>
        /// Define a xmlElement property
        /// </summary>
        Element = 2,

        /// <summary>
        /// Define an array node
        /// </summary>
        Array = 3,

        /// <summary>
        /// Define an element within an array
        /// </summary>
        ArrayElement = 4,

        /// <summary>
        /// Define a xmlText property
        /// </summary>
        Text = 5
    }
}
