/*
 * Builds one business-key row for each entry in an entity's BussinessKey collection. For each row,
 * the GUID recorded earlier for the same entity id and attribute id pair is reused when the passed
 * dictionary holds it; otherwise a fresh GUID is made. That GUID is then resolved to the row's id
 * through RelationGuidId under the Entitybizkey table type.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Entities;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper
{
    internal static class BusinessKeyMapper
    {
        internal static List<EntityBizKeyRelationalAdapter> BuildRelationalObjectFromCatalogObject(Prirenor.Metadata.Entities.Entity entityCatalog,
             Interfaces.IRelationGuidId relationGuidId, Dictionary<EntityAttribId, Guid> dictionaryBusinessKeyGuids)
        {
            var entBizKeyRelationalList = new List<EntityBizKeyRelationalAdapter>();

            // A null BussinessKey yields an empty list, never null. EntityKeyMapper returns null
            // in that case instead.
            if (entityCatalog.BussinessKey != null)
            {
                // Map all business keys

                foreach (var bk in entityCatalog.BussinessKey)
                {
                    // Each entry's Value is taken as the attribute GUID that the key refers to.
                    var guidAttrib = bk.Value;
                    var guidBusinessKey = GetBusinessKeyGuid(entityCatalog.Id, guidAttrib, relationGuidId, dictionaryBusinessKeyGuids);

                    var entBizKeyRelational = new EntityBizKeyRelationalAdapter
                    {
                        IdEntityBizKey = GetBusinessKeyId(guidBusinessKey, relationGuidId),
                        GuidEntityBizKey = guidBusinessKey,
                        IdEnt = GetIdEnt(entityCatalog.Id, relationGuidId),
                        IdAttrib = GetIdAttrib(guidAttrib, relationGuidId)
                    };

                    entBizKeyRelationalList.Add(entBizKeyRelational);
                }
            }

            return entBizKeyRelationalList;
        }

        private static int GetIdAttrib(Guid guidAttrib, Interfaces.IRelationGuidId relationGuidId)
        {
            var idAttrib = relationGuidId.GetId(guidAttrib, Interfaces.TableType.Attrib);

            return idAttrib;
        }

        private static int GetIdEnt(Guid? guidEnt, Interfaces.IRelationGuidId relationGuidId)
        {
            var idEnt = relationGuidId.GetId(guidEnt.Value, Interfaces.TableType.Entity);

            return idEnt;
        }

        private static int GetBusinessKeyId(Guid guidBusinessKey, Interfaces.IRelationGuidId relationGuidId)
        {
            var guidEntityBusinessKey = relationGuidId.GetId(guidBusinessKey, Interfaces.TableType.Entitybizkey);

            return guidEntityBusinessKey;
        }

        /// <summary>
        /// The lookup uses ids, not GUIDs: both the entity GUID and the attribute GUID are resolved
        /// to ids to form the EntityAttribId key, so the dictionary must be keyed by ids too. The
        /// entity Id must also have a value.
        /// </summary>
        private static Guid GetBusinessKeyGuid(Guid? guid, Guid guidAttrib, Interfaces.IRelationGuidId relationGuidId, Dictionary<EntityAttribId, Guid> dictionaryBusinessKeyGuids)
        {
            var idEnt = relationGuidId.GetId(guid.Value, Interfaces.TableType.Entity);
            var idAttrib = relationGuidId.GetId(guidAttrib, Interfaces.TableType.Attrib);
            var key = new EntityAttribId(idEnt, idAttrib);

            // A pair that is missing from the dictionary gets a fresh GUID on every call. Mapping
            // the same new key twice therefore gives two different GUIDs.
            if (!dictionaryBusinessKeyGuids.ContainsKey(key))
            {
                // This usually happens when creating a new entity for the first time...

                return Guid.NewGuid();
            }

            return dictionaryBusinessKeyGuids[key];
        }
    }
}
