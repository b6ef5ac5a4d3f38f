/*
 * Resolves entity-model names and ids for the XPath evaluator by reading live metadata from
 * CEntityManager and the scope definition facade. Each method looks up an entity (by name or id)
 * or a scope item definition and returns one property of it: an id, a guid, a related entity id or
 * the surrogate key name. The attribute, fact and scope guid lookups return null for a
 * non-positive id or an unknown name instead of querying.
 */
using PrireNor.ContextManager;
using PrireNor.EntityManager;
using System;

namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
    internal class EntityConnector : IEntityConnector
    {
        public Int32 GetEntityId(String name)
        {
            return CEntityManager.GetEntity(name).Id;
        }

        public Guid GetEntityGuid(String name)
        {
            return CEntityManager.GetEntity(name).GuidEnt;
        }

        /// <summary>
        /// Attribute names are resolved through CEMUtil.GetAttributeByKey on the entity; a null
        /// result from it yields null here.
        /// </summary>
        public Guid? GetAttributeGuidByName(Int32 idEntity, String name)
        {
            if (idEntity > 0)
            {
                var attr = CEMUtil.GetAttributeByKey(CEntityManager.GetEntity(idEntity), name);
                if (attr != null)
                {
                    return attr.GuidAttrib;
                }
            }
            return null;
        }

        public Guid? GetFactGuidByName(Int32 idEntity, String name)
        {
            if (idEntity > 0)
            {
                CEntity entity = CEntityManager.GetEntity(idEntity);
                // Only facts keyed directly by this name on the entity are considered; the
                // ContainsKey check turns an unknown name into null.
                if (entity.Facts.ContainsKey(name))
                {
                    return entity.Facts[name].GuidFact;
                }
            }
            return null;
        }

        public Guid? GetScopeAttributeGuidByName(Int32 idScopeDefinition, String name)
        {
            if (idScopeDefinition > 0)
            {
                var scopeItemDefinition = ScopeDefinitionFacade.getScopeItemDefinition(idScopeDefinition, name);
                if (scopeItemDefinition != null)
                {
                    return scopeItemDefinition.GetGuid();
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Searches the entity's attributes, then its user-associated attributes, then its facts;
        /// the first collection holding the name wins, and for a fact the right-hand entity is
        /// returned. There is no positive-id guard here.
        /// </summary>
        public Int32? GetRelatedEntity(Int32 idEntity, String name)
        {
            CEntity entity = CEntityManager.GetEntity(idEntity);
            if (entity.Attributes.ContainsKey(name))
            {
                return entity.Attributes[name].IdRelatedEntity;
            }
            if (entity.AttributesAssociatedUser.ContainsKey(name))
            {
                return entity.AttributesAssociatedUser[name].IdRelatedEntity;
            }
            if (entity.Facts.ContainsKey(name))
            {
                return entity.Facts[name].IdRightEntity;
            }
            return null;
        }

        public Int32? GetRelatedEntityForScopeItemDefinition(Int32 idScopeDefinition, String name)
        {
            if (idScopeDefinition > 0)
            {
                var scopeItemDefinition = ScopeDefinitionFacade.getScopeItemDefinition(idScopeDefinition, name);
                return ((ScopeItemDefinition)scopeItemDefinition).getIdEntity();
            }
            return null;
        }

        public String GetEntitySurrogateKeyName(Int32 idEntity)
        {
            return CEntityManager.GetEntity(idEntity).SurrogateKey;
        }
    }
}
