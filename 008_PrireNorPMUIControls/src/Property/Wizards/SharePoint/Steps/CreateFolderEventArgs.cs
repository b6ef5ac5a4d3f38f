using System;

namespace PrireNor.PM.UI.Controls.Property.Wizards.SharePoint.Steps
{
    /// <summary>
    /// Class to handle the new folder out argument
    /// </summary>
    public class CreateFolderEventArgs : EventArgs
    {
        #region Attributes

        /// <summary>
        /// Stays null when the parameterless constructor is used and Path is never set. Handlers
        /// can set Path to hand a path back through the same instance.
        /// </summary>
        private string path;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateFolderEventArgs"/> class.
        /// </summary>
        public CreateFolderEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateFolderEventArgs"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public CreateFolderEventArgs(string path)
        {
            // Stored as given, with no check for null or empty.
            this.path = path;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                this.path = value;
            }
        }
        #endregion
    }
}
