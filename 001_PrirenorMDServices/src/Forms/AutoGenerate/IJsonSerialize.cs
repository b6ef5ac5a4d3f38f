/*
 * Declares serializing an object to a JSON string, plus a ScapeJson step applied to JSON text.
 */
namespace Prirenor.MD.Services.Forms.AutoGenerate
{
    internal interface IJsonSerialize
    {
        string SerializeAsJson(object obj);
        string ScapeJson(string json);
    }
}
