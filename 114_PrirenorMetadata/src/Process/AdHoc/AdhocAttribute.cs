namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// An attribute of a live process entity (035's GetAdhocAttrib* XPath functions find it by GUID
    /// and read its name).
    /// </summary>
    public class AdhocAttribute
    {
        public System.Guid AttribGuid { get; set; }

        public string Name { get; set; }
    }
}
