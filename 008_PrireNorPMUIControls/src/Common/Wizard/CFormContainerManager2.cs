using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Common.Wizard
{
    /// <summary>
    /// Keeps one container window per key, so forms added under the same key share a tabbed window
    /// and different keys get separate windows.
    /// </summary>
    public class CFormContainerManager2
    {
        /// <summary>
        /// Hashtable some FormContainers
        /// </summary>
        private static Hashtable m_htContainers;

        /// <summary>
        /// property that return a hashtable of FormContainers
        /// </summary>
        private static Hashtable Containers
        {
            // Created lazily and never cleared; entries for disposed windows stay until their key
            // is used again.
            get
            {
                if (m_htContainers == null)                
                    m_htContainers = new Hashtable();                
                return m_htContainers;
            }
        }

        #region Public methods

        /// <summary>
        /// Add a form to a specific container
        /// </summary>
        /// <param name="sContainerKey">Container Key</param>
        /// <param name="oForm">PrireNorForm</param>
        public static void AddForm(string sContainerKey, HelpForm oForm)
        {
            FrmFormContainer formContainer = GetContainerFromKey(sContainerKey);

            formContainer.Icon = oForm.Icon;
            formContainer.CtrlTabContainer.AddForm(oForm);
        }

        /// <summary>
        /// Add a form to a specific container
        /// </summary>
        /// <param name="sContainerKey">Container Key</param>
        /// <param name="oForm">PrireNorForm</param>
        /// <param name="dSave">An EventHandler that call the save event</param>
        /// <param name="dClose">An EventHandler that call the close event</param>
        public static void AddForm(string sContainerKey, HelpForm oForm, EventHandler dSave, EventHandler dClose)
        {
            FrmFormContainer formContainer = GetContainerFromKey(sContainerKey);

            formContainer.Icon = oForm.Icon;
            formContainer.CtrlTabContainer.AddForm(oForm, dSave, dClose);
        }

        /// <summary>
        /// Show a FormContainer
        /// </summary>
        /// <param name="sContainerKey">Container Key</param>
        public static void Show(string sContainerKey)
        {
            FrmFormContainer formContainer = GetContainerFromKey(sContainerKey);

            // Marshals to the window's UI thread when called from another thread, because showing
            // a form must happen on the thread that created it.
            if (formContainer.InvokeRequired == false)
                Show(formContainer, null);
            else
                formContainer.Invoke(new EventHandler(Show), formContainer, null);

        }
        /// <summary>
        /// Show a FormContainer
        /// </summary>
        private static void Show(object sender, EventArgs e)
        {
            // The sender is always the container window, passed by Show(string) directly or
            // through Invoke.
            FrmFormContainer frmContainer = (FrmFormContainer)sender;
            
            // Showing a minimized window does not restore it, so the state is reset first so the
            // user actually sees it.
            if (frmContainer.WindowState == FormWindowState.Minimized)            
                frmContainer.WindowState = FormWindowState.Normal;
            frmContainer.Show();
            frmContainer.BringToFront();
        }
        #endregion

        /// <summary>
        /// return a Form from a Key
        /// </summary>
        /// <param name="sContainerKey">Container Key</param>
        /// <returns>Form</returns>
        private static FrmFormContainer GetContainerFromKey(string sContainerKey)
        {            
            FrmFormContainer formContainer;
            
            // A null key throws from the Hashtable, and keys match by exact string value, so
            // "Edit" and "edit" get different windows.
            if (Containers.ContainsKey(sContainerKey))
            {
                formContainer = (FrmFormContainer)Containers[sContainerKey];
                // A window the user closed is disposed but still stored under its key; it is
                // replaced under the same key so later calls reuse the new one.
                if (formContainer.IsDisposed)
                {
                    formContainer = new FrmFormContainer();
                    // The key doubles as the window caption.
                    formContainer.Text = sContainerKey;
                    Containers[sContainerKey] = formContainer;
                }
            }
            else
            {
                formContainer = new FrmFormContainer();
                formContainer.Text = sContainerKey;
                Containers.Add(sContainerKey, formContainer);
            }

            return formContainer;
        }

    }
}
