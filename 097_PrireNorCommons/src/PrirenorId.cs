/*
 * Represents an identifier that is either an int or a Guid, with IdType recording which one the
 * constructor set. Equality, hashing, text and the undefined test all branch on IdType. An int or
 * a Guid converts implicitly into one.
 */
using System;

namespace PrireNor.Commons
{
    public class PrirenorId : IEquatable<PrirenorId>
    {
        private int? _intId;
        private Guid? _guidId;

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

        public PrirenorIdType IdType { get; private set; }

        public int IntId
        {
            // Reading this on a Guid id throws InvalidOperationException because the nullable has
            // no value; GuidId behaves the same way for int ids.
            get { return _intId.Value; }
        }

        public Guid GuidId
        {
            get { return _guidId.Value; }
        }

        public bool IsUndefinedId
        {
            get
            {
                // Zero and negative ints count as undefined, for example 0 and -5, while 7 does
                // not; for Guids, only Guid.Empty counts as undefined.
                if (IdType == PrirenorIdType.Int)
                    return IntId <= 0;
                if (IdType == PrirenorIdType.Guid)
                    return GuidId == Guid.Empty;
                // The two constructors always set Int or Guid, so they never lead here.
                throw new NotSupportedException();
            }
        }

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
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The exact type match means an instance of a derived class never equals one through
            // this overload.
            if (other.GetType() != typeof(PrirenorId))
                return false;
            return Equals((PrirenorId)other);
        }

        public bool Equals(PrirenorId other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Ids of different kinds are never equal, even when both are undefined.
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
            int hash = IdType.GetHashCode();
            // This parses as (hash * 397) ^ value, because multiplication binds tighter than XOR.
            // Including IdType keeps the hash consistent with Equals, which also compares kinds.
            if (IdType == PrirenorIdType.Int)
                hash = hash * 397 ^ IntId.GetHashCode();
            else if (IdType == PrirenorIdType.Guid)
                hash = hash * 397 ^ GuidId.GetHashCode();
            else
                throw new NotSupportedException();
            return hash;
        }

        public static implicit operator PrirenorId(int intValue)
        {
            return new PrirenorId(intValue);
        }

        public static implicit operator PrirenorId(Guid guidValue)
        {
            return new PrirenorId(guidValue);
        }
    }
}
