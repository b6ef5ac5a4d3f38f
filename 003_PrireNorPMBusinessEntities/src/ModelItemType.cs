namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// Kind of an item opened in the modeler (see ModelItem).
    /// </summary>
    public enum ModelItemType
    {
        Diagram,
        SubProcess
    }
}
