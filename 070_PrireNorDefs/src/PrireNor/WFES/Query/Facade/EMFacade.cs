namespace PrireNor.WFES.Query.Facade
{
    /// <summary>
    /// The entity manager facade interface
    /// </summary>
    public interface EMFacade
    {
        /// <summary>
        /// Gets the entity surrogate key.
        /// </summary>
        /// <param name="vo">The entity business key vo.</param>
        /// <returns>Returns the surrogate key.</returns>
        long GetEntitySurrogateKey(BusinessKeyVO vo);

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="xpath">The XPath.</param>
        /// <returns>The value.</returns>
        object GetAttributeValue(System.Int32 idCase, System.String xpath);

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        /// <param name="idEntity">The entity identifier.</param>
        /// <param name="key">The key.</param>
        /// <param name="xpath">The XPath.</param>
        /// <returns>The value.</returns>
        object GetAttributeValue(System.Int32 idEntity, System.Object key, System.String xpath);

        /// <summary>
        /// Gets the file data.
        /// </summary>
        /// <param name="idEnt">The entity id.</param>
        /// <param name="surrogateKey">The surrogate key.</param>
        /// <param name="fileUploadId">The file upload identifier.</param>
        /// <returns>File data value object</returns>
        FileDataVO GetFileData(System.Int32 idEnt, System.Int64 surrogateKey, System.Int64 fileUploadId);
    }
}
