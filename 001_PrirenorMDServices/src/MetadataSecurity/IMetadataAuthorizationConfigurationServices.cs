/*
 * Services contract for MetadataAuthorizationConfiguration with no members of its own; everything
 * it offers comes from ICrudServices<MetadataAuthorizationConfiguration>.
 */
using Prirenor.MD.BusinessEntities.MetadataSecurity;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.MetadataSecurity
{
    public interface IMetadataAuthorizationConfigurationServices : ICrudServices<MetadataAuthorizationConfiguration>
    {

    }
}
