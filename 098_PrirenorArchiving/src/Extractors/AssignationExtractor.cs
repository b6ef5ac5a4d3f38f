/*
 * Builds the archived assignation log of one case as JSON and deletes those log rows for a set of
 * cases. Extract asks GetData for the AssignationLog table, and GetData records that table's name
 * in _assignationlog. GetJsonData then reads the table by that name, so GetData must run first for
 * each case. Every row becomes one object in an array held under the LogName key, and the builder
 * overload passes the resulting string to AddCaseInfo.
 */
using Prirenor.Archiving.Data;
using Prirenor.Archiving.DateService;
using Prirenor.Archiving.UserDataSource;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.UtilCommon;

namespace Prirenor.Archiving.Extractors
{
    internal class AssignationExtractor : IExtractor
    {
        public string LogName
        {
            get
            {
                return "AssignationList";
            }
        }

        public string Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id)
        {
            using (DataSet data = GetData(source, id))
            {
                // The cast holds because GetJsonData always returns the JObject it builds.
                JObject jsonData = (JObject)GetJsonData(data);
                return jsonData.ToString();
            }
        }

        private JToken GetJsonData(DataSet data)
        {
            JObject jAssignationLog = new JObject();
            JArray loggerData = new JArray();
            foreach (DataRow row in data.Tables[_assignationlog].Rows)
            {
                JObject assigLog = new JObject();

                // Row values are copied into the JSON as the data source typed them; only the
                // entry date goes through ConvertDate, which yields null for a null or DBNull
                // date.
                assigLog.Add(new JProperty("idAssigLog", row["idAssigLog"]));
                //Add idWorkFlow property
                assigLog.Add(new JProperty("Workflow", row["idWorkflow"]));
                //Add idTask property
                assigLog.Add(new JProperty("Task", row["idTask"]));
                //Add idWorkItem property
                assigLog.Add(new JProperty("WorkItem", row["idWorkItem"]));
                //Add idUser property
                assigLog.Add(new JProperty("User", row["idUser"]));
                //Add Date property
                assigLog.Add(new JProperty("Date", ExtractionServiceHelper.ConvertDate(row["alEntryDate"])));

                // Type is always present: when UtilCommons.IsNull reports idAssignationLogType as
                // null it stays an empty object {}, otherwise it carries Id and Name.
                JObject assigLogType = new JObject();
                if (!UtilCommons.IsNull(row["idAssignationLogType"]))
                {
                    //Add idAssignationLogType property
                    assigLogType.Add(new JProperty("Id", row["idAssignationLogType"]));
                    //Add Name property
                    assigLogType.Add(new JProperty("Name", row["Name"]));
                }
                //Add Type property
                assigLog.Add(new JProperty("Type", assigLogType));
                loggerData.Add(assigLog);
            }

            // With no rows the result is still {"AssignationList": []}.
            jAssignationLog.Add(new JProperty(LogName, loggerData));

            return jAssignationLog;
        }

        private DataSet GetData(IArchivingDataSourceFactory source, CaseInfo idCase)
        {
            DataSet dataSet = null;
            try
            {
                dataSet = new DataSet();
                LogData assiglogs = source.GetData(EDataSourceTable.AssignationLog, idCase);
                dataSet.Tables.Add(assiglogs.Data);
                // Keeps the table name reported by the source so that GetJsonData looks up the
                // same table; the field's initial value would only be read if GetJsonData ran
                // without a prior GetData.
                _assignationlog = assiglogs.TableName;
               
                return dataSet;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (dataSet != null)
                {
                    dataSet.Dispose();
                }
            }
        }

        public void Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id, IJsonBuilder builder)
        {
            builder.AddCaseInfo(Extract(source, userSource, id));
        }

        public void Delete(IArchivingDataSourceFactory source, IEnumerable<CaseInfo> cases)
        {
            source.DeleteData(EDataSourceTable.AssignationLog, cases);
        }

        private string _assignationlog = "ASSIGNATIONLOG";
    }
}
