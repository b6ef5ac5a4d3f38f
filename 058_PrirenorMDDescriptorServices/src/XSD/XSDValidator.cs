/*
 * Validates content as XML against the schema set the repository returns for the catalog type,
 * leaving the checking and the result to XSDUtil.Validate.
 */
namespace Prirenor.MD.DescriptorServices.XSD
{
    using Prirenor.Catalog;
    using Prirenor.Catalog.Interfaces.ValidatorServices;
    using Prirenor.Catalog.BackwardCompatibility.Interfaces;
    using Prirenor.Catalog.Tags.Entities;
    using CatalogObjects = Prirenor.Catalog.Objects;

    class XSDValidator: IValidator
    {
        IRepository _repository;

        public XSDValidator(IRepository repository)
        {
           _repository = repository;
        }

        public bool IsValid(string content, CatalogObjects type, out string message)
        {
            // The schema set is loaded on every call; nothing is cached in this class.
            return XSDUtil.Validate(_repository.LoadSchema(type).Items, content, out message);
        }
    }
}
