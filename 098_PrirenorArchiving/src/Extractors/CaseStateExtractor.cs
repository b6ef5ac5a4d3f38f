/*
 * Turns the case state log of one case into JSON for the archive and removes that log for given
 * cases. Extract calls GetData, which loads the CaseStateLog table and stores its name in
 * _tableName. GetJsonData then reads that table by the stored name, so the two must run in that
 * order. The builder overload hands the JSON string to AddCaseInfo, and Delete asks the source to
 * drop the CaseStateLog rows of the listed cases.
 */
using Prirenor.Archiving.Data;
using Prirenor.Archiving.DateService;
using Prirenor.Archiving.UserDataSource;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Archiving.Extractors
{
    internal class CaseStateExtractor : IExtractor
    {
        //The name of the main property that we are going to use
        public string LogName
        {
            get
            {
                return "CaseStateList";
            }
        }

        /// <summary>
        /// Extract the information related with this log and return it in a formatted string.
        /// </summary>
        /// <returns></returns>
        public string Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id)
        {
             using (DataSet data = GetData(source, id))
            {
                JObject jsonData = GetJsonData(data);
                return jsonData.ToString();
            }
        }

        private DataSet GetData(IArchivingDataSourceFactory source, CaseInfo id)
        {            
            DataSet dataSet = null;
            try
            {
                dataSet = new DataSet();
                LogData statelogs = source.GetData(EDataSourceTable.CaseStateLog, id);
                dataSet.Tables.Add(statelogs.Data);
                // GetJsonData reads the table by this name, so it must match the name under which
                // the table was added to the DataSet.
                _tableName = statelogs.TableName;               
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
        /// Generates a json object with the values to be written in the archived file.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private JObject GetJsonData(DataSet data)
        {
            JArray log = new JArray();
            foreach (DataRow logItem in data.Tables[_tableName].Rows)
            {
                // Each row yields {IdCaseStateLog, State: {Id, Name}, User, Date, Duration}; the
                // state id and csName are nested, while the user stays a raw id.
                var state = new JObject();
                state.Add(new JProperty("Id", logItem["idState"]));
                state.Add(new JProperty("Name", logItem["csName"]));

                var per = new JObject();
                per.Add(new JProperty("IdCaseStateLog", logItem["idCaseStateLog"]));
                per.Add(new JProperty("State", state));
                per.Add(new JProperty("User", logItem["idUser"]));
                // ConvertDate returns null for a null or DBNull entry date; otherwise it passes
                // the parsed DateTime through DateConverterService.
                per.Add(new JProperty("Date", ExtractionServiceHelper.ConvertDate(logItem["cslEntryDate"])));
                per.Add(new JProperty("Duration", logItem["duration"]));
                                
                log.Add(per);
            }

			// A case without state rows still yields {"CaseStateList": []}.
			return new JObject(new JProperty(LogName, log));
        }

        public void Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id, IJsonBuilder builder)
        {
            builder.AddCaseInfo(Extract(source, userSource, id));
        }

        public void Delete(IArchivingDataSourceFactory source, IEnumerable<CaseInfo> cases)
        {
            source.DeleteData(EDataSourceTable.CaseStateLog, cases);            
        }        

        private string _tableName = "CaseStateInfo";
    }
}
