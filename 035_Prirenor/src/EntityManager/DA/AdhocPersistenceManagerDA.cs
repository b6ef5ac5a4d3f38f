/*
 * Stores and reads ad hoc case data and ad hoc entity instances as UTF-16 text in binary columns
 * of WFADHOCCASEDATA and ADHOCENTITYINSTANCE. Every public method opens its own data provider
 * through GetDataProvider and disposes it at the end of the call, so no connection or parameter
 * state is kept between calls. Writes branch on the provider type. On Oracle a plain INSERT or
 * UPDATE sets the key and flag columns, and then a separate blob update writes the data as
 * big-endian UTF-16. Other providers write little-endian UTF-16 in a single statement.
 * GetStringFromBytes reverses the same choice on reads, so each provider reads back exactly what
 * it wrote.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Process.AdHoc;

namespace PrireNor.EntityManager.DA
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class AdhocPersistenceManagerDA : IAdhocPersistenceManagerDA
    {
        /// <summary>
        /// Optional source of the connection settings. When it is null, GetDataProvider falls back
        /// to the default configuration.
        /// </summary>
        private readonly IDataBaseConfigurationProvider _dataBaseConfigurationProvider = null;

        public AdhocPersistenceManagerDA(IDataBaseConfigurationProvider dataBaseConfigurationProvider)
        {
            _dataBaseConfigurationProvider = dataBaseConfigurationProvider;
        }

        /// <summary>
        /// Obtains the case data.
        /// </summary>
        /// <param name="caseId">The case id.</param>
        public string GetCaseData(long caseId)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                dataProvider.AddParameter("@idCase", EDataType.Int, 0, caseId);
                // The table name given to RunQuery is the name used to fetch the result table on
                // the next line.
                DataSet ds = dataProvider.RunQuery("SELECT data FROM WFADHOCCASEDATA WHERE idCase = @idCase", "WFADHOCCASEDATA");
                DataTable resultData = ds.Tables["WFADHOCCASEDATA"];
                string result = null;
                // With no row for the case the method returns null rather than an empty string.
                if (resultData.Rows.Count > 0)
                {
                    result = GetStringFromBytes(dataProvider.ProviderType, (byte[])resultData.Rows[0]["data"]);
                }

                return result;
            }
        }

        /// <summary>
        /// Save the case data.
        /// </summary>
        /// <param name="caseId">The case id.</param>
        /// <param name="data">The data string</param>
        /// <param name="isNew">Indicates if it's a new or existing case.</param>
        public void SaveCaseData(int caseId, string data, bool isNew)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                // These little-endian bytes are only used by the non-Oracle branch. The Oracle
                // branch encodes the text separately as big-endian.
                byte[] bytes = Encoding.Unicode.GetBytes(data);

                dataProvider.AddParameter("@idCase", EDataType.Int, 0, caseId);
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    // On Oracle the row must already exist before the blob update can write DATA
                    // into it, so a new case first gets a row that holds only its id.
                    if (isNew)
                    {
                        dataProvider.RunQueryScalar("INSERT INTO WFADHOCCASEDATA (idCase) VALUES (@idCase)");
                    }

                    // Drops @idCase so that no parameter added for the insert is carried into the
                    // blob update call.
                    dataProvider.ClearParameters();

                    // Locates the row by IDCASE using the case id as a string and streams the text
                    // into DATA as big-endian UTF-16. For example, "A" is written as bytes 00 41,
                    // while the non-Oracle branch writes 41 00.
                    dataProvider.ExecuteBlobUpdateQuery(
                        "WFADHOCCASEDATA",
                        "IDCASE",
                        "DATA",
                        Convert.ToString(caseId),
                        new MemoryStream(Encoding.BigEndianUnicode.GetBytes(data)));
                }
                else
                {
                    // The parameter size is the byte count, not the character count. For example,
                    // a 10-character string gives 20 bytes.
                    dataProvider.AddParameter("@data", EDataType.NText, bytes.Length, bytes);
                    // isNew picks between INSERT and UPDATE. The caller has to know whether the
                    // row already exists.
                    dataProvider.RunQueryScalar(isNew ? "INSERT INTO WFADHOCCASEDATA (idCase, data) VALUES (@idCase, @data)" : "UPDATE WFADHOCCASEDATA SET data = @data WHERE idCase = @idCase");
                }
            }
        }

        /// <summary>
        /// Get an ad hoc entity instance
        /// </summary>
        /// <param name="instanceId">Instance id</param>
        public AdhocEntityInstance GetEntityInstance(Guid instanceId)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                dataProvider.AddParameter("@instanceGuid", EDataType.Guid, 0, instanceId);
                DataSet ds = dataProvider.RunQuery("SELECT data FROM ADHOCENTITYINSTANCE WHERE instanceGuid = @instanceGuid", "ADHOCENTITYINSTANCE");
                DataTable resultData = ds.Tables["ADHOCENTITYINSTANCE"];
                AdhocEntityInstance result = null;
                // No matching row yields null. The disabled flag is not checked here, so a
                // soft-deleted instance is still returned.
                if (resultData.Rows.Count > 0)
                {
                    var dataString = GetStringFromBytes(dataProvider.ProviderType, (byte[])resultData.Rows[0]["data"]);
                    result = new AdhocEntityInstance
                    {
                        Id = instanceId,
                        Data = dataString
                    };
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the entity instances
        /// </summary>
        /// <param name="entityId">Entity id</param>
        public List<AdhocEntityInstance> GetEntityInstances(Guid entityId, bool includeDisabled)
        {
            List<AdhocEntityInstance> result = new List<AdhocEntityInstance>();
            using (IDataProvider dataProvider = GetDataProvider())
            {
                var sql = "SELECT instanceGuid, data FROM ADHOCENTITYINSTANCE WHERE entityGuid = @entityGuid";
                // When disabled rows are excluded, the extra condition filters out the rows that
                // DeleteEntityInstance has flagged.
                if (!includeDisabled)
                {
                    sql += " AND disabled = 0";
                }

                dataProvider.AddParameter("@entityGuid", EDataType.Guid, 0, entityId);
                DataSet ds = dataProvider.RunQuery(sql, "INSTANCE");
                DataTable resultData = ds.Tables["INSTANCE"];
                foreach (DataRow row in resultData.Rows)
                {
                    var dataString = GetStringFromBytes(dataProvider.ProviderType, (byte[])row["data"]);
                    result.Add(new AdhocEntityInstance
                    {
                        Id = Guid.Parse(row["instanceGuid"].ToString()),
                        Data = dataString
                    });
                }

                return result;
            }
        }

        /// <summary>
        /// Save the entity instance
        /// </summary>
        /// <param name="entityId">Entity id</param>
        /// <param name="instance">Instance to save</param>
        public void SaveEntityInstance(Guid entityId, AdhocEntityInstance instance, bool isNew)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                dataProvider.AddParameter("@instanceGuid", EDataType.Guid, 0, instance.Id);
                dataProvider.AddParameter("@entityGuid", EDataType.Guid, 0, entityId);
                dataProvider.AddParameter("@disabled", EDataType.Boolean, 0, instance.Disabled);
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    if (isNew)
                    {
                        dataProvider.RunQueryScalar("INSERT INTO ADHOCENTITYINSTANCE (instanceGuid, entityGuid, disabled) VALUES (@instanceGuid, @entityGuid, @disabled)");
                    }
                    else
                    {
                        // An existing row only needs the disabled flag updated. The @entityGuid
                        // parameter is removed because the UPDATE statement does not reference it.
                        dataProvider.Parameters.Remove(dataProvider.Parameters.FirstOrDefault(param => param.ParameterName.Contains("entityGuid")));
                        dataProvider.RunQueryScalar("UPDATE ADHOCENTITYINSTANCE SET disabled = @disabled WHERE instanceGuid = @instanceGuid");
                    }

                    // Clears the key and flag parameters before the blob update, which keys the
                    // row by INSTANCEGUID on its own.
                    dataProvider.ClearParameters();

                    var memoryDataStream = new MemoryStream(Encoding.BigEndianUnicode.GetBytes(instance.Data));
                    dataProvider.ExecuteBlobUpdateQuery(
                        "ADHOCENTITYINSTANCE",
                        "INSTANCEGUID",
                        "DATA",
                        $"{instance.Id}",
                        memoryDataStream);
                }
                else
                {
                    byte[] bytes = Encoding.Unicode.GetBytes(instance.Data);
                    dataProvider.AddParameter("@data", EDataType.NText, bytes.Length, bytes);
                    // On non-Oracle providers, data and the disabled flag are written together. An
                    // update never changes entityGuid.
                    dataProvider.RunQueryScalar(isNew ? "INSERT INTO ADHOCENTITYINSTANCE (instanceGuid, entityGuid, data, disabled) VALUES (@instanceGuid, @entityGuid, @data, @disabled)" : "UPDATE ADHOCENTITYINSTANCE SET data = @data, disabled = @disabled WHERE instanceGuid = @instanceGuid");
                }
            }
        }

        /// <summary>
        /// Deletes the entity instance
        /// </summary>
        /// <param name="instanceId">Instance id</param>
        public void DeleteEntityInstance(Guid instanceId)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                dataProvider.AddParameter("@instanceGuid", EDataType.Guid, 0, instanceId);
                // This is a soft delete. The row is kept with disabled = 1. GetEntityInstance
                // still finds it, while GetEntityInstances without includeDisabled skips it.
                dataProvider.RunQueryScalar("UPDATE ADHOCENTITYINSTANCE SET disabled = 1 WHERE instanceGuid = @instanceGuid");
            }
        }

        /// <summary>
        /// Gets the data provider
        /// </summary>
        private IDataProvider GetDataProvider()
        {
            var configuration = _dataBaseConfigurationProvider != null ? _dataBaseConfigurationProvider.GetDatabaseConfiguration() : CConfiguration.DefaultConfiguration;
            // A new provider is created on every call. Callers own it and dispose it with using.
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(configuration);
            return dataProvider;
        }

        /// <summary>
        /// Gets the string from the bytes
        /// </summary>
        /// <param name="providerType">Provider type</param>
        /// <param name="dataBytes">Data byte array</param>
        private string GetStringFromBytes(EProviderType providerType, byte[] dataBytes)
        {
            string result;
            // The encoding must match the one used when saving. Oracle data is stored big-endian
            // and other providers store it little-endian, so decoding with the wrong one would
            // swap each byte pair.
            if (providerType == EProviderType.Oracle)
            {
                result = Encoding.BigEndianUnicode.GetString(dataBytes);
            }
            else
            {
                result = Encoding.Unicode.GetString(dataBytes);
            }

            return result;
        }
    }
}
