// Stand-in for the AlphaFormTransformer control (draws its form with per-pixel alpha from the background
// image). Here the panel shows the background image in the ordinary way; TransformForm makes the form
// borderless so the image is the window.
using System.Windows.Forms;

namespace AlphaFormTransformer
{
    public class AlphaFormTransformer : Panel
    {
        /// <summary>Milliseconds between moves while the form is dragged.</summary>
        public uint DragSleep { get; set; }

        public void TransformForm()
        {
            Form form = FindForm();
            if (form != null)
            {
                form.FormBorderStyle = FormBorderStyle.None;
            }
        }
    }

    /// <summary>Marks an area of the transformed form that keeps its controls (filled border width in pixels).</summary>
    public class AlphaFormMarker : Control
    {
        public uint FillBorder { get; set; }
    }
}
