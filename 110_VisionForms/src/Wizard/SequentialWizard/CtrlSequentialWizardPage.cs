using System.ComponentModel;
using Vision.Forms.Wizard.View;

namespace Vision.Forms.Wizard.SequentialWizard
{
    /// <summary>
    /// A page of the sequential wizard: the wizard page (title, contents and more-info panels,
    /// button flags) shown by a CtrlSequentialWizard in the order the pages were added. The wizard
    /// asks the page before it leaves it; setting e.Cancel keeps the page.
    /// </summary>
    [ToolboxItem(false)]
    public class CtrlSequentialWizardPage : CtrlWizardPage
    {
        public CtrlSequentialWizardPage()
        {
        }

        /// <summary>
        /// Runs when the user presses Back on this page.
        /// </summary>
        public virtual void OnValidateBack(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Runs when the user presses Next on this page.
        /// </summary>
        public virtual void OnValidateNext(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Runs when the user presses Finish on this page.
        /// </summary>
        public virtual void OnValidateFinish(object sender, CancelEventArgs e)
        {
        }
    }
}
