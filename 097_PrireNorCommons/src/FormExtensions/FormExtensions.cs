/*
 * Keeps a static list of forms currently shown modally through these extensions. A dialog opened
 * without an explicit owner is parented to the most recently opened one. Each form is added before
 * ShowDialog and removed in a finally block, so the list unwinds even when the dialog throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PrireNor.Commons.FormExtensions
{
    public static class FormExtensions
    {
        private static readonly List<Form> _formStack = new List<Form>();
        private static readonly object _lockFormStackObject = new object();

        public static DialogResult ShowDialogExtensions(this Form form)
        {
            // Null when no tracked dialog is open, and the form is then shown with ShowDialog's
            // default owner.
            var parentDialogForm = _formStack.LastOrDefault();
            AddFormInStack(form);

            try
            {
                return parentDialogForm != null ? form.ShowDialog(parentDialogForm) : form.ShowDialog();
            }
            finally
            {
                RemoveFormInStack(form);
            }
        }

        public static DialogResult ShowDialogExtensions(this Form form, IWin32Window owner)
        {
           var parentDialogForm = _formStack.LastOrDefault();
           // The form is tracked even with an explicit owner, so dialogs opened from it without an
           // owner use it as their parent.
           AddFormInStack(form);

            try
            {
                return form.ShowDialog(owner);
            }
            finally
            {
                RemoveFormInStack(form);
            }
        }

        public static void AddFormInStack(Form form) {
            lock (_lockFormStackObject) {
                _formStack.Add(form);
            }
        }

        /// <summary>
        /// Removes the first matching entry and does nothing if the form is not in the list.
        /// </summary>
        public static void RemoveFormInStack(Form form) {
            lock (_lockFormStackObject) {
                _formStack.Remove(form);
            }
        }
    }
}
