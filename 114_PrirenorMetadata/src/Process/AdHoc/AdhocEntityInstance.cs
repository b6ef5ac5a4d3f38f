namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A predefined instance of a live (ad hoc) process entity.
    /// </summary>
    public class AdhocEntityInstance
    {
        public System.Guid Id { get; set; }

        /// <summary>The instance values as JSON (ADHOCENTITYINSTANCE.data).</summary>
        public string Data { get; set; }

        public bool Disabled { get; set; }

        /// <summary>The instance values by name (predefined instances).</summary>
        public System.Collections.Generic.Dictionary<string, object> DataMap { get; set; } = new System.Collections.Generic.Dictionary<string, object>();

        public void AddValue(string name, object value)
        {
            DataMap[name] = value;
        }
    }
}
