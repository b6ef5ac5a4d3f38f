/*
 * Turns a relational fact row into a catalog Fact object. The fact's parent id is its left
 * entity's GUID, and the right entity and parent relation GUIDs are carried as plain references.
 * Apart from the relation type, every field is copied without checks.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers
{
    internal class FactMapper : IMapper
    {
        public Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration)
        {
            // The cast throws InvalidCastException for any other row type; the configuration
            // argument is not used.
            Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational.FactRelational factRelational = (Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational.FactRelational)relationalObject;
            // RelationalType is a direct cast of IdFactRelationType, so an id outside the enum
            // gives an unnamed value rather than an error; DeployOnParent is fixed to false.
            Metadata.Entities.Fact entity = new Metadata.Entities.Fact
            {
                DeployOnParent = false,
                CatalogName = factRelational.FactName,
                Id = factRelational.GuidFact,
                ParentId = factRelational.GuidLeftEntity,
                DisplayName = factRelational.FactDisplayName,
                RelationalType = ((FactRelationalType)(factRelational.IdFactRelationType)),
                Source = factRelational.FactSrc,
                AttribSource = factRelational.AttribSrc,
                AttribSourceSingleLeft = factRelational.AttribSrcSingleLeft,
                Logged = factRelational.FactLogged,
                Bidirectional = factRelational.Bidirectional,
                Order = factRelational.FactDisplayOrder,
                Visible = factRelational.IsVisible,
                RightEntity = factRelational.GuidRightEntity,
                ParentRelation = factRelational.GuidParentRelational,
                MetadataState = factRelational.DplyFact,
                Automapped = factRelational.Automapped
            };

            return entity;
        }
    }

}
