/*
 * File case resource holding a single attachment, string tags and an int user id; FileGuid mirrors
 * it with a Guid user. Parse converts from FileGuid by casting to copy the shared fields, then
 * resolves the user through the caller's function. CreateCaseResource emits a FILE BACaseResource.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    using Prirenor.BusinessEntities.CaseResources;
    using PrireNor.Web.Interfaces.Rest.Util;
    using Newtonsoft.Json;
    using System;

#pragma warning disable 1591

    public class File : ICaseResource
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
        public int? User { get; set; }

        [JsonProperty("globalParent")]
        public string GlobalParent { get; set; }

        [JsonIgnore]
        public string Content { get; set; }

        public BACaseResource CreateCaseResource()
        {
            // Guid must be a valid GUID string, or Guid.Parse throws. GlobalParent is passed as a
            // plain string, and the parent GUID argument is null.
            return new BACaseResource(System.Guid.Parse(Guid), (int)CaseResourceType.FILE, Content, Date,
                    GlobalParent, null, false);
        }

        /// <summary>
        /// Copies everything except User. The Attachment object and the Tags list are shared with
        /// the source.
        /// </summary>
        public static explicit operator File(FileGuid file)
        {
            var fileId = new File();
            fileId.Tags = file.Tags;
            fileId.Guid = file.Guid;
            fileId.Description = file.Description;
            fileId.Name = file.Name;
            fileId.Attachment = file.Attachment;
            fileId.Date = file.Date;
            fileId.GlobalParent = file.GlobalParent;
            fileId.Content = file.Content;
            return fileId;
        }

        public static File Parse(FileGuid fileGuid, Func<System.Guid, int> TransformIdToGuid)
        {
            var fileId = (File)fileGuid;
            // fileGuid.User must be set; reading Value on a null Guid? throws
            // InvalidOperationException.
            fileId.User = TransformIdToGuid(fileGuid.User.Value);
            return fileId;
        }
    }
}
