using System;
using Prirenor.DA;
using System.Collections.Specialized;
using Prirenor.DA.Defs;
using System.Data;

namespace PrireNor.EntityManager.Interfaces
{
    /// <summary>
    /// Interface for providers of publish services
    /// </summary>
    public interface IProviderVirtualDA : IDisposable
    {
        /// <summary>
        /// Initializes inteface with virtual entities property
        /// </summary>
        /// <param name="htMetadata">Hashtable with virtual entities information</param>
        void Init(HybridDictionary htMetadata);

        /// <summary>
        /// Opens a connection
        /// </summary>
        void OpenConnection();

        /// <summary>
        /// Closes a connection
        /// </summary>
        void CloseConnection();

        /// <summary>
        /// Begin a database transaction
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// Commit a database transaction
        /// </summary>
        void Commit();

        /// <summary>
        /// Role back a database transaction
        /// </summary>
        void Rollback();
    }

    /// <summary>
    /// Interface for providers of publish services
    /// </summary>
    public interface IProviderVirtualDA2 : IProviderVirtualDA
    {
        /// <summary>
        /// Adds a query parameter
        /// </summary>
        /// <param name="oParameter">Parameter to add</param>
        void AddParameter(IParameter oParameter);

        /// <summary>
        /// Adds a query parameter
        /// </summary>
        /// <param name="sParameterName">Parameter identifier</param>
        /// <param name="oValue">Parameter value</param>
        void AddParameter(string sParameterName, Object oValue);

        /// <summary>
        /// Adds a query parameter
        /// </summary>
        /// <param name="sParameterName">Parameter identifier</param>
        /// <param name="eDataType">Parameter data type</param>
        /// <param name="iSize">Parameter value</param>
        /// <param name="oValue">Parameter value</param>
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, Object oValue);

        /// <summary>
        /// Adds a query parameter supporting null values
        /// </summary>
        /// <param name="sParameterName">Parameter identifier</param>
        /// <param name="eDataType">Parameter data type</param>
        /// <param name="iSize">Parameter value</param>
        /// <param name="bNullValue">Determines is its insert a value or null</param>
        /// <param name="oValue">Parameter value</param>
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, Object oValue);

        /// <summary>
        /// Adds a query parameter supporting directions
        /// </summary>
        /// <param name="sParameterName">Parameter identifier</param>
        /// <param name="eDataType">Parameter data type</param>
        /// <param name="iSize">Parameter value</param>
        /// <param name="oValue">Parameter value</param>
        /// <param name="eDirection">Parameter direction</param>
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, Object oValue, EParamDirection eDirection);

        /// <summary>
        /// Adds a query parameter supporting decimal numbers
        /// </summary>
        /// <param name="sParameterName">Parameter identifier</param>
        /// <param name="eDataType">Parameter data type</param>
        /// <param name="iSize">Parameter value</param>
        /// <param name="iPrecision">Number of decimals</param>
        /// <param name="iScale">Scale of decimal number</param>
        /// <param name="oValue">Parameter value</param>
        /// <param name="eDirection">Parameter direction (in, out, etc)</param>
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, Object oValue, EParamDirection eDirection);

        /// <summary>
        /// Clears all query parameters
        /// </summary>
        void ClearParameters();

        /// <summary>
        /// Creates a parameter object supported by the current data base type
        /// </summary>
        /// <param name="sParameterName">Parameter name</param>
        /// <param name="eDataType">Parameter data type</param>
        /// <param name="iSize">Size</param>
        /// <param name="oValue">parameter value</param>
        /// <returns>A new parameter object</returns>
        IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, Object oValue);

        /// <summary>
        /// Creates a parameter object supported by the current data base type, supporting decimal numbers
        /// </summary>
        /// <param name="sParameterName">Parameter name</param>
        /// <param name="eDataType">Parameter data type</param>
        /// <param name="iSize">Size</param>
        /// <param name="iPrecision">Precision of decimal number</param>        
        /// <param name="iScale">Scale of decimal number</param>
        /// <param name="oValue">Parameter value</param>
        /// <param name="eDirection">Parameter direction</param>
        /// <returns>A new parameter object</returns>
        IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, Object oValue, EParamDirection eDirection);

        /// <summary>
        /// Creates a parameter object supported by the current data base type, supporting decimal numbers &amp; source column reference
        /// </summary>
        /// <param name="sParameterName">Parameter name</param>
        /// <param name="eDataType">Parameter data type</param>
        /// <param name="iSize">Size</param>
        /// <param name="iPrecision">Precision of decimal number</param>        
        /// <param name="iScale">Scale of decimal number</param>
        /// <param name="sSourceColumn">Parameter Source column</param>
        /// <param name="bUseCurrentSourceColumnValue">Use the value associated with the current source column</param>
        /// <returns>A new parameter object</returns>
        IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue);

        /// <summary>
        /// Run a query and returns the query result as a DataSet (without parameters) 
        /// </summary>
        /// <param name="sQuery">Query search criteria</param>
        /// <param name="sTableName">Table name</param>
        /// <returns>DataSet</returns>
        DataSet RunQuery(string sQuery, string sTableName);

        #region Properties

        /// <summary>
        /// Obtains the database constants like: parameter's prefix or opening and closing constant
        /// </summary>
        IDatabaseConstants DatabaseProperties { get; }
        #endregion

    }
}
