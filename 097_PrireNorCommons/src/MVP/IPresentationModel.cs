namespace PrireNor.Commons.MVP
{
    /// <summary>
    /// Marker for the presentation models that views and presenters are bound to.
    /// </summary>
    public interface IPresentationModel
    {
    }
}
