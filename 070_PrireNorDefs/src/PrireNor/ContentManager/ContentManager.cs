
namespace PrireNor.ContentManager
{
    /// <summary>
    ///     Supported content manager repository types
    /// </summary>
    public enum ContentManagerType
    {
        /// <summary>
        /// Name order fixes the numbers from 0, so put new repository types only at the end.
        /// </summary>
        ALFRESCO,
        SHAREPOINT,
        DOCUMENTUM,
        FILENET,
        CMIS
    }

    /// <summary>
    ///     Supported repository security types
    /// </summary>
    public enum SecurityType
    {
        /// <summary>
        /// Name order fixes the numbers from 0, so put new values only at the end.
        /// </summary>
        HEADER,
        CREDENTIAL
    }
}
