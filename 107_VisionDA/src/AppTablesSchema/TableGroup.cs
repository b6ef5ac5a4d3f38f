/*
 * Declares a content-category enum and an interface that exposes a table group's category.
 */
namespace Vision.DA.AppTablesSchema
{
    public enum TableContentType
    {
        Constant,
        Metadata,
        Data,
        Log,
        Undefined
    }

    public interface ITableGroup
    {
        TableContentType ContentType { get; }
    }
}
