/*
 * Maps a scope catalog object onto one ScopeDefinitionRelational row, copying its Id, its parent
 * Id and its metadata state.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Scopes;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.Mappers
{
    class ScopeDefinitionMapper : IAdapterMapper<ScopeDefinitionRelational>
    {
        public IEnumerable<ScopeDefinitionRelational> BuildRelationalObjects(IEnumerable<MetadataObjectAdapter> catalogObjects)
        {

            var relationalObjects = new List<ScopeDefinitionRelational>();

            // Only the first input object is read, and it must be a ScopeAttribute or the cast
            // throws; on an empty sequence it is null and reading Id throws.
            var catalogObject = (ScopeAttribute)catalogObjects.FirstOrDefault();

            // A missing metadata state stays null here; the script builders later write it as 0.
            relationalObjects.Add(new ScopeDefinitionRelational
                                      {
                                          GuidScopeDef = catalogObject.Id,
                                          DplyScopeDef = catalogObject.MetadataState != null ? (int?)catalogObject.MetadataState : null,
                                          GuidParent = catalogObject.ParentId
                                      });

            return relationalObjects;
        }
    }
}
