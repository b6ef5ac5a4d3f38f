/*
 * Builds the relational row for a process class from its catalog object, along with the single
 * configuration row it owns. Ids, guid, name, state and the deleted flag are always set. The
 * WfConfig child is created once and remapped from the same object on every call. For objects not
 * deleted, display fields, dates, category and access type come from the content JSON, while the
 * allocation principle and display flag are fixed values.
 */
using System;
using System.Linq;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Process.Common;
using Newtonsoft.Json.Linq;
using Prirenor.Injection;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    /// <summary>
    /// Represents a business rule in the metadata database
    /// </summary>
    internal class WfClassRelational : IRelationalWfClass
    {
        /// <summary>
        /// Is this row a system data or not
        /// </summary>
        public bool? IsSystem { get; set; }
        public int idWfClass { get; set; }
        public string wfClsName { get; set; }
        public string wfClsDisplayName { get; set; }
        public string wfClsDescription { get; set; }
        public string wfClsHelpText { get; set; }
        public int? wfClsDisplayOrder { get; set; }
        public DateTime wfClsCreationDate { get; set; }
        public Guid guidWFClass { get; set; }
        public int idCategory { get; set; }
        public int idAllocPrinciple { get; set; }
        public int idwfAccessType { get; set; }
        public bool display { get; set; }
        public bool? wfClsUseParentRadNumber { get; set; }
        public short dplyWFClass { get; set; }
        public string wfClsHelpURL { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// Reused across mappings, so its generated guid and id stay stable.
        /// </summary>
        public WfConfigRelational WfConfig { get; set; }

        /// <summary>
        /// Maps from catalog to relational table
        /// </summary>
        /// <param name="obj"></param>
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            this.idWfClass = relationalObjectUtil.GetRelationGuidId(obj.Id, Adapter.Interfaces.TableType.WfClass);
            this.guidWFClass = obj.Id;
            this.wfClsName = obj.Name;
            this.dplyWFClass = (short)obj.MetadataState;
            this.Deleted = (obj.Deleted == 1);
            this.WfConfig = this.WfConfig ?? new WfConfigRelational();
            this.WfConfig.MapFromCatalog(obj, relationalObjectUtil);

            if (!Deleted)
            {
                JObject runtimeInfo = JObject.Parse(obj.Content);
                // displayName is required; the other text fields become null when absent.
                this.wfClsDisplayName = runtimeInfo["displayName"].ToString();
                this.wfClsDescription = relationalObjectUtil.FormatDescription(runtimeInfo["description"]?.ToString());
                this.wfClsHelpText = runtimeInfo["helpText"]?.ToString();
                this.wfClsDisplayOrder = runtimeInfo["order"]?.ToObject<int>();
                // The date is parsed with the current culture, and a missing creationDate makes
                // the parse throw.
                this.wfClsCreationDate = DateTime.Parse(runtimeInfo["creationDate"]?.ToString());
                this.wfClsUseParentRadNumber = runtimeInfo["useParentCaseNumber"]?.ToObject<bool>();
                this.wfClsHelpURL = runtimeInfo["urlHelp"]?.ToString();
                // These two values are fixed for every class row.
                this.idAllocPrinciple = 1;
                this.display = true;
                // idCategory is changed only when a parent category reference is present;
                // otherwise it keeps its previous value, 0 on a fresh instance.
                var catRef = runtimeInfo["parentCategory"]?["baref"]["ref"].ToString();
                if (!string.IsNullOrEmpty(catRef))
                {
                    this.idCategory = relationalObjectUtil.GetRelationGuidId(new Guid(catRef), Adapter.Interfaces.TableType.Category);
                }

                string accessType = runtimeInfo["accessType"]?.ToString();
                if (!string.IsNullOrEmpty(accessType))
                {
                    // The access type parse is case-sensitive and stores the enum's numeric value.
                    this.idwfAccessType = (int)(WorkflowAccessType)Enum.Parse(typeof(WorkflowAccessType), accessType);
                }
            }
        }
    }
}
