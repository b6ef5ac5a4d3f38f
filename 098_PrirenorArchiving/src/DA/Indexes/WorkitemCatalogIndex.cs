/*
 * Indexes a case's workitems in a WorkitemCatalogIndex table. Each save reads IdCase and every
 * Workitems.*.IdWorkitem from the JSON, then inserts one row per workitem linking it to the case
 * and the catalog id. Queries take a case Guid and return the catalog ids stored for it; the
 * integer overload throws. A missing IdCase or an empty workitem list throws before any row is
 * written.
 */
using Prirenor.Archiving.QueryObjects;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Archiving.DA.Json;

namespace Prirenor.Archiving.DA.Indexes
{
    class WorkitemCatalogIndex : ICatalogIndex
    {
        public void SaveReferences(IDataProvider catalogProvider, Guid idCatalog, string jsonCase)
        {
            Guid idCase;
            List<long> idWorkitems;

            GetCaseInfo(jsonCase, out idCase, out idWorkitems);

            foreach (var idWorkitem in idWorkitems)
            {
                SaveCatalogEntry(catalogProvider, idWorkitem, idCase, idCatalog);
            }            
        }

        public List<Guid> Query(IDataProvider catalogProvider, int indexId)
        {
            throw new Exception("WorkitemCatalogIndex doesn't implement this method");
        }

        public List<Guid> Query(IDataProvider catalogProvider, Guid indexId)
        {
            return GetArchivedWorkitems(catalogProvider, indexId);            
        }

        private void GetCaseInfo(string json, out Guid idCase, out List<long> idWorkitems)
        {
            idWorkitems = new List<long>();
            var jObject = JObject.Parse(json);
            var token = JsonUtil.SelectToken(jObject, "$.IdCase");

            if (token != null)
            {
                // The token text may carry surrounding quotes, which are trimmed before the Guid
                // is parsed.
                idCase = new Guid(token.ToString().Trim('"'));
            }
            else
            {
                throw new ArchivingException("Not found idCase in JSON");
            }

            // The wildcard takes IdWorkitem from every child of Workitems, whether Workitems is an
            // object or an array.
            var workitems = JsonUtil.SelectTokens(jObject, "$.Workitems.*.IdWorkitem");
            if (workitems != null && workitems.Count > 0)
            {
                foreach (var item in workitems)
                {
                    // The value goes through ToString, so numbers and numeric strings both
                    // convert; non-numeric text throws FormatException.
                    idWorkitems.Add(Convert.ToInt64(item.ToString()));
                }
            }
            else
            {
                throw new ArchivingException(string.Concat("Not found any workitem associated to case with id ", idCase));
            }
        }

        private void SaveCatalogEntry(IDataProvider dataProvider, long idWorkitem, Guid idCase, Guid catalogId)
        {            
            dataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
            dataProvider.AddParameter("@idCase", EDataType.Guid, 16, idCase);
            dataProvider.AddParameter("@catalogId", EDataType.Guid, 16, catalogId);

            dataProvider.RunQueryScalar("INSERT INTO WorkitemCatalogIndex (idWorkitem, idCase, catalogId) VALUES (@idWorkitem, @idCase, @catalogId)");
            // Parameters are cleared after each insert, so the next workitem's insert starts from
            // an empty parameter set.
            dataProvider.ClearParameters();
        }

        private static List<Guid> GetArchivedWorkitems(IDataProvider catalogProvider, Guid idCase)
        {            
            catalogProvider.AddParameter("@idCase", EDataType.Guid, 16, idCase);
            using (var result = new DataSet())
            {
                catalogProvider.RunQuery("SELECT catalogId FROM WorkitemCatalogIndex WHERE idCase = @idCase", "CATALOGIDLIST", false, result);
                var guidsList = new List<Guid>();
                foreach (DataRow item in result.Tables[0].Rows)
                {
                    // Each catalogId cell is turned back into a Guid through its string form.
                    guidsList.Add(new Guid(item["catalogId"].ToString()));
                }

                return guidsList;
            }
        }

    }
}
