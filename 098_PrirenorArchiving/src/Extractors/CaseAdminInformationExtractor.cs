using Prirenor.Archiving.Data;
using Prirenor.Archiving.DateService;
using Prirenor.Archiving.UserDataSource;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prirenor.Archiving.Extractors
{
    internal class CaseAdminInformationExtractor : IExtractor
    {
        public string LogName
        {
            get 
            {
                return "CaseAdminInformationList";
            }
        }

        /// <summary>
        /// Extract method for the case admin negotiation that are in the datalog
        /// </summary>
        /// <param name="source"></param>
        /// <param name="userSource"></param>
        /// <param name="id"></param>
        /// <returns>returns a json object with the case admin log</returns>
        public string Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id)
        {
            // When there are no abort reasons, an empty string is returned rather than "{}".
            string outputJson = string.Empty;
            using (DataSet data = GetData(source, id))
            {
                JObject jdata = GetJSonData(data, userSource);
              
                // HasValues is false for the empty object that GetJSonData returns when there are
                // no rows.
                if (jdata.HasValues)
                {
                    outputJson = jdata.ToString();
                }
            }
            return outputJson;
        }

        /// <summary>
        /// Gets all the abort reason info and fills a dataset with it
        /// </summary>
        /// <param name="source"></param>
        /// <param name="idCase"></param>
        /// <returns>Returns a dataset filled with the case admin negotiations</returns>
        private DataSet GetData(IArchivingDataSourceFactory source, CaseInfo idCase)
        {
            DataSet dataSet = null;
            try
            {
                dataSet = new DataSet();                
                LogData Abortlog = source.GetData(EDataSourceTable.CaseAbortReasonLog, idCase);
                dataSet.Tables.Add(Abortlog.Data);
                // The table name is stored here so GetJSonData and CreateAbortReason read the same
                // table.
                _abortreason = Abortlog.TableName;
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

        /// <summary>
        /// Retrieves the respective information from the data set
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns>Returns a json object generated using the dataset</returns>
        private JObject GetJSonData(DataSet dataSet, IUserLocator userData)
        {
            // LogName is written only when at least one abort reason exists.
            if (dataSet.Tables[_abortreason].Rows.Count > 0)
            {
                return new JObject(new JProperty(LogName, CreateAbortReason(dataSet, userData))); 
            }
            return new JObject();
        }

        /// <summary>
        /// Creates the property "AbortReason" and adds it to an Array
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        private JContainer CreateAbortReason(DataSet dataSet, IUserLocator userData)
        {
            JArray abortReason = new JArray();
            foreach (DataRow item in dataSet.Tables[_abortreason].Rows)
            {
                JObject abortReasonInfo = CreateAbortReasonInfo(dataSet, userData, item);
                abortReason.Add(abortReasonInfo);
            }

           abortReason = new JArray(dataSet.Tables[_abortreason].Rows
                            .Cast<DataRow>()
                            .Select(row => CreateAbortReasonInfo(dataSet,userData, row)));

            return abortReason;
        }

        private JObject CreateAbortReasonInfo(DataSet dataSet, IUserLocator userData, DataRow row)
        {
            // Date is null when PrirenorLogDate is DBNull. AbortReason is copied raw.
            var response = new JObject(new JProperty("Date", ExtractionServiceHelper.ConvertDate(row["PrirenorLogDate"])),
                                new JProperty("AbortReason", row["AbortReason"]),
                                new JProperty("User", CreateUser(row, userData))
                                );
            return response;
        }

        private JObject CreateUser(DataRow row, IUserLocator userData)
        {
            // int.Parse throws on DBNull, so each abort row needs idUser.
            int user = int.Parse(row["idUser"].ToString());
            var curUser = userData.GetUserInfo(user);
            return ExtractionServiceHelper.CreateShortUser(curUser.Id.ToString(), curUser.FullName);
        }

        public void Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id, IJsonBuilder builder)
        {
            builder.AddCaseInfo(Extract(source, userSource, id));
        }

        public void Delete(IArchivingDataSourceFactory source, IEnumerable<CaseInfo> cases)
        {
            source.DeleteData(EDataSourceTable.CaseAbortReasonLog, cases);
        }

        private string _abortreason = "ABORTREASON";
    }
}
