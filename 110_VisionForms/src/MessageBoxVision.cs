/*
 * Shows modal message dialogs built from FrmMessageBox through a family of Show overloads that
 * fill in defaults and all funnel into the single nine-argument Show. That method creates the
 * form, shows it modally with or without an owner, and copies the form's "do not show again"
 * answer into a static field before disposing it. Callers read DonotShowMessageAgain right after
 * Show returns, because the next call resets it. The ShowInParentThread overloads pick an owner
 * form and, when the caller is on another thread, run the same Show on that form's thread through
 * Invoke.
 */
using System;
using System.Windows.Forms;

namespace Vision.Forms
{
    /// <summary>
    /// Only static members are used, so no instance of this struct carries any state.
    /// </summary>
    public struct MessageBoxVision
    {
        /// <summary>
        /// Holds the answer from the most recent Show call only; it is shared by all callers and
        /// threads and is overwritten by the next call.
        /// </summary>
        private static Boolean _donotShowMessageAgain;
        public static Boolean DonotShowMessageAgain { get { return _donotShowMessageAgain; } }

        /// <summary>
        /// Defaults used by the short overloads: OK button, no icon, first button as default,
        /// DefaultDesktopOnly options, empty help path and a hidden "do not show again" check box.
        /// </summary>
        public static DialogResult Show(IWin32Window oOwner, string sText)
        {
            return Show(oOwner, sText, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption)
        {
            return Show(oOwner, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons)
        {
            return Show(oOwner, sText, sCaption, eButtons, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            return Show(oOwner, sText, sCaption, eButtons, eIcon, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        /// <summary>
        /// The only owner-taking overload with the check-box flag but no default-button or help
        /// arguments, so it keeps Button1 and an empty help path.
        /// </summary>
        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, Boolean checkDonotShowMessageAgainVisible)
        {
            return Show(oOwner, sText, sCaption, eButtons, eIcon, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, checkDonotShowMessageAgainVisible);
        }

        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault)
        {
            return Show(oOwner, sText, sCaption, eButtons, eIcon, eDefault, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        /// <summary>
        /// Passes the help path through while keeping the check box hidden.
        /// </summary>
        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, string sPathHelp)
        {
            return Show(oOwner, sText, sCaption, eButtons, eIcon, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, sPathHelp, false);
        }


        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault, string sPathHelp, Boolean checkDonotShowMessageAgainVisible)
        {
            return Show(oOwner, sText, sCaption, eButtons, eIcon, eDefault, MessageBoxOptions.DefaultDesktopOnly, sPathHelp, checkDonotShowMessageAgainVisible);
        }

        /// <summary>
        /// Every other Show overload, and ShowInParentThread, ends here, so behaviour changes made
        /// in this method apply to all of them.
        /// </summary>
        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault, MessageBoxOptions eOptions, string sPathHelp, Boolean checkDonotShowMessageAgainVisible)
        {
            // Reset first so a stale true from an earlier dialog is not reported if creating or
            // showing this one throws.
            _donotShowMessageAgain = false;
            DialogResult result;
            // The using block disposes the form once the modal loop ends, so anything needed from
            // it must be read inside the block.
            using (FrmMessageBox oFrmMensage = new FrmMessageBox(oOwner, sText, sCaption, eButtons, eIcon, eDefault, eOptions, sPathHelp, checkDonotShowMessageAgainVisible))
            {
                // With no owner the parameterless ShowDialog is used rather than passing null as
                // the owner.
                if (oOwner != null)
                {
                    result = oFrmMensage.ShowDialog(oOwner);
                }
                else
                {
                    result = oFrmMensage.ShowDialog();
                }

                // Read after ShowDialog returns and before disposal, so the property reflects the
                // user's final choice when the dialog closed.
                _donotShowMessageAgain = oFrmMensage.DonotShowMessageAgain;
            }
            // The button the user closed the dialog with, as reported by the form.
            return result;
        }

        #region Old Static without "oOwner" parameter

        /// <summary>
        /// These overloads pass a null owner, so the dialog goes through the parameterless
        /// ShowDialog branch.
        /// </summary>
        public static DialogResult Show(String sText)
        {
            return Show(null, sText, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        public static DialogResult Show(String sText, String sCaption)
        {
            return Show(null, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        public static DialogResult Show(String sText, String sCaption, MessageBoxButtons eButtons)
        {
            return Show(null, sText, sCaption, eButtons, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        public static DialogResult Show(String sText, String sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            return Show(null, sText, sCaption, eButtons, eIcon,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        public static DialogResult Show(String sText, String sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault)
        {
            return Show(null, sText, sCaption, eButtons, eIcon, eDefault, MessageBoxOptions.DefaultDesktopOnly, string.Empty, false);
        }

        public static DialogResult Show(String sText, String sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault, MessageBoxOptions eOptions)
        {
            return Show(null, sText, sCaption, eButtons, eIcon, eDefault, eOptions, string.Empty, false);
        }

        /// <summary>
        /// Lets owner-less callers show the "do not show again" check box and a help path while
        /// keeping Button1 as default.
        /// </summary>
        public static DialogResult Show(String sText, String sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, String sPathHelp, Boolean checkDonotShowMessageAgainVisible)
        {
            return Show(null, sText, sCaption, eButtons, eIcon, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, sPathHelp, checkDonotShowMessageAgainVisible);
        }

        public static DialogResult Show(String sText, String sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault, String sPathHelp, Boolean checkDonotShowMessageAgainVisible)
        {
            return Show(null, sText, sCaption, eButtons, eIcon, eDefault, MessageBoxOptions.DefaultDesktopOnly, sPathHelp, checkDonotShowMessageAgainVisible);
        }

        /// <summary>
        /// Same as the nine-argument Show with a null owner; it is the only owner-less overload
        /// that passes every option through.
        /// </summary>
        public static DialogResult Show(String sText, String sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault, MessageBoxOptions eOptions, String sPathHelp, Boolean checkDonotShowMessageAgainVisible)
        {
            return Show(null, sText, sCaption, eButtons, eIcon, eDefault, eOptions, sPathHelp, checkDonotShowMessageAgainVisible);
        }

        #endregion Old Static without "oOwner" parameter

        #region Safety Methods to show form out of main thread

        private delegate DialogResult ShowDelegate(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons,
            MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault, MessageBoxOptions eOptions, string sPathHelp, Boolean checkDonotShowMessageAgainVisible);

        /// <summary>
        /// Each ShowInParentThread overload reaches the seven-argument version, which always passes
        /// an empty help path and a hidden check box, so DonotShowMessageAgain stays false after
        /// these calls.
        /// </summary>
        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText)
        {
            return ShowInParentThread(oOwner, sText, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption)
        {
            return ShowInParentThread(oOwner, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons)
        {
            return ShowInParentThread(oOwner, sText, sCaption, eButtons, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            return ShowInParentThread(oOwner, sText, sCaption, eButtons, eIcon,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault)
        {
            return ShowInParentThread(oOwner, sText, sCaption, eButtons, eIcon, eDefault, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Shows the dialog on the UI thread of the owner form even when called from a worker
        /// thread, blocking the caller until the dialog closes and returning its result.
        /// </summary>
        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault, MessageBoxOptions eOptions)
        {
            // A non-Form owner is ignored in favour of the application's currently active form,
            // which may be null when no form of the application has focus.
            Form _frmOwner = (oOwner is Form ? (Form)oOwner : Form.ActiveForm);
            // Without an owner form, or when already on that form's thread, the dialog is shown
            // directly on the calling thread.
            if (_frmOwner != null && _frmOwner.InvokeRequired)
            {
                // Invoke runs the anonymous method on the owner's thread and waits for it, so the
                // boxed DialogResult is unboxed back to the caller.
                return (DialogResult)_frmOwner.Invoke((ShowDialogDelegate)
                    (delegate()
                    {
                        return Show(_frmOwner, sText, sCaption, eButtons, eIcon, eDefault, eOptions, string.Empty, false);
                    }));
            }
            else
            {
                // Here _frmOwner is either a form owned by the current thread or null, in which
                // case Show uses the parameterless ShowDialog.
                return Show(_frmOwner, sText, sCaption, eButtons, eIcon, eDefault, eOptions, string.Empty, false);
            }
        }
        #endregion Safety Methods to show form out of main thread
    }
}
