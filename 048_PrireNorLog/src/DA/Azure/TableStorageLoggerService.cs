using System.Collections.Generic;

namespace PrireNor.Log.DA.Azure
{
    /// <summary>
    /// Logger service backed by table storage
    /// </summary>
    /// <typeparam name="T">Type of the record</typeparam>
    public interface TableStorageLoggerService<T>
    {
        /// <summary>
        /// Converts a record into insertion operations.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <returns></returns>
        IEnumerable<InsertionOperation> ToInsertionOperations(T record);
    }
}
