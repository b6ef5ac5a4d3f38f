namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A predefined value of a live process data schema property: its key and the value shown
    /// (017's LiveProcessDataSchemaService reads them from the schema JSON, 031's SaveDataProcessor
    /// builds the suggested entity from them).
    /// </summary>
    public class PredefinedValue
    {
        public System.Guid? Key { get; set; }

        public string Value { get; set; }
    }
}
