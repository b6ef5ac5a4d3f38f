/*
 * Wraps a Guid as a comparable, cloneable identifier whose equality, ordering and hash all follow
 * that Guid. Copying goes through the prototype constructor, which the static CloneId flag
 * switches between keeping the source's Guid and drawing a fresh one, so that flag is state shared
 * by every copy made in the process.
 */
using System;

namespace PrireNor.PM.BusinessEntities.Common
{
    [Serializable]
    public class ElementId : IComparable, ICloneable,IEquatable<ElementId>
    {
        #region attributes

        private Guid _id;

        #endregion

        public ElementId()
        {
            this._id = Guid.NewGuid();
        }

        public ElementId(Guid id)
        {
            this._id = id;
        }

        public ElementId(string id)
        {
            try
            {
                this._id = new Guid(id);
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// With CloneId true the copy equals the prototype; with it false the copy is a new,
        /// distinct identity.
        /// </summary>
        public ElementId(ElementId prototype)
        {
            if (BusinessEntities.Common.ElementId.CloneId)
                this._id = prototype._id;
            else
                this._id = Guid.NewGuid();
        }

        #region properties

        /// <summary>
        /// Equals and GetHashCode read this value, so changing it while the instance sits in a
        /// hashed collection leaves it unfindable there.
        /// </summary>
        public Guid Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        #endregion

        #region functions

        public int CompareTo(object obj)
        {
            ElementId otherId = obj as ElementId;
            if (otherId != null)
            {
                return this._id.CompareTo(otherId._id);
            }
            else
            {
                // Anything that is not an ElementId, null included, compares as greater, so ids
                // sort ahead of it.
                return -1;
            }
        }

        public override string ToString()
        {
            return this.Id.ToString();
        }

        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return new ElementId(this);
        }

        public virtual ElementId Clone()
        {
            return new ElementId(this);
        }

        #endregion

        /// <summary>
        /// Read at each copy rather than captured, so changing it affects every later Clone call.
        /// </summary>
        public static bool CloneId = true;

        #region IEquatable<ElementId> Members
        /// <summary>
        /// Determina si estre objeto ElementId es igual a otro segun el Id
        /// </summary>
        /// <param name="other">El otro objeto ElementId con el cual comparar.</param>
        public bool Equals(ElementId other)
        {
            if (other == null)
                return false;

            return this.EqualsInternal(other);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return false;

            if (!(other is ElementId))
                return false;

            return this.EqualsInternal((other as ElementId));
        }
        #endregion

        #region privateFunctions

        private bool EqualsInternal(ElementId other)
        {
            // Shortcut for the same instance; otherwise the Guids alone decide.
            if (object.ReferenceEquals(this, other))
                return true;

            return (this._id == other._id);
        }
        #endregion

        /// <summary>
        /// The hash comes from the Guid alone, matching Equals, so two instances with the same Guid
        /// count as the same dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return this._id.GetHashCode();
        }
    }
}
