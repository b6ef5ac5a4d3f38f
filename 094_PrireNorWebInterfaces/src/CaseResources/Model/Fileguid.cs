/*
 * File case resource with its user as a Guid, mirrored by File with an int id. Parse builds one
 * from a File: the explicit cast copies every shared field, then the int user id is mapped to a
 * Guid. CreateCaseResource emits a FILE BACaseResource.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.CaseResources;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using System;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class FileGuid : ICaseResource
    {
        [JsonProperty("tags", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Tags { get; set; }

        [JsonProperty("guid")]
        public string Guid { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("attachment")]
        public Attachment Attachment { get; set; }

        [JsonProperty("date")]
        public long Date { get; set; }

        [JsonProperty("user")]
        public Guid? User { get; set; }

        [JsonProperty("globalParent")]
        public string GlobalParent { get; set; }

        [JsonIgnore]
        public string Content { get; set; }

        public BACaseResource CreateCaseResource()
        {
            // Throws through Guid.Parse if Guid is null or not a GUID. GlobalParent stays a
            // string, and no parent GUID is passed.
            return new BACaseResource(System.Guid.Parse(Guid), (int)CaseResourceType.FILE, Content, Date,
                    GlobalParent, null, false);
        }

        /// <summary>
        /// User is left unset for Parse to fill. The Attachment and Tags references are shared, not
        /// copied.
        /// </summary>
        public static explicit operator FileGuid(File file)
        {
            var fileGuid = new FileGuid();
            fileGuid.Tags = file.Tags;
            fileGuid.Guid = file.Guid;
            fileGuid.Description = file.Description;
            fileGuid.Name = file.Name;
            fileGuid.Attachment = file.Attachment;
            fileGuid.Date = file.Date;
            fileGuid.GlobalParent = file.GlobalParent;
            fileGuid.Content = file.Content;
            return fileGuid;
        }

        public static FileGuid Parse(File file, Func<int, System.Guid> TransformIdToGuid)
        {
            var fileGuid = (FileGuid)file;
            // file.User must have a value, or Value throws InvalidOperationException.
            fileGuid.User = TransformIdToGuid(file.User.Value);
            return fileGuid;
        }
    }
}
