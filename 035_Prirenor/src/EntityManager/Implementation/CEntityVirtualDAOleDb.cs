using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Implementation;
using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Implementation
{
    /// <summary>
    /// Forwards every call to the entity implementation that the factory picks for the provider.
    /// Init must run before any other member, because m_Entity is null until then.
    /// </summary>
    public class CEntityVirtualDAOleDb : IEntityVirtualDA, IEntityVirtualDA11
    {
        private IEntityVirtualDA m_Entity;

        public CEntityVirtualDAOleDb()
        {
        }

        /// <summary>
        /// Initialize the operation class
        /// </summary>
        /// <param name="objProvider"></param>
        /// <param name="htMetadata"></param>
        public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
        {
            m_Entity = CExternalSourceFactory.createVirtualEntity(objProvider);
            // With null metadata the entity is created but its own Init is never called.
            if (htMetadata != null)
                m_Entity.Init(objProvider, htMetadata);
        }

        #region Select

        /// <summary>
        /// Retrieve an specific instance
        /// </summary>
        /// <param name="sEntSource">Table source</param>
        /// <param name="arrsKeyColumns">Key columns set</param>
        /// <param name="arroKeyValues">Values for key columns set</param>
        /// <param name="arrsColList">Columns</param>        
        /// <returns>Dataset with objects</returns>
        public DataSet GetEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsColList)
        {
            return m_Entity.GetEntityInstance(sEntSource, arrsKeyColumns, arroKeyValues, arrsColList);
        }

        /// <summary>
        /// Retrieve objects from specific datasource
        /// </summary>
        /// <param name="sEntSource">Table source</param>
        /// <param name="arrsKeyColumns">Key columns set</param>
        /// <param name="arrsColList">Columns</param>
        /// <param name="sFilterText">String with filter</param>
        /// <param name="bFillSchema">Fill schema with metadata information</param>
        /// <param name="iTopReturnRows">Rows count return</param>        
        /// <returns>Dataset with objects</returns>
        public DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows)
        {
            return m_Entity.GetEntityInstancesTable(sEntSource, arrsKeyColumns, arrsColList, sFilterText, bFillSchema, iTopReturnRows);
        }

        /// <summary>
        /// Retrieve objects from specific datasource using filters and paramters
        /// </summary>
        /// <param name="sEntSource">Table source</param>
        /// <param name="arrsKeyColumns">Key columns set</param>
        /// <param name="arrsColList">Columns</param>
        /// <param name="sFilterText">String with filter</param>
        /// <param name="bFillSchema">Fill schema with metadata information</param>
        /// <param name="iTopReturnRows">Rows count return</param>        
        /// <returns>Dataset with objects</returns>
        public DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows, Dictionary<string, object> htParameters)
        {
            // The htParameters argument is passed on when the wrapped entity supports parameters.
            IEntityVirtualDA11 objEntity11 = m_Entity as IEntityVirtualDA11;
            if (objEntity11 != null)
                return objEntity11.GetEntityInstancesTable(sEntSource, arrsKeyColumns, arrsColList, sFilterText, bFillSchema, iTopReturnRows, htParameters);
            return m_Entity.GetEntityInstancesTable(sEntSource, arrsKeyColumns, arrsColList, sFilterText, bFillSchema, iTopReturnRows);
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Return the value for the specific attribute over an specific instance
        /// </summary>
        /// <param name="sEntSource">DataSource's entity</param>
        /// <param name="arrsKeyColumns">Key columns set</param>
        /// <param name="arroKeyValues">Values for key columns set</param>
        /// <param name="sAttrSource">DataSource's attribute</param>
        /// <returns>Attribute value</returns>
        public object GetAttributeValue(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string sAttrSource)
        {
            return m_Entity.GetAttributeValue(sEntSource, arrsKeyColumns, arroKeyValues, sAttrSource);
        }
        #endregion

        #region Utility

        public bool ExistsEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            return m_Entity.ExistsEntityInstance(sEntSource, arrsKeyColumns, arroKeyValues);
        }

        public int ExistsEntityInstance(string sEntSource, string sColumn, object oValue, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            return m_Entity.ExistsEntityInstance(sEntSource, sColumn, oValue, arrsKeyColumns, arroKeyValues);
        }
        #endregion

        #region Insert, update and delete operations

        /// <summary>
        /// Adds a specific entity with the collection of data to add
        /// </summary>        
        /// <param name="sEntSource">Data source table/view</param>
        /// <param name="htAddCols">Insert columns</param>
        /// <param name="arrsKeyColumns">Key columns set</param>
        /// <param name="arroKeyValues">Inserted values</param>
        /// <param name="arrsAutoColumns">Key columns auto insertedd</param>
        /// <returns>Hashtable with auto columns generated</returns>
        public System.Collections.Hashtable AddEntity(string sEntSource, System.Collections.Hashtable htAddCols, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsAutoColumns)
        {
            return m_Entity.AddEntity(sEntSource, htAddCols, arrsKeyColumns, arroKeyValues, arrsAutoColumns);
        }

        /// <summary>
        /// Update an specific entity with the collection of data to update
        /// </summary>              
        /// <param name="arrsKeyColumns">Key columns set</param>
        /// <param name="arroKeyValues">Values for key columns set</param>
        /// <param name="htUpdateCols">Data to update</param>
        /// <param name="arrsAutoColumns">Key columns autogenerated and returned</param>
        /// <returns>Hashtable with key columns and attribute columns and values</returns>
        public System.Collections.Hashtable UpdateEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, System.Collections.Hashtable htUpdateCols, string[] arrsAutoColumns)
        {
            return m_Entity.UpdateEntity(sEntSource, arrsKeyColumns, arroKeyValues, htUpdateCols, arrsAutoColumns);
        }

        /// <summary>
        /// Deletes a specific entity instance from collection data
        /// </summary>        
        /// <param name="arrsKeyColumns">Key columns set</param>
        /// <param name="arroKeyValues">Values for key columns set</param>
        /// <returns>True if deletion works, false otherwise</returns>
        public bool DeleteEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            return m_Entity.DeleteEntity(sEntSource, arrsKeyColumns, arroKeyValues);
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            // Dispose can be called before Init, and it can be called more than once only if the
            // wrapped entity allows that.
            if (m_Entity != null)
                m_Entity.Dispose();
        }
        #endregion
    }
}
