using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
namespace PrireNor.PM.UI.Controls.Common.Wizard
{
    /// <summary>
    /// Manejador del contenedor de Formas
    /// </summary>
    public class CFormContainerManager
    {
        
        /// <summary>
        /// One shared window for the whole process; it is recreated lazily after the user closes
        /// and disposes it.
        /// </summary>
        private static FrmFormContainer m_oFrmFormContainer;

        /// <summary>
        /// private method that return the FrmContainer, if it isn't exist then create a new instance
        /// </summary>
        private static FrmFormContainer FormContainer
        {            
            get
            {
                if (m_oFrmFormContainer == null)
                {
                    m_oFrmFormContainer = new FrmFormContainer();
                }
                else
                {
                    // A closed form stays referenced but disposed, and showing it again would
                    // throw, so a fresh instance replaces it.
                    if (m_oFrmFormContainer.IsDisposed == true)
                        m_oFrmFormContainer = new FrmFormContainer();
                }
                return m_oFrmFormContainer;
            }

        }

        

        /// <summary>
        /// Add Form to Control
        /// </summary>
        /// <param name="oForm"></param>
        public static void AddForm(HelpForm oForm)
        {
            // The window takes the icon of the form added last, replacing any earlier one.
            FormContainer.Icon = oForm.Icon;
            FormContainer.CtrlTabContainer.AddForm(oForm);
        }

        public static void AddForm(HelpForm oForm, EventHandler dSave, EventHandler dClose)
        {
            FormContainer.Icon = oForm.Icon;
            FormContainer.CtrlTabContainer.AddForm(oForm, dSave, dClose);
            
        }

        /// <summary>
        /// Each FormContainer access may create a new window, but both calls here reach the same
        /// instance because nothing disposes it in between.
        /// </summary>
        public static void Show()
        {
            FormContainer.Show();
            FormContainer.BringToFront();
        }
    }
}
