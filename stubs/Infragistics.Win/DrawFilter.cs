// Stand-in for Infragistics.Win's draw-filter contract and button styles (Infragistics is not
// served by any registry): a control asks its filter which phases it takes over and lets it draw
// them. Only the focus phase is known here.
namespace Infragistics.Win
{
    [System.Flags]
    public enum DrawPhase { None = 0, BeforeDrawFocus = 1 }

    public struct UIElementDrawParams
    {
    }

    public interface IUIElementDrawFilter
    {
        DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
        bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
    }

    public enum UIElementButtonStyle { Default, FlatBorderless, ButtonSoftFlat, Office2007RibbonButton }
}
