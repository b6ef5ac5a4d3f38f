using System;
using System.Data.SqlClient;
using Vision.DA;
using PrireNor.Commons;
using Vision.Persistence;
using PrireNor.BusinessEntities.Processes;

namespace PrireNor.DataServices
{
    /// <summary>
    /// Contract for deleting an object given its table name and id.
    /// </summary>
    public interface IPublicationServices
    {
        /// <summary>
        /// Eliminates an object
        /// </summary>
        /// <param name="tableName">Object name to erase</param>
        /// <param name="objectId">Object id to erase</param>
        void DeleteObject(string tableName, int objectId);

        /// <summary>
        /// Eliminates an object
        /// </summary>
        /// <param name="tableName">Object name to erase</param>
        /// <param name="objectId">Object id to erase</param>
        /// <param name="throwException">true| the exceptions are propagate a high level
        /// false| the exceptions are swallow</param>
        void DeleteObject(string tableName, int objectId, bool throwException);
    }
}
