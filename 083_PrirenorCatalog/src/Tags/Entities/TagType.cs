/*
 * Tag kinds numbered explicitly from 1, so none equals zero.
 */
namespace Prirenor.Catalog.Tags.Entities
{
    public enum TagType
    {
        Reference = 1,
        Index = 2,
        DynamicReference = 3,
        XPath = 4,
        ParentChild = 5,
        Property = 6,
    }
}
