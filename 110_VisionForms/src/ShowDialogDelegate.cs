using System.Windows.Forms;

namespace Vision.Forms
{
    /// <summary>
    /// Shows a dialog and returns its result; used to marshal ShowDialog onto the thread that owns a
    /// parent form.
    /// </summary>
    public delegate DialogResult ShowDialogDelegate();
}
