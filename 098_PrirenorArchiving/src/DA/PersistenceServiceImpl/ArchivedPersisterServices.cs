/*
 * Stores archived case JSON in a database and reads it back. Save validates the JSON and starts a
 * transaction. It then writes index rows through each registered ICatalogIndex and replaces the
 * case's CatalogData row with the JSON as compressed or UTF-8 bytes; any failure rolls back and
 * rethrows. Load fetches one case by id. QueryIndex asks an index for catalog ids and loads every
 * matching row. Both decode through PersisterUtil, and each step opens its own data provider from
 * the configured database settings.
 */
using Prirenor.Archiving.Helpers;
using Prirenor.Archiving.DA.CatalogServices;
using Prirenor.Archiving.DA.Indexes;
using Prirenor.Archiving.QueryObjects;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.Archiving.DA.Json;

namespace Prirenor.Archiving.DA.PersistenceServiceImpl
{
    public class ArchivedPersisterServices : IArchivedPersisterServices
    {
        /// <summary>
        /// Only UserCatalogIndex is registered, so Save writes user references and no other index.
        /// </summary>
        private readonly List<ICatalogIndex> _indexes;
        private readonly IValidatorServices _validator;
        private readonly ArchivingPersistenceDatabase _configuration;

        public ArchivedPersisterServices(IArchivingPersistenceObject configuration)
        {
            _validator = new ValidatorServicesImpl.ValidatorServices();
            _indexes =
                new List<ICatalogIndex>(new ICatalogIndex[] { new UserCatalogIndex() });
            // The configuration must be database-based; a file configuration throws
            // InvalidCastException here.
            _configuration = (ArchivingPersistenceDatabase)configuration;
        }

        public void Save(string json)
        {
            if (!_validator.Validate(json))
            {
                throw new Exception("JSON not valid");
            }

            var transaction = new TransactionObject(_configuration.ArchivingDBConfiguration);
            try
            {
                transaction.StartTransaction();

                // The case's IdCase Guid serves as the catalog id for both the index rows and the
                // CatalogData row.
                var idCase = GetCaseId(json);

                foreach (var item in _indexes)
                {
                    // Each index gets its own provider, which is disposed once its references are
                    // written.
                    using (var indexProvider = GetArchivingProvider())
                    {
                        item.SaveReferences(indexProvider, idCase, json);
                    }
                }

                var data = BuildCatalogEntry(json);
                SaveCaseInfo(idCase, data);

                // Committed only when every step above succeeded; failures roll back in the catch.
                transaction.CommitTransaction();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                // throw ex rethrows the same exception object but resets its stack trace to this
                // line.
                throw ex;
            }
        }

        public bool Load(Guid idcase, out string jsonLoaded)
        {
            // The id is formatted straight into the SQL text; a Guid's string form holds only hex
            // digits and dashes.
            const string QUERY_FORMAT = "SELECT catalogData FROM CatalogData CD WHERE catalogId = '{0}'";
            Boolean read = false;
            using (var archivingProvider = this.GetArchivingProvider())
            {
                System.Data.DataTable dataTable = null;
                jsonLoaded = null;
                var query = string.Format(QUERY_FORMAT, idcase);
                try
                {
                    // If several rows share the id, only the first is read.
                    dataTable = archivingProvider.RunQuery(query, "CATALOGDATA").Tables[0];
                    if (dataTable.Rows.Count > 0)
                    {
                        jsonLoaded = GetCatalogJson(dataTable.Rows[0]);
                        read = true;
                    }
                }
                catch (Exception)
                {
                    // Any query failure is reported as this one archiving exception, and the
                    // original exception is discarded.
                    throw new ArchivingException(CResources.GetResourceString("Archiving_DataSourceNotFound", "Unable to get Log information, Cannot found archiving datasource"));
                }
                finally
                {
                    dataTable?.Dispose();
                }
            }

            return read;
        }

        public bool QueryIndex(ICatalogIndex catalogIndex, int id, out List<string> jsonLoaded)
        {
            using (var archivingProvider = this.GetArchivingProvider())
            {
                jsonLoaded = new List<string>();
                var catalog = catalogIndex.Query(archivingProvider, id);
                // With no catalog ids the IN list would be empty, so returning early avoids
                // building an invalid query.
                if (catalog == null || catalog.Count == 0)
                {
                    return false;
                }
                // ConvertToArray produces a quoted, comma-separated list, so ids A and B give
                // 'A','B'.
                var lista = $"SELECT catalogData FROM CatalogData WHERE catalogId IN ({ConvertToArray(catalog)})";
                var table = archivingProvider.RunQuery(lista, "CATALOGDATA").Tables[0];
                foreach (DataRow item in table.Rows)
                {
                    jsonLoaded.Add(GetCatalogJson(item));
                }

                return true;
            }
        }

        /// <summary>
        /// A new provider is created on every call, and the caller owns and disposes it.
        /// </summary>
        public IDataProvider GetArchivingProvider() => CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration.ArchivingDBConfiguration);
        
        private ICatalogEntry BuildCatalogEntry(string json)
        {
            if (_configuration.CompressData)
            {
                // Compressed bytes are stored unchanged; on load PersisterUtil recognizes them by
                // their zip header.
                return new CatalogEntry(PrireNor.Commons.Compression.CompressString(json, _configuration.TextEncoding));
            }
            else
            {
                // Uncompressed JSON is stored as UTF-8 whatever TextEncoding is, matching the
                // UTF-8 decoding on load.
                return new StringCatalogEntry(json);
            }
        }

        private string GetCatalogJson(DataRow row)
        {
            var data = (byte[])row["catalogData"];
            return PersisterUtil.GetCatalogJsonInner(data, _configuration);
        }

        private void SaveCaseInfo(Guid catalogId, ICatalogEntry data)
        {
            using (IDataProvider archivingProvider = GetArchivingProvider())
            {
                archivingProvider.AddParameter("@catalogId", EDataType.Guid, 0, catalogId);
                // Deleting first makes a repeated save of the same case replace its row instead of
                // adding a second one.
                archivingProvider.ExecuteQuery("DELETE FROM CatalogData WHERE catalogId = @catalogId");
                archivingProvider.AddParameter("@catalogId", EDataType.Guid, 0, catalogId);
                archivingProvider.AddParameter("@catalogData", EDataType.Image, data.Size, data.IsNull(), data.Value);
                archivingProvider.ExecuteQuery("INSERT INTO CatalogData (catalogId, catalogData) VALUES (@catalogId, @catalogData)");
                archivingProvider.ClearParameters();
            }
        }

        private static string ConvertToArray(List<Guid> guidList)
        {
            var builder = new StringBuilder();
            foreach (var element in guidList)
            {
                builder.Append("'" + element.ToString() + "',");
            }
            // Drops the trailing comma. The list must be non-empty or ToString throws, and
            // QueryIndex makes sure it is.
            return builder.ToString(0, builder.Length - 1);
        }

        private Guid GetCaseId(string json)
        {
            Guid result;
            var token = (JToken)JsonUtil.SelectToken(JObject.Parse(json), "$.IdCase");
            if (token != null)
            {
                // Surrounding quotes on the token text are trimmed before the Guid is parsed.
                result = new Guid(token.ToString().Trim('"'));
            }
            else
            {
                throw new ArchivingException("Not found idCase in JSON");
            }
            return result;
        }
    }
}
