namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// The column of an attribute: size, default value and numeric precision/scale.
    /// </summary>
    public class Column
    {
        public int Size { get; set; }

        public string DefaultValue { get; set; }

        public int? NumericPrecision { get; set; }

        public int? NumericScale { get; set; }
    }
}
