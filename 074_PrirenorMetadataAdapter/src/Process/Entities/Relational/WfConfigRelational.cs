/*
 * Builds the configuration row owned by a process class, from the same catalog object as the class
 * itself. The row's guid is generated once and kept, and idWfClass is derived from the object id,
 * so it matches the owning WfClassRelational's idWfClass. Task and property logging are always on.
 * The alarm and notification flags are read from the content and are required when the object is
 * not deleted.
 */
using System;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Catalog;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    public class WfConfigRelational : IRelationalWfConfig
    {
        /// <summary>
        /// Is this row a system data or not
        /// </summary>
        public bool? IsSystem { get; set; }
        public int idWfConfig { get; set; }
        public bool enableTaskLogging { get; set; }
        public bool enablePropertyLogging { get; set; }
        public bool enableAlarms { get; set; }
        public bool enableNotifications { get; set; }
        public int idWfClass { get; set; }
        public Guid guidWfConfig { get; set; }
        public short dplyWfConfig { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // A guid generated once is reused on later mappings, keeping idWfConfig stable.
            if (this.guidWfConfig == Guid.Empty) this.guidWfConfig = Guid.NewGuid();
            this.idWfConfig = relationalObjectUtil.GetRelationGuidId(this.guidWfConfig, Adapter.Interfaces.TableType.WfConfig); 
            this.idWfClass = relationalObjectUtil.GetRelationGuidId(obj.Id, Adapter.Interfaces.TableType.WfClass);
            this.enableTaskLogging = true;
            this.enablePropertyLogging = true;
            this.enableTaskLogging = true;
            this.dplyWfConfig = (short)obj.MetadataState;
            this.Deleted = (obj.Deleted == 1);

            if (!Deleted)
            {
                JObject runtimeInfo = JObject.Parse(obj.Content);
                // Both keys must exist in the content.
                this.enableAlarms = runtimeInfo["enableAlarms"].ToObject<bool>();
                this.enableNotifications = runtimeInfo["enableNotifications"].ToObject<bool>();
            }
        }
    }

}
