namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// The external source of an attribute of a virtual or replicated entity.
    /// </summary>
    public class AttribExternal
    {
        public string Source { get; set; }

        public bool Exclude { get; set; }

        public bool AutoFill { get; set; }
    }
}
