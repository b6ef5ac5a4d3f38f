/*
 * Discussion case resource carrying its user as a Guid, mirrored by Discussion with an int id.
 * Parse fills it from a Discussion: the explicit cast copies every shared field, then the user id
 * is mapped to a Guid. CreateCaseResource produces a DISCUSSION BACaseResource.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.CaseResources;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class DiscussionGuid : ICaseResource
    {
        [JsonProperty("tags", NullValueHandling = NullValueHandling.Ignore)]
        public List<TagLabel> Tags { get; set; }

        [JsonProperty("guid")]
        public string Guid { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("attachments", NullValueHandling = NullValueHandling.Ignore)]
        public List<Attachment> Attachments { get; set; }

        [JsonProperty("date")]
        public long Date { get; set; }

        [JsonProperty("user")]
        public Guid? User { get; set; }

        [JsonProperty("general")]
        public bool General { get; set; }

        [JsonProperty("globalParent")]
        public string GlobalParent { get; set; }

        [JsonIgnore]
        public string Content { get; set; }

        public BACaseResource CreateCaseResource()
        {
            // Guid must parse as a GUID or Guid.Parse throws. GlobalParent is passed as a string,
            // and no parent GUID is given.
            return new BACaseResource(System.Guid.Parse(Guid), (int)CaseResourceType.DISCUSSION, Content, Date,
                    GlobalParent, null, false);
        }

        /// <summary>
        /// User is not copied here, and Tags and Attachments are the same list instances as in the
        /// source.
        /// </summary>
        public static explicit operator DiscussionGuid(Discussion discusion)
        {
            var discussionGuid = new DiscussionGuid();
            discussionGuid.Tags = discusion.Tags;
            discussionGuid.Guid = discusion.Guid;
            discussionGuid.Description = discusion.Description;
            discussionGuid.Name = discusion.Name;
            discussionGuid.Attachments = discusion.Attachments;
            discussionGuid.Date = discusion.Date;
            discussionGuid.General = discusion.General;
            discussionGuid.GlobalParent = discusion.GlobalParent;
            discussionGuid.Content = discusion.Content;
            return discussionGuid;
        }

        public static DiscussionGuid Parse(Discussion discussion, Func<int, System.Guid> TransformIdToGuid)
        {
            var discussionGuid = (DiscussionGuid)discussion;
            // Unlike the comment and file conversions, a discussion with no user does not throw:
            // User is simply left null.
            if (discussion.User.HasValue)
            {
                discussionGuid.User = TransformIdToGuid(discussion.User.Value);
            }
            return discussionGuid;
        }
    }
}
