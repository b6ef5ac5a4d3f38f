namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Marks a shape that holds other shapes (pools, groups): selection and dragging treat it as
    /// a container.
    /// </summary>
    public interface IContainerShape
    {
    }
}
