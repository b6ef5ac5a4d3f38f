/*
 * Turns XML text into objects of a given type, and finds an entity instance from a JSON business
 * key. DeserializeXML encodes the string as UTF-8, reads it with DTD processing ignored and no
 * resolver, and hands the reader to XmlSerializer; any failure becomes an ApplicationException
 * that carries the input. GetEntityByBusinessKey copies each key property into a string dictionary
 * and passes it with the entity id to BACEntityManagerUtil.GetEntityInstanceFromBusinessKey, which
 * throws unless exactly one instance matches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;

using PrireNor.EntityManager;
using System.Xml;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.Util
{
    public class SerializationUtil
    {
        /// <summary>
        /// StringToUTF8ByteArray
        /// </summary>
        /// <param name="pXmlString"></param>
        /// <returns></returns>
        public static byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// DeserializeXML
        /// </summary>
        /// <param name="type"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static object DeserializeXML(Type type, string xml)
        {
            object entity = null;

            try
            {
                XmlSerializer xmlSerDoc = new XmlSerializer(type);
                MemoryStream memStream = new MemoryStream(
                    StringToUTF8ByteArray(xml));

                XmlReaderSettings settings = new XmlReaderSettings();

                // Ignoring DTDs and clearing the resolver stop the reader from processing
                // declarations or fetching external resources.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;

                XmlReader xmlReader = XmlReader.Create(memStream, settings);

                entity = xmlSerDoc.Deserialize(xmlReader);
            }
            catch (Exception)
            {
                throw new System.ApplicationException("Unable to parse render XML: " + xml);
            }

            return (entity);
        }

        public static CEntity GetEntityByBusinessKey(JSONObject businessKey)
        {
            // Expects an object shaped like {"idEntity": n, "businessKey": {...}}. Every key value
            // goes through Convert.ToString, so numbers and text alike enter the filter as
            // strings.
            int idEntity = businessKey.getInt("idEntity"); 
            JSONObject businessKeyValue = businessKey.getJSONObject("businessKey"); 

            JSONArray keyProperties = businessKeyValue.names();
            
            Dictionary<string, string> businessKeyValues = new Dictionary<string, string>();
            for (int i = 0; i < keyProperties.Length; i++)
            {
                string attribute = Convert.ToString(keyProperties.get(i));
                object value= businessKeyValue.get(attribute);
                businessKeyValues.Add(attribute, Convert.ToString(value));
            }

            CEntity foundEntity = BACEntityManagerUtil.GetEntityInstanceFromBusinessKey(idEntity, businessKeyValues);

            return foundEntity;
        }
    }
}
