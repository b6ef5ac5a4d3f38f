namespace Prirenor.DataServices
{
    /// <summary>
    /// Data manager of publications
    /// </summary>
    public interface IPublicationServices
    {
        #region Interface Methods

        /// <summary>
        /// Deletes object from table
        /// </summary>
        /// <param name="tableName">Table name</param>
        /// <param name="objectId">Object ID</param>
        void DeleteObject(string tableName, int objectId);

        /// <summary>
        /// Deletes object from table
        /// </summary>
        /// <param name="tableName">Table name</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="throwException">If true throws and exception in case of error deleting data</param>
        void DeleteObject(string tableName, int objectId, bool throwException);

        #endregion Interface Methods
    }
}
