/*
 * Comment case resource that keeps its user as a Guid; Comment mirrors it with an int user id.
 * Parse builds one from a Comment by copying the shared fields through the explicit cast, then
 * mapping the int id with the caller's function. CreateCaseResource emits a COMMENT
 * BACaseResource.
 */
using Prirenor.BusinessEntities.CaseResources;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class CommentGuid : ICaseResource
    {
        [JsonProperty("guid")]
        public string Guid { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("parent")]
        public string Parent { get; set; }

        [JsonProperty("attachments", NullValueHandling = NullValueHandling.Ignore)]
        public List<Attachment> Attachments { get; set; }

        [JsonProperty("date")]
        public long Date { get; set; }

        [JsonProperty("user")]
        public Guid? User { get; set; }

        [JsonIgnore]
        public string Content { get; set; }

        public BACaseResource CreateCaseResource()
        {
            // Guid and Parent must both parse as GUIDs, or Guid.Parse throws. Content, not Text,
            // is stored in the resource.
            return new BACaseResource(System.Guid.Parse(Guid), (int)CaseResourceType.COMMENT, Content, Date,
                    string.Empty, System.Guid.Parse(Parent), false);
        }

        /// <summary>
        /// Copies all fields except User, which Parse fills. The Attachments list reference is
        /// shared, not cloned.
        /// </summary>
        public static explicit operator CommentGuid(Comment comment)
        {
            var commentGuid = new CommentGuid();
            commentGuid.Guid = comment.Guid;
            commentGuid.Text = comment.Text;
            commentGuid.Parent = comment.Parent;
            commentGuid.Attachments = comment.Attachments;
            commentGuid.Content = comment.Content;
            commentGuid.Date = comment.Date;
            return commentGuid;
        }

        public static CommentGuid Parse(Comment comment, Func<int, System.Guid> TransformIdToGuid)
        {
            var commentGuid = (CommentGuid)comment;
            // Requires comment.User to be set; Value on a null int? throws
            // InvalidOperationException.
            commentGuid.User = TransformIdToGuid(comment.User.Value);
            return commentGuid;
        }
    }
}
