using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA.Ods
{
    /// <summary>
    /// Ods DataProvider to use some features.
    /// </summary>
    internal class OdsDataProvider : IOdsDataProvider, IDisposable
    {
        private readonly IDataProvider _dataProvider;
        private readonly CConfiguration _defaultConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="OdsDataProvider"/> class.
        /// </summary>
        /// <param name="odsType">Type of the ods.</param>
        /// <param name="defaultConfiguration">Default configuration.</param>
        public OdsDataProvider(EOdsType odsType, CConfiguration defaultConfiguration)
        {
            var dataProviderFactory = new OdsDataProviderFactory();
            var dataBaseFactory = dataProviderFactory.GetDataProvider(odsType, defaultConfiguration);
            _dataProvider = dataBaseFactory.GetOdsDataProvider();
            _defaultConfiguration = defaultConfiguration;
        }

        public EProviderType ProviderType
        {
            get { return _dataProvider.ProviderType; }
        }

        /// <summary>
        /// Add parameter to dataprovider.
        /// </summary>
        /// <param name="sParameterName">Parameter Name.</param>
        /// <param name="eDataType">Data Type.</param>
        /// <param name="iSize">Size.</param>
        /// <param name="oValue">Parameter Value.</param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            this._dataProvider.AddParameter(sParameterName, eDataType, iSize, oValue);
        }

        /// <summary>
        /// Add parameter to dataprovider.
        /// </summary>
        /// <param name="sParameterName">Parameter Name.</param>
        /// <param name="eDataType">Data Type.</param>
        /// <param name="iSize">Size.</param>
        /// <param name="oValue">Parameter Value.</param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, object oValue)
        {
            this._dataProvider.AddParameter(sParameterName, eDataType, iSize, bNullValue, oValue);
        }

        /// <summary>
        /// Add parameter to data provider
        /// </summary>
        /// <param name="parameter">Parameter to add</param>
        public void AddParameter(IParameter parameter)
        {
            this._dataProvider.AddParameter(parameter);
        }

        /// <summary>
        /// Runs the query.
        /// </summary>
        /// <param name="sQuery">The s query.</param>
        /// <param name="sTableName">Name of the s table.</param>
        /// <returns>DataSet result.</returns>
        public DataSet RunQuery(string sQuery, string sTableName)
        {
            // Stays null if reading the parameters throws, and the fallback's ForEach would then
            // throw as well.
            List<IParameter> parameterList = null;
            try
            {
                // The parameters are copied before the query runs, so the same parameters can be
                // replayed on the main database if the query fails.
                parameterList = AssignParameters(this._dataProvider.Parameters);
                return this._dataProvider.RunQuery(sQuery, sTableName);
            }
            catch (Exception)
            {
                // Any failure, whether a connection or a query error, runs the same query once
                // against the default configuration. A second failure propagates to the caller.
                using (IDataProvider defaultDataProvider = SetDefaultDataProviderWithOldParameters(parameterList))
                    return defaultDataProvider.RunQuery(sQuery, sTableName);
            }
        }

        public DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs)
        {
            List<IParameter> parameterList = null;
            try
            {
                parameterList = AssignParameters(this._dataProvider.Parameters);
                return this._dataProvider.RunQuery(sQuery, sTableName, bFillSchema, oDs);
            }
            catch
            {
                // Same fallback as RunQuery: the query is retried on the default database with the
                // copied parameters.
                using (IDataProvider defaultDataProvider = SetDefaultDataProviderWithOldParameters(parameterList))
                    return defaultDataProvider.RunQuery(sQuery, sTableName, bFillSchema, oDs);
            }
        }

        /// <summary>
        /// Runs the query scalar.
        /// </summary>
        /// <param name="sQuery">The s query.</param>
        /// <returns>Object result.</returns>
        public object RunQueryScalar(string sQuery)
        {
            List<IParameter> parameterList = null;
            try
            {
                parameterList = AssignParameters(this._dataProvider.Parameters);
                return this._dataProvider.RunQueryScalar(sQuery);
            }
            catch
            {
                // The retry provider is disposed after the scalar is read; the primary provider
                // stays open until Dispose.
                using (IDataProvider defaultDataProvider = SetDefaultDataProviderWithOldParameters(parameterList))
                    return defaultDataProvider.RunQueryScalar(sQuery);
            }
        }

        /// <summary>
        /// Clear parameters.
        /// </summary>
        public void ClearParameters()
        {
            this._dataProvider.ClearParameters();
        }

        /// <summary>
        /// Get Data Provider.
        /// </summary>
        /// <returns>Data provider.</returns>
        public IDataProvider GetDataProvider()
        {
            return this._dataProvider;
        }

        public IDatabaseConstants GetDataBaseProperties()
        {
            return this._dataProvider.DatabaseProperties;
        }

        public CConfiguration GetDataBaseConfiguration()
        {
            return this._dataProvider.DatabaseConfiguration;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            this._dataProvider.Dispose();
        }

        /// <summary>
        /// Gets the database configuration.
        /// </summary>
        /// <value>The database configuration.</value>
        public CConfiguration DatabaseConfiguration
        {
            get { return this._dataProvider.DatabaseConfiguration; }
        }

        /// <summary>
        /// Gets the database properties.
        /// </summary>
        /// <value>The database properties.</value>
        public IDatabaseConstants DatabaseProperties
        {
            get { return this._dataProvider.DatabaseProperties; }
        }

        #region Helper Methods

        /// <summary>
        /// Shallow copy: the list is new, but each IParameter object is the same one the primary
        /// provider holds.
        /// </summary>
        private List<IParameter> AssignParameters(List<IParameter> dataProviderParameters)
        {
            List<IParameter> parameterList = new List<IParameter>();

            for (int i = 0; i < dataProviderParameters.Count; i++)
            {
                IParameter oldDB = dataProviderParameters[i];
                parameterList.Add(oldDB);
            }
            return parameterList;
        }

        /// <summary>
        /// A new provider on the default configuration is returned. The caller must dispose it.
        /// </summary>
        private IDataProvider SetDefaultDataProviderWithOldParameters(List<IParameter> parameters)
        {
            var defaultDataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(this._defaultConfiguration);
            parameters.ForEach(x => defaultDataProvider.AddParameter(x));
            return defaultDataProvider;
        }

        #endregion
    }
}
