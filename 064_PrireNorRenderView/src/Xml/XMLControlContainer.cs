namespace PrireNor.Render.View.Xml
{
    /// <summary>
    /// Marks the XML renderers that hold child renderers (page and containers).
    /// </summary>
    public interface XMLControlContainer
    {
    }
}
