/*
 * Wraps a record identifier that holds either an int or a Guid, with the kind fixed by which
 * constructor or implicit conversion made it. IdType records that kind, and only the matching
 * nullable backing field is set. Every member branches on IdType, so equality, hashing, text and
 * the undefined check read only the value that exists.
 */
using System;

namespace Prirenor.Persistence
{
    public class PrirenorId : IEquatable<PrirenorId>
    {
        #region Public Properties

        public PrirenorIdType IdType { get; private set; }

        /// <summary>
        /// Reads the nullable field's Value, so calling this on a Guid id throws
        /// InvalidOperationException; check IdType first.
        /// </summary>
        public int IntId { get { return _intId.Value; } }
        public Guid GuidId { get { return _guidId.Value; } }

        /// <summary>
        /// An int id counts as undefined when zero or negative (0 and -3 both return true, 7
        /// returns false), and a Guid id only when it equals Guid.Empty.
        /// </summary>
        public bool IsUndefinedId
        {
            get
            {
                if (IdType == PrirenorIdType.Int)
                    return IntId <= 0;
                if (IdType == PrirenorIdType.Guid)
                    return GuidId == Guid.Empty;
                // Reached only for IdType values other than Int and Guid, which the two
                // constructors never assign.
                throw new NotSupportedException();
            }
        }

        #endregion

        #region Private Properties

        private int? _intId;
        private Guid? _guidId;

        #endregion

        #region Constructors

        public PrirenorId(int intId)
        {
            IdType = PrirenorIdType.Int;
            _intId = intId;
        }

        public PrirenorId(Guid guidId)
        {
            IdType = PrirenorIdType.Guid;
            _guidId = guidId;
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            if (IdType == PrirenorIdType.Int)
                return IntId.ToString();
            if (IdType == PrirenorIdType.Guid)
                return GuidId.ToString();
            throw new NotSupportedException();
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Exact type match, so a subclass instance is never equal to a PrirenorId even with
            // the same value.
            if (other.GetType() != typeof (PrirenorId))
                return false;
            return Equals((PrirenorId) other);
        }

        public bool Equals(PrirenorId other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Comparing kinds first keeps an int id from matching a Guid id and avoids reading the
            // other side's unset field.
            if (IdType != other.IdType)
                return false;

            if (IdType == PrirenorIdType.Int)
                return IntId == other.IntId;
            if (IdType == PrirenorIdType.Guid)
                return GuidId == other.GuidId;
            throw new NotSupportedException();
        }

        public override int GetHashCode()
        {
            // Starts from the kind's hash and mixes in the value's hash, so ids that Equals treats
            // as equal always get the same hash code.
            var hashCode = IdType.GetHashCode();
            if (IdType == PrirenorIdType.Int)
                hashCode = (hashCode*397) ^ IntId.GetHashCode();
            else if (IdType == PrirenorIdType.Guid)
                hashCode = (hashCode*397) ^ GuidId.GetHashCode();
            else
                throw new NotSupportedException();
            return hashCode;
        }

        #endregion

        #region Implicit Operators

        /// <summary>
        /// Lets an int or Guid be passed wherever a PrirenorId is expected.
        /// </summary>
        public static implicit operator PrirenorId(int intValue)
        {
            return new PrirenorId(intValue);
        }

        /// <summary>
        /// Guid.Empty converts to an id whose IsUndefinedId is true.
        /// </summary>
        public static implicit operator PrirenorId(Guid guidValue)
        {
            return new PrirenorId(guidValue);
        }

        #endregion
    }
}
