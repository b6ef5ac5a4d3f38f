/*
 * An upload record whose "data" property stores a Guid that points to file content persisted
 * through IFileUploadDA, while the bytes themselves are cached in _data. Setting "data" with a
 * byte array runs the size check and malware scan, persists the bytes under a new Guid, logs the
 * change and stores the Guid. Reading "data" returns the cached bytes or loads them by that Guid.
 */
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using System;

namespace PrireNor.EntityManager.EntityManager.Entities
{
    public class GenericFileUploadRecord : GenericBaseEntity
    {
        private sbyte[] _data;

        public sbyte[] GetData()
        {
            return (sbyte[])GetPropertyValueByName("data");
        }

        public string GetFileName()
        {
            return (string)GetPropertyValueByName("fileName");
        }

        protected override object GetPropertyValueByName(string propertyName)
        {
            // Only "data" is intercepted; every other name, including "fileName", comes from the
            // base entity.
            if (propertyName == "data")
            {
                return getData();
            }
            else
            {
                return base.GetPropertyValueByName(propertyName);
            }
        }

        public override string GetPropertyTypeString(string propertyName)
        {
            switch (propertyName)
            {
                case "fileName":
                    return typeof(String).FullName;
                case "data":
                    return typeof(byte[]).FullName;
                default:
                    throw new Exception("Invalid property name");
            }
        }

        public override void SetPropertyValue(string propertyName, object newValue)
        {
            if (propertyName == "data" && newValue is sbyte[])
            {
                // The byte array is replaced by the Guid from setData, so the history entry and
                // the stored value both hold the Guid, not the bytes. Set "fileName" first so the
                // checks see the real name.
                newValue = setData((sbyte[])newValue);
            }
            // The old value is read before the base setter overwrites it, so the history action
            // records both sides of the change.
            object oldValue = Data.ContainsKey(propertyName) ? Data[propertyName] : null;
            ScopeAction temp = ScopeActionFactory.getSetXPathAdhocEntityAction(getGuidEnt(), getSurrogateKey(), propertyName, newValue, oldValue);
            getHistoryLog().add(temp);

            base.SetPropertyValue(propertyName, newValue);
        }

        private sbyte[] getData()
        {
            // Returns null until both keys exist. Content is fetched only when the cache is null
            // or empty, and the stored id may be a Guid or its string form.
            if (!Data.ContainsKey("fileName") || !Data.ContainsKey("data"))
            {
                return null;
            }
            if (_data == null || _data.Length == 0)
            {
                IFileUploadDA dataAccess = FileUploadDAFactory.getFileUploadDAForLiveProcess();
                Guid id = Data["data"] is Guid ? (Guid)Data["data"] : Guid.Parse(Data["data"].ToString());
                _data = dataAccess.GetContentById(id);
            }
            return _data;
        }

        private Guid setData(sbyte[] data)
        {
            // Each call makes a fresh Guid, so new content is stored under a new id instead of
            // overwriting earlier content.
            Guid id = Guid.NewGuid();

           
            // The size check and malware scan run before persisting, so rejected content is never
            // stored. A missing or null "fileName" value is treated as an empty name.
            string fileName = (Data.ContainsKey("fileName") && Data["fileName"] != null) ? Data["fileName"].ToString() : "";
            FileUploadRecord.VerifyUploadMaxFileSize(data, fileName);
            FileSecurityScan.FileScan(data, fileName);

            IFileUploadDA dataAccess = FileUploadDAFactory.getFileUploadDAForLiveProcess();
            dataAccess.PersistContentFile(id, data, true);
            _data = data;
            return id;
        }
    }
}
