/*
 * Event data for a wizard page change, carrying the page being left and the page now shown. The
 * parameterless constructor leaves both pages null until the setters fill them in. The
 * two-argument constructor sets both at once.
 */
using System;

namespace Vision.Forms.Wizard.View
{
    public class PageChangeEventArgs : EventArgs
    {
        private CtrlWizardPage _oldPage;
        private CtrlWizardPage _currentPage;

        public PageChangeEventArgs()
        {

        }
        /// <summary>
        /// Stores both pages as given, with no null checks, so either may be null.
        /// </summary>
        public PageChangeEventArgs(CtrlWizardPage oldPage, CtrlWizardPage currentPage)
        {
            _oldPage = oldPage;
            _currentPage = currentPage;
        }

        public CtrlWizardPage OldPage
        {
            get
            {
                return _oldPage;
            }
            set
            {
                _oldPage = value;
            }
        }

        public CtrlWizardPage CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
            }
        }
    }
}
