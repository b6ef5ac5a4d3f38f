using System;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Muestra mensajes usando la ventana de mensajes de la aplicacion.
    /// </summary>
    public struct MessageBoxPrireNor
    {
        #region Mostrar un mensaje
        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        public static DialogResult Show(IWin32Window oOwner, string sText)
        {
            // The defaults used by every shorter overload are an empty caption, an OK button, no
            // icon, the first button as default and DefaultDesktopOnly. Changing one here without
            // the others makes the overloads disagree.
            return Show(oOwner, sText, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption)
        {
            // Only the caption is added; the remaining values keep the shared defaults.
            return Show(oOwner, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons)
        {
            // The caller's buttons are used; the icon, default button and options keep the shared
            // defaults.
            return Show(oOwner, sText, sCaption, eButtons, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons,
                                        MessageBoxIcon eIcon)
        {
            // The caller's icon is used; the default button is still the first one.
            return Show(oOwner, sText, sCaption, eButtons, eIcon,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons,
                                        MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault)
        {
            // Only the options are defaulted to DefaultDesktopOnly.
            return Show(oOwner, sText, sCaption, eButtons, eIcon, eDefault,
                MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons,
                                        MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault,
                                        MessageBoxOptions eOptions)
        {
            DialogResult rResult;
            // Every overload ends here, so all of them show the application's own form and never
            // the system MessageBox. The options value is handed to that form as given.
            var messageBox = new FrmMessageBox(oOwner, sText, sCaption, eButtons, eIcon, eDefault, eOptions);

            // A null owner uses the parameterless ShowDialog, which lets Windows Forms choose the
            // owner. Any other owner is passed through so the dialog is modal over it.
            if (oOwner != null)
                rResult = messageBox.ShowDialog(oOwner);
            else
                rResult = messageBox.ShowDialog();

            return rResult;
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="sText">mensaje a mostrar</param>
        public static DialogResult Show(string sText)
        {
            // These ownerless overloads pass a null owner, so they take the parameterless
            // ShowDialog path.
            return Show(null, sText, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(string sText, string sCaption)
        {
            // Same as the owned two-string form, but without an owner.
            return Show(null, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons eButtons)
        {
            // The caller's buttons are used without an owner; everything else keeps the defaults.
            return Show(null, sText, sCaption, eButtons, MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            // The caller's icon is used without an owner; the first button stays the default.
            return Show(null, sText, sCaption, eButtons, eIcon,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon,
                                        MessageBoxDefaultButton eDefault)
        {
            // Only the options fall back to DefaultDesktopOnly.
            return Show(null, sText, sCaption, eButtons, eIcon, eDefault,
                        MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon,
                                        MessageBoxDefaultButton eDefault, MessageBoxOptions eOptions)
        {
            // This forwards unchanged with a null owner, so it is the full ownerless form.
            return Show(null, sText, sCaption, eButtons, eIcon, eDefault, eOptions);
        }
        #endregion
        #region MessageBox with threading
        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText)
        {
            // Same defaults as the Show overloads, but the call is routed through the owner's UI
            // thread.
            return ShowInParentThread(oOwner, sText, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption)
        {
            // Only the caption is added; the rest keep the defaults.
            return ShowInParentThread(oOwner, sText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons)
        {
            // The caller's buttons are used; the icon, default button and options are defaulted.
            return ShowInParentThread(oOwner, sText, sCaption, eButtons, MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons,
                                        MessageBoxIcon eIcon)
        {
            // The caller's icon is used; the first button stays the default.
            return ShowInParentThread(oOwner, sText, sCaption, eButtons, eIcon,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons,
                                        MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault)
        {
            // Only the options are defaulted before marshalling.
            return ShowInParentThread(oOwner, sText, sCaption, eButtons, eIcon, eDefault,
                MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Muestra una ventana de con un mensaje
        /// </summary>
        /// <param name="eIcon">icono del mensaje</param>
        /// <param name="eButtons">botones del mensaje</param>
        /// <param name="oOwner">contenedor del mensaje</param>
        /// <param name="sText">mensaje a mostrar</param>
        /// <param name="sCaption">titulo de la ventana</param>
        public static DialogResult ShowInParentThread(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons,
                                        MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault,
                                        MessageBoxOptions eOptions)
        {
            // Only a Form can marshal the call, so any other owner, such as a bare window handle,
            // falls back to whichever form is active. ActiveForm can be null when no form of this
            // application has focus, even if forms are open.
            Form oForm = oOwner as Form ?? Form.ActiveForm;
            if (oForm != null)
            {
                // Invoke runs Show on the thread that created the form and blocks the caller until
                // the dialog closes. The DialogResult comes back boxed, hence the cast. The
                // resolved form, not the original oOwner, is passed as the owner, so the dialog is
                // always parented to a Form here. Called from that same UI thread, Invoke runs the
                // delegate directly.
                return (DialogResult)oForm.Invoke(
                    new ShowDelegate(Show),
                    new object[] { oForm, sText, sCaption, eButtons, eIcon, eDefault, eOptions });
            }
            // When no form can be found nothing is shown and callers get a plain Exception, so
            // callers on worker threads must be ready to catch it.
            throw new Exception("Form cannot found in owner process");
        }
        #endregion

        /// <summary>
        /// The signature matches the seven-argument Show exactly, so the method group in
        /// ShowInParentThread binds to that overload. Changing either signature breaks the binding.
        /// </summary>
        private delegate DialogResult ShowDelegate(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons,
                                            MessageBoxIcon eIcon, MessageBoxDefaultButton eDefault,
                                            MessageBoxOptions eOptions);

    }
}
