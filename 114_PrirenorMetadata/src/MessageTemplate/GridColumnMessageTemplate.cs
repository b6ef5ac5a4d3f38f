namespace Prirenor.Metadata.MessageTemplate
{
    /// <summary>
    /// A column of a grid placed in a message template; its display name is localized under
    /// "{Guid}:DisplayName".
    /// </summary>
    public class GridColumnMessageTemplate
    {
        public System.Guid Guid { get; set; }

        public string DisplayName { get; set; }
    }
}
