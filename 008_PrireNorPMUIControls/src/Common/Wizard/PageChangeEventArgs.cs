namespace PrireNor.PM.UI.Controls.Common.Wizard
{
    /// <summary>
    /// Provides the pages involved in a change of pages.
    /// </summary>
    public class PageChangeEventArgs : System.EventArgs
    {
        #region Class attributes

        /// <summary>
        /// Both fields stay null when the parameterless constructor is used, until the properties
        /// are set.
        /// </summary>
        private CtrlWizardPage oldPage;
        private CtrlWizardPage currentPage;

        #endregion Class attributes

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PageChangeEventArgs"/> class.
        /// </summary>
        public PageChangeEventArgs()
        {
        }

        /// <summary>
        /// Both pages are stored as given and may be null, for example when there is no previous
        /// page.
        /// </summary>
        public PageChangeEventArgs(CtrlWizardPage oldPage, CtrlWizardPage currentPage)
        {
            this.oldPage = oldPage;
            this.currentPage = currentPage;
        }

        #endregion Constructors

        #region Accessors

        /// <summary>
        /// Gets or sets the old page.
        /// </summary>
        /// <value>The old page.</value>
        public CtrlWizardPage OldPage
        {
            get
            {
                return oldPage;
            }
            // Handlers can reassign the pages, so the raiser should read them back after the event
            // returns.
            set
            {
                oldPage = value;
            }
        }

        /// <summary>
        /// Gets or sets the current page.
        /// </summary>
        /// <value>The current page.</value>
        public CtrlWizardPage CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
            }
        }

        #endregion Accessors
    }
}
