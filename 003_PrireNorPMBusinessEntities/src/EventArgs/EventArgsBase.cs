using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Event argument base
    /// </summary>
    [global::System.Serializable]
    [SelfCloneable]
    public abstract class EventArgsBase : System.EventArgs, ICopiable, System.ICloneable, System.IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EventArgsBase"/> class.
        /// </summary>
        protected EventArgsBase()
        {
        }

        /// <summary>
        /// Copies from.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public virtual void CopyFrom(object obj)
        {
            Util.CloneUtil.CopyObject(obj, this);
        }

        /// <summary>
        /// Copies from.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public virtual void CopyFrom(EventArgsBase obj)
        {
            Util.CloneUtil.CopyObject(obj, this);
        }

        /// <summary>
        /// Returns a new System.Object object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new System.Object object that is a copy of this instance.
        /// </returns>
        object System.ICloneable.Clone()
        {
            // Explicit so the public Clone can return EventArgsBase under the same name.
            return Util.CloneUtil.Clone(this);
        }

        /// <summary>
        /// Strongly typed clone method
        /// </summary>
        public virtual EventArgsBase Clone()
        {
            return (EventArgsBase)Util.CloneUtil.Clone(this);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Called after Dispose(true) so the finalizer does not run the cleanup a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The base does nothing. Overrides should touch managed objects only when disposing is
        /// true, because false comes from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Runs only if Dispose was never called.
        /// </summary>
        ~EventArgsBase()
        {
            Dispose(false);
        }

        #endregion
    }
}
