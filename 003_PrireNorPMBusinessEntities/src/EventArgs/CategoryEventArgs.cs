using System;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.User;

namespace PrireNor.PM.BusinessEntities.EventArgs {
    /// <summary>
    /// Argument for Category Events
    /// </summary>
    [Serializable]
    public class CategoryEventArgs : EventArgsBase {
        /// <summary>
        /// Gets or sets the selected category
        /// </summary>
        [Cloneable(CloneType.CopyReference)]
        public Category Category { get; set; }
        public Guid CommentId { get; set; }

        #region IDisposable Members

        /// <summary>
        /// <see cref="PrireNor.PM.BusinessEntities.EventArgs.EventArgsBase.Dispose()"/>
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            // Only the reference is dropped; the category itself is not disposed, because other
            // owners may still use it.
            if (disposing) {
                Category = null;
            }
        }
        #endregion IDisposable Members
    }
}
