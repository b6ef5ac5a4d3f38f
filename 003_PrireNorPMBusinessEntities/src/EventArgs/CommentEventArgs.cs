using System;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessEntities.User;

    /// <summary>
    /// Event Args for Comment Elements.
    /// </summary>
    [Serializable]
    public class CommentEventArgs : EventArgsBase
    {
        #region Properties

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        [Cloneable(CloneType.CopyReference)]
        public Comment Comment { get; set; }
        #endregion

        #region Methods

        #region Dispose
        /// <summary>
        ///  Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">Indicate if it is executed from the dispose method</param>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first; the comment reference is then cleared so this
            // argument does not keep it alive.
            base.Dispose(disposing);
            if (disposing)
            {
                this.Comment = null;
            }
        }
        #endregion
        #endregion
    }
}
