using Infragistics.Win;

namespace Vision.Forms.Controls
{
    /// <summary>
    /// Draw filter that takes over the focus phase and draws nothing in it, so the control shows no
    /// focus rectangle.
    /// </summary>
    public class NoFocusRect : IUIElementDrawFilter
    {
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            return DrawPhase.BeforeDrawFocus;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            return true;
        }
    }
}
