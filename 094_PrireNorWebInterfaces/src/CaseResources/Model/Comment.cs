/*
 * Comment case resource that keeps its user as an int id; CommentGuid carries the same fields with
 * the user as a Guid. Parse copies the shared fields through the explicit cast, then maps the user
 * with the caller's function. CreateCaseResource turns the comment into a COMMENT BACaseResource.
 */
using Prirenor.BusinessEntities.CaseResources;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class Comment : ICaseResource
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
        public int? User { get; set; }

        [JsonIgnore]
        public string Content { get; set; }

        public BACaseResource CreateCaseResource()
        {
            // Guid and Parent must both be valid GUID strings, because Guid.Parse throws on null
            // or malformed input. The Content value, not Text, is what goes into the resource.
            return new BACaseResource(System.Guid.Parse(Guid), (int)CaseResourceType.COMMENT, Content, Date,
                    string.Empty, System.Guid.Parse(Parent), false);
        }

        /// <summary>
        /// Copies every field except User, whose type differs. The Attachments list is shared with
        /// the source, not cloned.
        /// </summary>
        public static explicit operator Comment(CommentGuid comment)
        {
            var commentId = new Comment();
            commentId.Guid = comment.Guid;
            commentId.Text = comment.Text;
            commentId.Parent = comment.Parent;
            commentId.Attachments = comment.Attachments;
            commentId.Content = comment.Content;
            commentId.Date = comment.Date;
            return commentId;
        }

        public static Comment Parse(CommentGuid commentGuid, Func<System.Guid, int> TransformGuidToId)
        {
            var commentId = (Comment)commentGuid;
            // The source User must be set: reading Value on a null Guid? throws
            // InvalidOperationException.
            commentId.User = TransformGuidToId(commentGuid.User.Value);
            return commentId;
        }
    }
}
