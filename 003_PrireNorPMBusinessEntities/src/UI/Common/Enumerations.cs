namespace PrireNor.PM.BusinessEntities.UI.Common
{
    public enum ContextMenuItemType
    {
        ActivityType,
        AttachEvent,
        AttachFile,
        EventDetail,
        GatewayType,
        GoToParent,
        GoToReference,
        LoopType,
        TaskType,
        ToolType
    }

    /// <summary>
    /// Custom is last, so the predefined styles keep their values.
    /// </summary>
    public enum EVisualStyle
    {
        Blue,
        Dark,
        Silver,
        VistaGlass,
        Custom,
        // Added: the grey style of another version the modeler window (PrireNor.PM.UI) still reads from saved settings (shown as Blue).
        eGrayscale
    }

    public enum UserMode
    {
        Basic,
        Advanced
    }
}
