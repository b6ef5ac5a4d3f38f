/*
 * Two payload formats; with no explicit values, XML is zero and JSON is one.
 */
namespace Prirenor.BusinessEntities.Systems
{
    public enum ContentType
    {
        XML,
        JSON
    }
}
