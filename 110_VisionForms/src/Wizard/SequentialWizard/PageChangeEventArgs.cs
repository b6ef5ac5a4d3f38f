using System;

namespace Vision.Forms.Wizard.SequentialWizard
{
    /// <summary>
    /// Carries the page being left and the page being shown when the sequential wizard changes page.
    /// </summary>
    public class PageChangeEventArgs : EventArgs
    {
        public PageChangeEventArgs(CtrlSequentialWizardPage oldPage, CtrlSequentialWizardPage newPage)
        {
            OldPage = oldPage;
            NewPage = newPage;
        }

        public CtrlSequentialWizardPage OldPage { get; private set; }

        public CtrlSequentialWizardPage NewPage { get; private set; }
    }
}
