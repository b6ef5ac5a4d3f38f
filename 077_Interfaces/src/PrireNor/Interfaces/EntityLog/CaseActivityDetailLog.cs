/*
 * Holds one attribute change row for case activity and gives it value equality on four ids.
 * Equals, GetHashCode and the operators use only IdEntityLog, IdEntity, IdAttrib and
 * IdSurrogateKey, so rows that differ in names, new value or date count as equal and collapse in a
 * HashSet or Distinct.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.EntityLog
{
    public class CaseActivityDetailLog : IEquatable<CaseActivityDetailLog>
    {
        public int IdEntityLog { get; set; }
        public int IdEntity { get; set; }
        public int IdAttrib { get; set; }
        public int IdSurrogateKey { get; set; }

        public string EntDisplayName { get; set; }
        public string AttribDisplayName { get; set; }
        public string AttribName { get; set; }
        public string AlNewValue { get; set; }
        public DateTime BlEntryDate { get; set; }
        public string GuidAttrib { get; set; }
        public string GuidEnt { get; set; }

        public override bool Equals(object obj) => Equals(obj as CaseActivityDetailLog);

        #region IEquatable<CaseActivityDetailLog> Members

        /// <summary>
        /// Returns false for null; changing a key id while the object sits in a hashed collection
        /// makes lookups miss it.
        /// </summary>
        public bool Equals(CaseActivityDetailLog other)
        {
            return other != null &&
                   IdEntityLog == other.IdEntityLog &&
                   IdEntity == other.IdEntity &&
                   IdAttrib == other.IdAttrib &&
                   IdSurrogateKey == other.IdSurrogateKey;
        }

        #endregion

        public override int GetHashCode()
        {
            var hashCode = -1177747789;
            hashCode = hashCode * -1521134295 + IdEntityLog.GetHashCode();
            hashCode = hashCode * -1521134295 + IdEntity.GetHashCode();
            hashCode = hashCode * -1521134295 + IdAttrib.GetHashCode();
            hashCode = hashCode * -1521134295 + IdSurrogateKey.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// EqualityComparer.Default treats two nulls as equal and one null as unequal before
        /// calling Equals.
        /// </summary>
        public static bool operator ==(CaseActivityDetailLog left, CaseActivityDetailLog right) =>
            EqualityComparer<CaseActivityDetailLog>.Default.Equals(left, right);

        public static bool operator !=(CaseActivityDetailLog left, CaseActivityDetailLog right) => !(left == right);
    }
}
