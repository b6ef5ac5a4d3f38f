/*
 * Holds one attachment: its GUID, raw bytes, name and storage type, serialized under fixed
 * lowercase JSON names. Date and IsDeleted are kept out of the JSON. Both value constructors fix
 * Storage to FILESYSTEM, and none of them sets DataAsBase64.
 */
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class Attachment
    {
        public Attachment()
        {

        }

        public Attachment(Guid guid, byte[] data, string name)
        {
            Guid = guid;
            // The byte array is stored by reference, not copied.
            Data = data;
            Storage = StorageType.FILESYSTEM;
            Name = name;
            // Date is stamped with the current UTC time in milliseconds at construction.
            Date = DateTimeHelper.GetCurrentUtcMilliseconds();
            IsDeleted = true;
        }

        public Attachment(Guid guid, byte[] data, string name, long date, bool isDeleted)
        {
            Guid = guid;
            Data = data;
            Storage = StorageType.FILESYSTEM;
            Name = name;
            Date = date;
            IsDeleted = isDeleted;
        }

        [JsonProperty("guid")]
        public Guid Guid { get; set; }

        [JsonProperty("data")]
        public byte[] Data { get; set; }

        [JsonProperty("storage")]
        public StorageType Storage { get; set; }

        [JsonProperty("name")]
        public String Name { get; set; }

        [JsonIgnore]
        public long Date { get; set; }

        [JsonIgnore]
        public bool IsDeleted { get; set; }

        [JsonProperty("dataAsBase64")]
        public string DataAsBase64 { get; set; }
    }
}
