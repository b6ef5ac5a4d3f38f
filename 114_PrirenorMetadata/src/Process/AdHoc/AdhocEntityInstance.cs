namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A predefined instance of a live (ad hoc) process entity.
    /// </summary>
    public class AdhocEntityInstance
    {
    }
}
