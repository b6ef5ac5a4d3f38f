using System;

namespace PrireNor.PM.BusinessEntities.Common {

    /// <summary>
    /// Base class for clonable entities
    /// </summary>
    /// <typeparam name="T">Type to implement clone that return an objetc of the same type</typeparam>
    [Serializable]
    [SelfCloneable]
    public abstract class CloneableObject<T> : ICopiable, ICloneable {

        /// <summary>
        /// Copies to this instace a copy of the instance that is received
        /// </summary>
        /// <param name="obj">Instance to copy from</param>
        public virtual void CopyFrom(object obj) {
            // Copies this type's properties from obj onto this instance, replacing the current
            // values.
            Util.CloneUtil.CopyObject(obj, this);
        }

        /// <summary>
        /// Copies to this instace a copy of the instance that is received
        /// </summary>
        /// <param name="obj">Instance to copy from</param>
        public virtual void CopyFrom(T obj) {
            Util.CloneUtil.CopyObject(obj, this);
        }
        #region ICloneable Members

        /// <summary>
        /// Goes through CloneUtil; SelfCloneable makes it take the reflection path, so this does
        /// not call itself again.
        /// </summary>
        object ICloneable.Clone() {
            return Util.CloneUtil.Clone(this);
        }

        #endregion ICloneable Members

        #region Copiable Members

        /// <summary>
        /// <see cref="PrireNor.PM.BusinessEntities.Common.ICopiable.Clone"/>
        /// </summary>
        public virtual T Clone() {
            // The cast assumes the runtime type is T or derives from it.
            return (T) Util.CloneUtil.Clone(this);
        }

        #endregion Copiable Members
    }
}
