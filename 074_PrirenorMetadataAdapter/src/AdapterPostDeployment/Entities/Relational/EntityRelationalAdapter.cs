/*
 * Turns one catalog entity object into a relational entity row, along with its child business-key,
 * entity-key and extension rows. MapFromCatalog copies the identity fields first. Unless the
 * object is deleted, it then reads the JSON content and turns referenced guids into relational ids
 * through IRelationalObjectUtil. The util also supplies dictionaries of the entity's existing
 * child rows: each child found in the content reuses its existing guid and is removed from its
 * dictionary, and whatever is left at the end is appended with Deleted set. The private Add
 * helpers build each child row and append it to the lists the constructor creates.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities.Enum;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntityRelationalAdapter : IRelationalEntity
    {
        /// <summary>
        /// The lists start empty rather than null because MapFromCatalog only appends to them, so
        /// mapping twice on one instance keeps the rows from both passes.
        /// </summary>
        public EntityRelationalAdapter()
        {
            BusinessKeys = new List<EntityBizKeyRelationalAdapter>();
            EntityKeys = new List<EntityKeyRelationalAdapter>();
            EntityExs = new List<EntityExRelationalAdapter>();
        }

        public bool? IsSystem { get; set; }

        public int IdEnt { get; set; }

        public string EntName { get; set; }

        public short EntType { get; set; }

        public string EntSrc { get; set; }

        public short EntSrcType { get; set; }

        public Guid GuidEnt { get; set; }

        public bool AllowDelete { get; set; }

        public bool? EntAdministrable { get; set; }

        public short EntContentType { get; set; }

        public short EntLogged { get; set; }

        public bool EntReplicated { get; set; }

        public short DplyEnt { get; set; }

        public string EntDisplayName { get; set; }

        public string EntSurrogateKey { get; set; }

        public string EntDisplayAttrib { get; set; }

        public int? IdParentEnt { get; set; }

        public int? EntSrcCacheTimeOut { get; set; }

        public Guid? GuidSrcClass { get; set; }

        public int? IdSrcAssembly { get; set; }

        public string EntDescription { get; set; }

        public string EntSrcSystem { get; set; }

        public string EntExtSrc { get; set; }

        public int? EntSrcGlobalTimeOut { get; set; }

        public Guid? GuidReplication { get; set; }

        public string EntEKSrc { get; set; }

        public int? FormsVersion { get; set; }

        public Guid? IdAddForm { get; set; }

        public Guid? IdDisplayForm { get; set; }

        public Guid? IdEditForm { get; set; }

        public string PkName { get; set; }

        public bool? HasIdentity { get; set; }

        public Guid? GuidSystem { get; set; }

        public int? Extend { get; set; }

        public Guid? GuidSrcProvider { get; set; }

        public bool Deleted { get; set; }

        public List<EntityBizKeyRelationalAdapter> BusinessKeys { get; set; }

        public List<EntityKeyRelationalAdapter> EntityKeys { get; set; }

        public List<EntityExRelationalAdapter> EntityExs { get; set; }

        /// <summary>
        /// Content is read only when Deleted is not 1. A deleted entity therefore gets only its
        /// guid, id, name and IsSystem, and all of its existing child rows come back marked
        /// deleted.
        /// </summary>
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Related objects
            var dictionaryBizKeys = relationalObjectUtil.GetBusinessKeysDictionary();
            // Business keys and entity keys are looked up by entity id, then by attribute id, to
            // get a guid. Extensions map one entity id to a single guid, so this code handles at
            // most one extension row per entity.
            var dictionaryEntityKeys = relationalObjectUtil.GetEntityKeysDictionary();
            var dictionaryEntityEx = relationalObjectUtil.GetEntityExDictionary();

            // No related
            GuidEnt = obj.Id;
            // IdEnt must be set before the dictionaries are probed below, because every lookup in
            // them uses it as the key.
            IdEnt = relationalObjectUtil.GetRelationGuidId(GuidEnt, TableType.Entity);
            EntName = obj.Name;
            IsSystem = obj.IsSystem;
            // The catalog Deleted value is numeric; only 1 counts as deleted, and any other value
            // leads to mapping the content.
            Deleted = obj.Deleted == 1;
            if (!Deleted)
            {
                // Content must be a JSON object. The keys type, sourceType, source, logged,
                // displayName and surrogateKey are read without null checks, while the ?. reads
                // leave their property null when a key is absent.
                var content = JObject.Parse(obj.Content);

                // The source assembly is always cleared; no content key feeds it.
                IdSrcAssembly = null;
                EntType = CalculateEntType(content["type"].ToString());
                EntSrcType = CalculateEntSrcType(content["sourceType"].ToString());
                EntSrc = content["source"].ToString();
                // A missing webAdministration gives false, so this is never null after a
                // non-deleted mapping.
                EntAdministrable = content["webAdministration"]?.ToObject<bool>() ?? false;
                EntContentType = CalculateEntContentType(content["type"].ToString(), EntName);
                // Stored as 1 for true and 0 for false.
                EntLogged = (short)(content["logged"].ToObject<bool>() ? 1 : 0);
                // True only for the RepExternal source type; every other parsed source type gives
                // false.
                EntReplicated = CalculateEntReplicated(content["sourceType"].ToString());
                EntDisplayName = content["displayName"].ToString();
                EntSurrogateKey = content["surrogateKey"].ToString();
                EntDescription = content["description"]?.ToString();
                FormsVersion = content["formsVersion"]?.ToObject<int>();
                PkName = content["primaryKey"]?.ToString();
                // Only entity type 3 gets an identity column, and even then WFUSER is excluded.
                HasIdentity = EntType == 3 && EntName != "WFUSER";

                // Guids of related objects which we must look for in catalog
                var guidParentEnt = content["parentEntity"]?["baref"]?["ref"]?.ToString();
                // Parent, display attribute and extended entity are optional references. An absent
                // or empty ref leaves the value null; otherwise the ref text must parse as a Guid.
                IdParentEnt = !string.IsNullOrEmpty(guidParentEnt) ? (int?)relationalObjectUtil.GetRelationGuidId(new Guid(guidParentEnt), TableType.Entity) : null;
                string guidDisplayAttrib = content["displayAttribute"]?["baref"]?["ref"]?.ToString();
                // Unlike the other references, the display attribute is stored by the Name of its
                // catalog object, looked up by guid in the catalog dictionary, not as a relational
                // id.
                EntDisplayAttrib = string.IsNullOrEmpty(guidDisplayAttrib) ? null : relationalObjectUtil.GetCatalogDictionary()[new Guid(guidDisplayAttrib)].Name;
                string guidExtend = content["extendsFrom"]?["baref"]?["ref"]?.ToString();
                Extend = !string.IsNullOrEmpty(guidExtend) ? (int?)relationalObjectUtil.GetRelationGuidId(new Guid(guidExtend), TableType.Entity) : null;
                string guidAddForm = content["forms"]?["addForm"]?["baref"]?["ref"]?.ToString();
                string guidEditForm = content["forms"]?["editForm"]?["baref"]?["ref"]?.ToString();
                string guidDisplayForm = content["forms"]?["displayForm"]?["baref"]?["ref"]?.ToString();
                // Form references stay as catalog guids and are not turned into relational ids.
                IdAddForm = !string.IsNullOrEmpty(guidAddForm) ? (Guid?)new Guid(guidAddForm) : null;
                IdDisplayForm = !string.IsNullOrEmpty(guidDisplayForm) ? (Guid?)new Guid(guidDisplayForm) : null;
                IdEditForm = !string.IsNullOrEmpty(guidEditForm) ? (Guid?)new Guid(guidEditForm) : null;

                // Anything other than a JSON array under bussinessKey, including a missing key,
                // skips the whole key loop.
                var businessKeys = content["bussinessKey"] as JArray;
                if (businessKeys != null)
                {
                    foreach (var businessKey in businessKeys)
                    {
                        // Each array entry must carry baref.ref; its guid becomes the attribute id
                        // used for the existing-key lookups.
                        var idAttrib = relationalObjectUtil.GetRelationGuidId(new Guid(businessKey["baref"]["ref"].ToString()), TableType.Attrib);
                        // Reuses the guid of an existing key for this entity and attribute, and
                        // otherwise issues a new guid. Example: existing keys {attr 12: G1, attr
                        // 15: G2} with content listing only attribute 12 give a live row with G1
                        // here, and after the loop a deleted row for attribute 15 with G2.
                        var guidBk = dictionaryBizKeys.ContainsKey(IdEnt) ? (dictionaryBizKeys[IdEnt].ContainsKey(idAttrib) ? dictionaryBizKeys[IdEnt][idAttrib] : Guid.NewGuid()) : Guid.NewGuid();
                        AddBusinessKey(relationalObjectUtil, IdEnt, idAttrib, guidBk, false);
                        // Set as deleted the rest of business keys
                        if (dictionaryBizKeys.ContainsKey(IdEnt) && dictionaryBizKeys[IdEnt].ContainsKey(idAttrib))
                        {
                            // Removing the match is what leaves only unlisted keys for the
                            // deletion pass. An attribute repeated in the array finds nothing the
                            // second time and gets a fresh guid.
                            dictionaryBizKeys[IdEnt].Remove(idAttrib);
                        }

                        // Entity keys are produced only for non-Internal sources, since
                        // CalculateEntSrcType gives 3 for every source type except Internal.
                        if (EntSrcType == 3)
                        {
                            // Same reuse-or-new rule as for business keys, applied to the
                            // entity-key dictionary.
                            var guidEk = dictionaryEntityKeys.ContainsKey(IdEnt) ? (dictionaryEntityKeys[IdEnt].ContainsKey(idAttrib) ? dictionaryEntityKeys[IdEnt][idAttrib] : Guid.NewGuid()) : Guid.NewGuid();
                            AddEntityKey(relationalObjectUtil, IdEnt, idAttrib, guidEk, false);
                            // Set as deleted the rest of entity keys
                            if (dictionaryEntityKeys.ContainsKey(IdEnt) && dictionaryEntityKeys[IdEnt].ContainsKey(idAttrib))
                            {
                                dictionaryEntityKeys[IdEnt].Remove(idAttrib);
                            }
                        }
                    }
                }

                var external = content["external"];
                // Every external setting is optional; without an external section, all of these
                // properties stay unset.
                if (external != null)
                {
                    // Special section for external entities
                    // Obtain this data
                    EntSrcCacheTimeOut = external["cacheTimeOut"]?.ToObject<int>();
                    EntExtSrc = external["source"]?.ToString();
                    EntSrcGlobalTimeOut = external["globalTimeOut"]?.ToObject<int>();
                    EntEKSrc = external["ekTableName"]?.ToString();
                    string guidSrcClass = external["class"]?["baref"]?["ref"]?.ToString();
                    GuidSrcClass = !string.IsNullOrEmpty(guidSrcClass) ? (Guid?)new Guid(guidSrcClass) : null;
                    string guidSrcProvider = external["provider"]?["baref"]?["ref"]?.ToString();
                    GuidSrcProvider = !string.IsNullOrEmpty(guidSrcProvider) ? (Guid?)new Guid(guidSrcProvider) : null;
                    string guidReplication = external["replicationConfig"]?["baref"]?["ref"]?.ToString();
                    GuidReplication = !string.IsNullOrEmpty(guidReplication) ? (Guid?)new Guid(guidReplication) : null;
                    // The system is the catalog parent of the provider, so a provider that is
                    // referenced must be present in the catalog dictionary.
                    GuidSystem = GuidSrcProvider == null ? null : (Guid?)relationalObjectUtil.GetCatalogDictionary()[GuidSrcProvider.Value].ParentId;

                    // Add EntityEx for sourceFilter
                    var sourceFilter = external["sourceFilter"]?.ToString();
                    // An absent sourceFilter adds no live extension row, so an existing extension
                    // for this entity falls through to the deletion pass below.
                    if (sourceFilter != null)
                    {
                        // Prepare the xml
                        sourceFilter = Mapper.EntityExMapper.BuildEntXml(sourceFilter);
                        // Reuses the entity's existing extension guid, or else a new one.
                        var guidEx = dictionaryEntityEx.ContainsKey(IdEnt) ? dictionaryEntityEx[IdEnt] : Guid.NewGuid();
                        AddEntityEx(relationalObjectUtil, IdEnt, sourceFilter, guidEx, false);
                        // Set as deleted, reset this value to avoid adding it twice in the end of the function
                        if (dictionaryEntityEx.ContainsKey(IdEnt))
                        {
                            // Removing the entry stops the deletion pass from adding a second,
                            // deleted row for the same extension.
                            dictionaryEntityEx.Remove(IdEnt);
                        }
                    }
                }
            }

            // Special case: remaining attributes (=> remaining businessKeys) are to set them as deleted entities (generation of script can ensure the script is deleted or modified)
            if (dictionaryBizKeys.ContainsKey(IdEnt))
            {
                // Runs for deleted and live entities alike. Every key still in the dictionary was
                // not listed in the content, and is emitted with its old guid and Deleted true.
                foreach (var bizKey in dictionaryBizKeys[IdEnt])
                {
                    AddBusinessKey(relationalObjectUtil, IdEnt, bizKey.Key, bizKey.Value, true);
                }
            }

            // Special case: remaining attributes (=> remaining entityKeys) are to set them as deleted entities (generation of script can ensure the script is deleted or modified)
            if (dictionaryEntityKeys.ContainsKey(IdEnt))
            {
                foreach (var entityKey in dictionaryEntityKeys[IdEnt])
                {
                    AddEntityKey(relationalObjectUtil, IdEnt, entityKey.Key, entityKey.Value, true);
                }
            }

            // Special case: remaining attributes (=> more remaining entityEx) are to set them as deleted entities (generation of script can ensure the script is deleted or modified)
            if (dictionaryEntityEx.ContainsKey(IdEnt))
            {
                // The leftover extension is written with an empty filter text and marked deleted.
                AddEntityEx(relationalObjectUtil, IdEnt, "", dictionaryEntityEx[IdEnt], true);
            }
        }

        /// <summary>
        /// Builds one business-key row and appends it; its relational id comes from the util, by
        /// its guid under the Entitybizkey table type.
        /// </summary>
        private void AddBusinessKey(IRelationalObjectUtil relationalObjectUtil, int idEnt, int idAttrib, Guid guidBk, bool deleted)
        {
            var bk = new EntityBizKeyRelationalAdapter();
            bk.IdEntityBizKey = relationalObjectUtil.GetRelationGuidId(guidBk, TableType.Entitybizkey);
            bk.GuidEntityBizKey = guidBk;
            bk.IdAttrib = idAttrib;
            bk.IdEnt = idEnt;
            bk.Deleted = deleted;
            BusinessKeys.Add(bk);
        }

        /// <summary>
        /// Builds one entity-key row and appends it; its id is looked up by guid under the
        /// EntityKey table type.
        /// </summary>
        private void AddEntityKey(IRelationalObjectUtil relationalObjectUtil, int idEnt, int idAttrib, Guid guidEk, bool deleted)
        {
            var ek = new EntityKeyRelationalAdapter();
            ek.GuidEntityKey = guidEk;
            ek.IdentityKey = relationalObjectUtil.GetRelationGuidId(ek.GuidEntityKey, TableType.EntityKey);
            ek.IdEnt = idEnt;
            ek.IdAttrib = idAttrib;
            ek.Deleted = deleted;
            EntityKeys.Add(ek);
        }

        /// <summary>
        /// Extension rows always carry DplyEntityEx 0, and the passed filter text becomes EntXml.
        /// </summary>
        private void AddEntityEx(IRelationalObjectUtil relationalObjectUtil, int idEnt, string sourceFilter, Guid guidEx, bool deleted)
        {
            var ex = new EntityExRelationalAdapter();
            ex.IdEnt = idEnt;
            ex.GuidEntityEx = guidEx;
            ex.DplyEntityEx = 0;
            ex.IdEntityEx = relationalObjectUtil.GetRelationGuidId(ex.GuidEntityEx, TableType.EntityEx);
            ex.EntXml = sourceFilter;
            ex.Deleted = deleted;
            EntityExs.Add(ex);
        }

        /// <summary>
        /// Enum.Parse is case-insensitive and throws for a name that is not an EntityType member.
        /// AbstractSubSetEntity and ExpressionalEntity both collapse to 2; every other type keeps
        /// its own enum number.
        /// </summary>
        private static short CalculateEntType(string type)
        {
            // Any value not specified, (webForm, businessObject, query) must be specified as internal table
            var entType = (EntityType)Enum.Parse(typeof(EntityType), type, true);
            return entType == EntityType.AbstractSubSetEntity || entType == EntityType.ExpressionalEntity ? (short)2 : (short)entType;
        }

        /// <summary>
        /// Internal gives 1; any other parsed source type gives 3.
        /// </summary>
        private static short CalculateEntSrcType(string srcType)
        {
            return (short)((EntitySourceType)Enum.Parse(typeof(EntitySourceType), srcType, true) == EntitySourceType.Internal ? 1 : 3);
        }

        private static bool CalculateEntReplicated(string srcType)
        {
            return ((EntitySourceType)Enum.Parse(typeof(EntitySourceType), srcType, true) == EntitySourceType.RepExternal);
        }

        /// <summary>
        /// Returns 1 for InternalTable or AbstractSubSetEntity, except for the name WFUSER.
        /// Everything else returns 2, including WFUSER of those two types.
        /// </summary>
        private static short CalculateEntContentType(string type, string name)
        {
            EntityType entType = (EntityType)Enum.Parse(typeof(EntityType), type, true);
            if (entType == EntityType.InternalTable || entType == EntityType.AbstractSubSetEntity)
            {
                // Entity WFUSER is specified as system
                if (name != "WFUSER")
                {
                    return 1;
                }
            }
            return 2;
        }
    }
}
