/*
 * Declares a narrower provider contract with parameters, dataset and scalar queries, configuration
 * and database constants, and GetDataProvider to reach a full IDataProvider. A second namespace
 * adds a fill service that loads a DataSet from an Oracle command; one overload takes
 * forceFillWithOracleNumber.
 */
using System;
using System.Data;
using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    public interface IOdsDataProvider : IDisposable
    {
        EProviderType ProviderType { get; }

        void AddParameter(IParameter parameter);
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue);
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, object oValue);
      
        #region Run queries
        /// <summary>
        /// Run select query and returns result on dataset
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        DataSet RunQuery(string sQuery, string sTableName);        
       
        DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs);
        #endregion

        object RunQueryScalar(string sQuery);
        void ClearParameters();

        /// <summary>
        /// Gives access to the full IDataProvider for operations this interface does not declare.
        /// </summary>
        IDataProvider GetDataProvider();

        CConfiguration DatabaseConfiguration { get; }

        IDatabaseConstants DatabaseProperties { get; }
    }
}
namespace Prirenor.DA.OracleUtil
{
    public interface IOracleFillService
    {
        void Fill(DataSet oDs, Oracle.DataAccess.Client.OracleCommand oCmd, string sTableName, bool forceFillWithOracleNumber);
        void Fill(DataSet oDs, Oracle.DataAccess.Client.OracleCommand oCmd, string sTableName);
    }
}
