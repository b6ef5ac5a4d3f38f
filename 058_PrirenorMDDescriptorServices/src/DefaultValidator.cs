/*
 * Accepts any content for any catalog type: IsValid always returns true with an empty message and
 * never reads the content.
 */
namespace Prirenor.MD.DescriptorServices
{
    using Prirenor.Catalog;
    using Prirenor.Catalog.Interfaces.ValidatorServices;
    using CatalogObjects = Prirenor.Catalog.Objects;

    internal class DefaultValidator : IValidator
    {
        public bool IsValid(string content, CatalogObjects type, out string message)
        {
            message = string.Empty;
            return true;
        }
    }
}
