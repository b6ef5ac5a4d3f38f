namespace PrireNor.PM.UI
{
    /// <summary>
    /// What the modeler attaches when it sends the model by mail (the ribbon's send buttons and
    /// the handler that builds the attachments name these choices).
    /// </summary>
    public enum SendOptions
    {
        Mail,
        Images,
        Xpdl,
        Bav,
        Diagram,
        Both
    }
}
