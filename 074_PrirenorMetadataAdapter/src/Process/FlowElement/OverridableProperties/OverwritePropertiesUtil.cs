/*
 * Reads the stored sendAlarms flag of one task straight from the TASK table, treating a database
 * NULL as 0 and so as false.
 */
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.OverridableProperties
{
    class OverwritePropertiesUtil : IOverwritePropertiesUtil
    {
        public bool GetStatusSendAlarmByIdTask(int idTask)
        {
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string alarmsNullStatus;
                // Oracle uses NVL, so the null-replacing function name is picked from the provider
                // type; every other provider gets ISNULL.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    alarmsNullStatus = "NVL";
                }
                else
                {
                    alarmsNullStatus = "ISNULL";
                }
                var querySent = string.Format("select {0}(TASK.sendAlarms, 0) ", alarmsNullStatus);
                querySent += "from TASK where TASK.idTask = @idTask";
                dataProvider.AddParameter("@idTask", idTask);
                // The parameter is added before the query runs; the provider is disposed when the
                // using block ends, after the scalar has been read and converted.
                return Convert.ToBoolean(dataProvider.RunQueryScalar(querySent));
            }
        }
    }
}
