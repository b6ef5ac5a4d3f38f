/*
 * Turns a relational fact row into a Fact catalog object by copying fields one to one. The left
 * entity becomes the Fact's parent, and the right entity and parent relation are carried as
 * references. The input must be a FactRelational, otherwise the cast throws.
 */
using System;
using Prirenor.DA;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Migrator.Entities.Relational;
using Prirenor.Metadata.Entities;

namespace Prirenor.Metadata.Adapter.Migrator.Entities.Mappers
{
    internal class FactMapper : IMapper
    {
        #region IMapper

        public MetadataObjectAdapter BuildCatalogObject( IMigratorObject relationalObject, CConfiguration configuration )
        {
            var factRelational = (FactRelational)relationalObject;
            // The integer relation type is cast straight to FactRelationalType. A C# enum cast
            // does not check the value, so an integer that names no member is stored as is.
            // DeployOnParent is always false.
            var fact = new Fact
            {
                DeployOnParent = false,
                CatalogName = factRelational.FactName,
                Id = factRelational.GuidFact,
                ParentId = factRelational.GuidLeftEntity,
                DisplayName = factRelational.FactDisplayName,
                RelationalType = (Metadata.Entities.Enum.FactRelationalType)factRelational.IdFactRelationType,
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
            return fact;
        }

        #endregion
    }
}
