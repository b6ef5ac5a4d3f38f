/*
 * Builds entity-key rows, one per business-key attribute, but only for entities whose source is
 * virtual or replicated. It follows the same steps as BusinessKeyMapper: a GUID is reused from the
 * dictionary keyed by entity id and attribute id, or made new if absent. Ids come from
 * RelationGuidId under the EntityKey table type.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Entities;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper
{
    internal static class EntityKeyMapper
    {
        internal static List<EntityKeyRelationalAdapter> BuildRelationalObjectFromCatalogObject(Prirenor.Metadata.Entities.Entity entityCatalog,
             Interfaces.IRelationGuidId relationGuidId, Dictionary<EntityAttribId, Guid> dictionaryEntityKeyGuids)
        {
            List<EntityKeyRelationalAdapter> toReturnValue = new List<EntityKeyRelationalAdapter>();
            // A null entity, a null BussinessKey or an entity that is neither virtual nor
            // replicated skips the loop entirely.
            if (entityCatalog != null && entityCatalog.BussinessKey != null && AdapterPostDeployment.EntityTables.Util.IsVirtualOrReplicated(entityCatalog))
            {
                // Map all business keys
                foreach (var bk in entityCatalog.BussinessKey)
                {
                    var guidAttrib = bk.Value;
                    var guidEntityKey = GetEntityKeyGuid(entityCatalog.Id, guidAttrib, relationGuidId, dictionaryEntityKeyGuids);

                    var entityKeyRelational = new EntityKeyRelationalAdapter
                    {
                        IdentityKey = GetEntityKeyId(guidEntityKey, relationGuidId),
                        GuidEntityKey = guidEntityKey,
                        IdEnt = GetIdEnt(entityCatalog.Id, relationGuidId),
                        IdAttrib = GetIdAttrib(guidAttrib, relationGuidId)
                    };

                    toReturnValue.Add(entityKeyRelational);
                }
            }
            // An empty result is returned as null, not as an empty list, so callers must check for
            // null.
            return (toReturnValue.Count > 0) ? toReturnValue : null;
        }

        private static int GetIdAttrib(Guid guidAttrib, Interfaces.IRelationGuidId relationGuidId)
        {
            int idAttrib = relationGuidId.GetId(guidAttrib, Interfaces.TableType.Attrib);
            return idAttrib;
        }

        private static int GetIdEnt(Guid? guidEnt, Interfaces.IRelationGuidId relationGuidId)
        {
            int idEnt = relationGuidId.GetId(guidEnt.Value, Interfaces.TableType.Entity);
            return idEnt;
        }

        private static int GetEntityKeyId(Guid guidBusinessKey, Interfaces.IRelationGuidId relationGuidId)
        {
            var guidEntityBusinessKey = relationGuidId.GetId(guidBusinessKey, Interfaces.TableType.EntityKey);
            return guidEntityBusinessKey;
        }

        /// <summary>
        /// Both GUIDs are resolved to ids to build the dictionary key. A pair that is not present
        /// gets a new GUID each time this is called.
        /// </summary>
        private static Guid GetEntityKeyGuid(Guid? guid, Guid guidAttrib, Interfaces.IRelationGuidId relationGuidId, Dictionary<EntityAttribId, Guid> dictionaryEntityKeyGuids)
        {
            int idEnt = relationGuidId.GetId(guid.Value, Interfaces.TableType.Entity);
            int idAttrib = relationGuidId.GetId(guidAttrib, Interfaces.TableType.Attrib);
            EntityAttribId key = new EntityAttribId(idEnt, idAttrib);
            if (!dictionaryEntityKeyGuids.ContainsKey(key))
            {
                // This usually happens when creating a new entity for the first time...
                return Guid.NewGuid();
            }
            return dictionaryEntityKeyGuids[key];
        }
    }
}
