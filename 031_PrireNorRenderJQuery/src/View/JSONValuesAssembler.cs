/*
 * Converts a BusinessKeyVO to a JSON object holding idEntity and a nested businessKey object, and
 * back again. Every key value is written as a string, so a round trip gives back string values
 * whatever their original types.
 */
using System;
using Prirenor.UtilCommon.JSON;
using PrireNor.WFES.Query.Facade;
namespace PrireNor.Render.JQuery.View
{
    public class JSONValuesAssembler
    {

        public Prirenor.UtilCommon.JSON.JSONObject GetJsonValue(BusinessKeyVO businessKey)
        {
            //Se agrega el idEntity
            Prirenor.UtilCommon.JSON.JSONObject oJsonObject = new Prirenor.UtilCommon.JSON.JSONObject();
            oJsonObject.put("idEntity", businessKey.IdEntity);

            //Se agrega el businessKey al objeto json
            Prirenor.UtilCommon.JSON.JSONObject oJSONObjectBK = new Prirenor.UtilCommon.JSON.JSONObject();
            oJsonObject.put("businessKey", oJSONObjectBK);


            foreach (string pKeyName in businessKey.BusinessKeys.Keys)
            {
                object oValue = businessKey.BusinessKeys[pKeyName];
                
                // Convert.ToString turns null into an empty string and formats numbers and dates
                // with the current culture.
                oJSONObjectBK.put(pKeyName, Convert.ToString(oValue));
            }

            return oJsonObject;
        }

        public BusinessKeyVO GetBusinessKeyVO(Prirenor.UtilCommon.JSON.JSONObject jsonObj)
        {
            //Se verifica el valor del idEntity
            int idEntity = jsonObj.getInt("idEntity");

            // The cast throws if "businessKey" holds anything other than a JSONObject.
            Prirenor.UtilCommon.JSON.JSONObject tmpJsonObject = (Prirenor.UtilCommon.JSON.JSONObject)jsonObj.get("businessKey");

            BusinessKeyVO businessKey = new BusinessKeyVO();
            businessKey.IdEntity = idEntity;

            foreach (string key in tmpJsonObject.keys())
            {
                
                // Values come back as strings, which matches what GetJsonValue wrote.
                object KeyValue = tmpJsonObject.getString(key);

                businessKey.BusinessKeys.Add(key, KeyValue);
                 

            }

            return businessKey;
        }

    }
}
