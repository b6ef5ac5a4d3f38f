using Newtonsoft.Json;

namespace Prirenor.Cloud.Catalog.Common.Serialization
{
    /// <summary>
    /// Reads an export/import package from a JSON stream without loading the text whole.
    /// </summary>
    public class ExportImportReader
    {
        public ExportImportPackage ReadFromJsonReader(JsonReader reader)
        {
            return JsonSerializer.CreateDefault().Deserialize<ExportImportPackage>(reader);
        }
    }
}
