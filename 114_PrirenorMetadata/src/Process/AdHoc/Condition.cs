namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A condition of a live process transition expression: a property compared with a value.
    /// </summary>
    public class Condition
    {
        public string Property { get; set; }

        public string Oper { get; set; }

        public object Value { get; set; }
    }
}
