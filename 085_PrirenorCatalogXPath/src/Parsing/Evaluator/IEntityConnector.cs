/*
 * Declares name-based lookups: entity names to integer ids or GUIDs, then attribute, fact and
 * related-entity names within an entity id, or scope-attribute names within a scope definition id.
 */
using System;

namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
    public interface IEntityConnector
    {
        int GetEntityId(string name);
        Guid GetEntityGuid(string name);

        Guid? GetAttributeGuidByName(int idEntity, string name);
        Guid? GetFactGuidByName(int idEntity, string name);

        Guid? GetScopeAttributeGuidByName(int idScopeDefinition, string name);

        int? GetRelatedEntity(int idEntity, string name);
        int? GetRelatedEntityForScopeItemDefinition(int idScopeDefinition, string name);
        string GetEntitySurrogateKeyName(int idEntity);

    }
}
