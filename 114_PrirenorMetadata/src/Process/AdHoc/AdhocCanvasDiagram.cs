namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The canvas (drawing) of a live process diagram.
    /// </summary>
    public class AdhocCanvasDiagram
    {
    }
}
