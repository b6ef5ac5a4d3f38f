namespace Prirenor.Metadata.MessageTemplate
{
    /// <summary>
    /// The data of one grid placed in a message template.
    /// </summary>
    public class GridMessageTemplate
    {
    }
}
