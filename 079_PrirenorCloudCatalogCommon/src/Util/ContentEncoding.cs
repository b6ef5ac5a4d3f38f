namespace Prirenor.Cloud.Catalog.Common.Util
{
    /// <summary>
    /// Contains All the content encoding available
    /// </summary>
    public enum ContentEncoding
    { 
        /// <summary>
        /// Unicode is 0 and UTF8 is 1; the value chosen must match the encoding that was used when
        /// the text was stored.
        /// </summary>
        Unicode,
        UTF8        
    }
}
