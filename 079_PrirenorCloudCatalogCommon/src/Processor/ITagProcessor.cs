/*
 * Processes one catalog object at a time, with no root or return value.
 */
namespace Prirenor.Cloud.Catalog.Common.Processor
{
    public interface ITagProcessor
    {
        void Process(CatalogObject catalogObject);
    }
}
