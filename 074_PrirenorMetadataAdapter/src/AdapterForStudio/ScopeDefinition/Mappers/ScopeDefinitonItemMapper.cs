/*
 * Maps a scope item catalog object onto one ScopeDefinitionItemRelational row, copying its Ids,
 * related entity, names and texts, and storing its item type and data type as integers.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Scopes;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.Mappers
{
    class ScopeDefinitonItemMapper : IAdapterMapper<ScopeDefinitionItemRelational>
    {
        public IEnumerable<ScopeDefinitionItemRelational> BuildRelationalObjects(IEnumerable<MetadataObjectAdapter> catalogObjects)
        {

            var relationalObjects = new List<ScopeDefinitionItemRelational>();

            // Reads only the first object, which must be a ScopeItemDefinition or the cast throws;
            // an empty sequence leaves it null, and the initializer below then throws on Id.
            var catalogObject = (ScopeItemDefinition)catalogObjects.FirstOrDefault();

            // The parent Id becomes GuidScopeDef, which links the item to its scope definition
            // row. Item type and data type are cast to int. A null metadata state stays null and
            // is later written as 0 by the script builders.
            relationalObjects.Add(new ScopeDefinitionItemRelational
                                      {
                                          GuidScopeItemDef = catalogObject.Id,
                                          GuidScopeDef = catalogObject.ParentId,
                                          GuidEnt = catalogObject.RelatedEntity,
                                          SidName = catalogObject.CatalogName,
                                          SidItemType = (int)catalogObject.ItemType,
                                          SidDataType = (int)catalogObject.DataType,
                                          SidDisplayName = catalogObject.DisplayName,
                                          SidDescription = catalogObject.Description,
                                          SidHelpText = catalogObject.HelpText,
                                          DplyScopeItemDef = catalogObject.MetadataState != null ? (int?)catalogObject.MetadataState : null
                                      });

            return relationalObjects;
        }
    }
}
