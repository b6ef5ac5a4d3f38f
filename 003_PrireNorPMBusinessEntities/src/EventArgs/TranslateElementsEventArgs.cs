using System;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// TranslateElementsEventArgs class
    /// </summary>
    [Serializable]
    public class TranslateElementsEventArgs : ElementCollectionEventArgs
    {
        #region Constructor

        /// <summary>
        /// Create an instance of TranslateElementsEventArgs
        /// </summary>
        public TranslateElementsEventArgs()
        {
            
        }

        /// <summary>
        /// Create an instance of TranslateElementsEventArgs
        /// </summary>
        /// <param name="commandName">Command Name</param>
        public TranslateElementsEventArgs(string commandName)
            : base(commandName)
        {

        }

        /// <summary>
        /// Create an instance of TranslateElementsEventArgs
        /// </summary>
        /// <param name="commandName">Command Name</param>
        /// <param name="diagramId">Diagram ID</param>
        public TranslateElementsEventArgs(string commandName, Guid diagramId)
            : base(commandName, diagramId)
        {

        }

        /// <summary>
        /// Create an instance of TranslateElementsEventArgs
        /// </summary>
        /// <param name="commandName">Command Name</param>
        /// <param name="diagramId">Diagram ID</param>
        /// <param name="subProcessId">Subprocess Id</param>
        public TranslateElementsEventArgs(string commandName, Guid diagramId, Guid subProcessId) 
            : base(commandName, diagramId, subProcessId)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Horizontal delta
        /// </summary>
        public float DeltaX { get; set; }

        /// <summary>
        /// Vertical delta
        /// </summary>
        public float DeltaY { get; set; }

        /// <summary>
        /// Locked element id.
        /// </summary>
        public Guid? LockedElement { get; set; }
        #endregion
    }
}
