namespace Prirenor.Cloud.Catalog.Common.Response
{
    /// <summary>
    /// Defines all response types
    /// </summary>
    public enum ResponseType
    {
        /// <summary>
        /// ObjectList is 0 and Json is 1; keep this order if the value is serialized as a number.
        /// </summary>
        ObjectList,
        Json
    }
}
