/*
 * Discussion case resource with tags, name, description, attachments and an int user id;
 * DiscussionGuid holds the same data with a Guid user. Parse converts from DiscussionGuid in two
 * steps: the explicit cast copies every shared field, then the user is mapped through the supplied
 * function. CreateCaseResource emits a DISCUSSION BACaseResource.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.CaseResources;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using System;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class Discussion : ICaseResource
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
        public int? User { get; set; }

        [JsonProperty("general")]
        public bool General { get; set; }

        [JsonProperty("globalParent")]
        public string GlobalParent { get; set; }

        [JsonIgnore]
        public string Content { get; set; }

        public BACaseResource CreateCaseResource()
        {
            // Only Guid is parsed here, so it must be a valid GUID string. GlobalParent is passed
            // through as a raw string, and the parent GUID argument is null. This differs from
            // comments, which parse a Parent.
            return new BACaseResource(System.Guid.Parse(Guid), (int)CaseResourceType.DISCUSSION, Content, Date,
                    GlobalParent, null, false);
        }

        /// <summary>
        /// Copies every field except User, whose type differs. The Tags and Attachments lists are
        /// shared with the source, not cloned, so editing one object's list changes the other's.
        /// </summary>
        public static explicit operator Discussion(DiscussionGuid discusionGuid)
        {
            var discussion = new Discussion();
            discussion.Tags = discusionGuid.Tags;
            discussion.Guid = discusionGuid.Guid;
            discussion.Description = discusionGuid.Description;
            discussion.Name = discusionGuid.Name;
            discussion.Attachments = discusionGuid.Attachments;
            discussion.Date = discusionGuid.Date;
            discussion.General = discusionGuid.General;
            discussion.GlobalParent = discusionGuid.GlobalParent;
            discussion.Content = discusionGuid.Content;
            return discussion;
        }

        public static Discussion Parse(DiscussionGuid discussionGuid, Func<System.Guid, int> TransformIdToGuid)
        {
            // The cast runs first so that all non-user fields are already in place before the user
            // id is resolved.
            var discussion = (Discussion)discussionGuid;
            // As in DiscussionGuid.Parse, a missing User stays null here.
            discussion.User = discussionGuid.User.HasValue ? TransformIdToGuid(discussionGuid.User.Value) : (int?)null;
            return discussion;
        }
    }
}
