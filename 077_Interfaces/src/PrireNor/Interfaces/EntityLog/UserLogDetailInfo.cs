/*
 * Holds one attribute change row enriched with task, case, user and position details, and gives it
 * value equality on four ids only. Equals, GetHashCode and the operators ignore every other
 * property, so rows that differ only in user, task, case or value text count as equal and collapse
 * in a HashSet, dictionary or Distinct.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.EntityLog
{
    public class UserLogDetailInfo : IEquatable<UserLogDetailInfo>
    {
        public int IdEntityLog { get; set; }
        public int IdEntity { get; set; }
        public int IdAttrib { get; set; }
        public int IdSurrogateKey { get; set; }

        public string EntDisplayName { get; set; }
        public string AttribDisplayName { get; set; }
        public string AttribName { get; set; }
        public string AlNewValue { get; set; }
        public int IdTask { get; set; }
        public string TskDisplayName { get; set; }
        public DateTime BlEntryDate { get; set; }
        public int IdUser { get; set; }
        public int IdCase { get; set; }
        public string FullName { get; set; }
        public string FullUserName { get; set; }
        public string Position { get; set; }
        public string GuidEnt { get; set; }
        public string GuidTask { get; set; }
        public string GuidAttrib { get; set; }
        public string Headers { get; set; }
        /// <summary>
        /// The only nullable id here; a null IdPosition plays no part in equality.
        /// </summary>
        public int? IdPosition { get; set; }

        public override bool Equals(object obj) => Equals(obj as UserLogDetailInfo);

        #region IEquatable<UserLogDetailInfo> Members

        /// <summary>
        /// Returns false for null; the four key ids must not change while the object sits in a
        /// hashed collection, or lookups miss it.
        /// </summary>
        public bool Equals(UserLogDetailInfo other)
        {
            return other != null &&
                   IdEntityLog == other.IdEntityLog &&
                   IdEntity == other.IdEntity &&
                   IdAttrib == other.IdAttrib &&
                   IdSurrogateKey == other.IdSurrogateKey;
        }

        #endregion

        /// <summary>
        /// Folds the same four ids that Equals compares, so equal rows hash alike; the arithmetic
        /// wraps unless built as checked.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1177747789;
            hashCode = hashCode * -1521134295 + IdEntityLog.GetHashCode();
            hashCode = hashCode * -1521134295 + IdEntity.GetHashCode();
            hashCode = hashCode * -1521134295 + IdAttrib.GetHashCode();
            hashCode = hashCode * -1521134295 + IdSurrogateKey.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(UserLogDetailInfo left, UserLogDetailInfo right) =>
            EqualityComparer<UserLogDetailInfo>.Default.Equals(left, right);

        public static bool operator !=(UserLogDetailInfo left, UserLogDetailInfo right) => !(left == right);
    }
}
