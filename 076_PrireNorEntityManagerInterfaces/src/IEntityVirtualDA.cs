using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;


namespace PrireNor.EntityManager.Interfaces
{
    /// <summary>
    /// Interface for entity virtual data access
    /// </summary>
    public interface IEntityVirtualDA : IDisposable
    {
        #region Methods

        // Interface initialization
        void Init( IProviderVirtualDA objProvider, HybridDictionary htMetadata );

        /// <summary>
        /// Obtains the DataSet corresponding to an instance from specific entity key
        /// </summary>
        /// <param name="sEntSource">Name of entity</param>
        /// <param name="arrsColList">List of columns of entity</param>
        /// <param name="arrsKeyColumns">Key columns</param>
        /// <param name="arroKeyValues">Key Values</param>
        DataSet GetEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsColList);

        /// <summary>
        /// Obtains the DataSet corresponding to a list of instances from entity's information and the search parameters
        /// </summary>
        /// <param name="sEntSource">Name of Entity</param>
        /// <param name="arrsKeyColumns">List of key columns for search</param>
        /// <param name="arrsColList">List of columns expected as answer</param>
        /// <param name="sFilterText">Search dataset</param>
        /// <param name="bFillSchema">Indicates if dataset returned has to be fill with complete schema information</param>
        /// <param name="iTopReturnRows">Number of returned rows</param>
        DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows);

        // Get attribute value
        object GetAttributeValue(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string sAttrSource);

        // Exists entity instance
        bool ExistsEntityInstance( string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues);
        
        // Exists entity instance
        int ExistsEntityInstance( string sEntSource, string sColumn, object oValue, string[] arrsKeyColumns, object[] arroKeyValues);


        /// <summary>
        /// Adds an entity to database
        /// </summary>
        /// <param name="sEntSource">Name of entity</param>
        /// <param name="htAddCols">lst of columns and values to add</param>
        /// <param name="arrsKeyColumns">List of key columns on entity</param>
        /// <param name="arroKeyValues">List of key values</param>
        /// <param name="arrsAutoColumns">List of autonumeric columns</param>
        /// <returns>Hashtable with useful information for entity class</returns>
        Hashtable AddEntity(string sEntSource, Hashtable htAddCols, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsAutoColumns);

        /// <summary>
        /// Updates information of an entity
        /// </summary>
        /// <param name="sEntSource">Name of Entity</param>
        /// <param name="arrsKeyColumns">List of key columns on entity</param>
        /// <param name="arroKeyValues">List of key values</param>
        /// <param name="htUpdateCols">List of columns and values to update</param>
        /// <param name="arrsAutoColumns">List of autonumeric columns</param>
        /// <returns>Hashtable with useful information for entity class</returns>
        Hashtable UpdateEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, Hashtable htUpdateCols, string[] arrsAutoColumns);
        /// <summary>
        /// Deletes one instance of an entity, identified by its key columns and values. The arrays
        /// pair up by position, so arrsKeyColumns[i] is matched against arroKeyValues[i] and both
        /// arrays must have the same length. The bool result reports the outcome of the delete, in
        /// line with the way ExistsEntityInstance reports on a lookup.
        /// </summary>
        bool DeleteEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues);

        #endregion Methods
    }

    /// <summary>
    /// Separate contract that adds a parameterized form of the instance list query. It does not
    /// inherit IEntityVirtualDA, so a caller has to test for this interface on its own before using
    /// it. It declares no Init method, which means any setup has to come through the class that
    /// implements it.
    /// </summary>
    public interface IEntityVirtualDA11 : IDisposable
    {
        /// <summary>
        /// Same arguments as the IEntityVirtualDA overload, plus htParameters. The names used as
        /// keys in htParameters are the ones that sFilterText refers to, and each is given its
        /// paired value. This lets filter values be sent as parameters instead of being written
        /// into the filter text.
        /// </summary>
        DataSet GetEntityInstancesTable(
            string sEntSource, 
            string[] arrsKeyColumns, 
            string[] arrsColList, 
            string sFilterText, 
            bool bFillSchema, 
            int iTopReturnRows,
            Dictionary<string,object> htParameters
        );
    }
}
