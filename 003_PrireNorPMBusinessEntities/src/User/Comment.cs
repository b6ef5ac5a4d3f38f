using System;
using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json;

namespace PrireNor.PM.BusinessEntities.User
{
    /// <summary>
    /// A user's comment on a model, diagram or element, with its replies.
    /// </summary>
    [Serializable]
    public class Comment : ICloneable
    {
        public Comment()
        {
            Id = Guid.NewGuid();
            Replies = new CommentCollection();
        }

        public Guid Id { get; set; }
        public string Text { get; set; }
        public DateTime Time { get; set; }
        public Guid? ReplyTo { get; set; }
        public Guid? RelatedDiagramId { get; set; }
        public Guid? RelatedElementId { get; set; }
        public string CategoryColor { get; set; }
        public string Link { get; set; }
        public string LinkText { get; set; }
        public CommentCollection Replies { get; set; }

        [JsonIgnore]
        public UserInfo User { get; set; }
        [JsonIgnore]
        public Category Category { get; set; }
        [JsonIgnore]
        public string TimeAgo { get; set; }
        [JsonIgnore]
        public string RelatedElementImage { get; set; }

        public object Clone()
        {
            Comment clone = (Comment)MemberwiseClone();
            clone.Replies = new CommentCollection();
            foreach (Comment reply in Replies)
            {
                clone.Replies.Add((Comment)reply.Clone());
            }
            return clone;
        }
    }

    /// <summary>
    /// Comments, looked up by id.
    /// </summary>
    [Serializable]
    public class CommentCollection : List<Comment>
    {
        public bool Contains(Guid commentId)
        {
            return GetComment(commentId) != null;
        }

        public Comment GetComment(Guid commentId)
        {
            return Find(comment => comment.Id == commentId);
        }

        /// <summary>
        /// The comment with the given id, or null (the comments screens look comments up by id).
        /// </summary>
        public Comment this[Guid commentId]
        {
            get { return GetComment(commentId); }
        }

        public bool Remove(Guid commentId)
        {
            Comment comment = GetComment(commentId);
            return comment != null && Remove(comment);
        }
    }

    /// <summary>
    /// The colours a comment category can have.
    /// </summary>
    public enum CommentCategory
    {
        Red,
        Orange,
        Yellow,
        Green,
        Blue,
        Purple
    }

    /// <summary>
    /// The users of a model.
    /// </summary>
    [Serializable]
    public class UserInfoCollection : List<UserInfo>
    {
        /// <summary>
        /// Gets the user with the given name, or null
        /// </summary>
        public UserInfo this[string name]
        {
            get { return Find(user => string.Compare(user.Name, name, StringComparison.Ordinal) == 0); }
        }
    }
}
