/*
 * Builds the relational row for one process version by mapping two kinds of catalog object onto
 * the same instance. A Process object sets ids, state, version details, tolerances, case access
 * type and form references from its "runtime" section. A ProcessSettings object adds the estimated
 * duration, risk time and mobile access. Settings data is read only when the instance is not
 * deleted, a state that only a Process mapping sets. Objects of any other type are ignored.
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
    internal class WorkflowRelational : IRelationalWorkflow
    {
        /// <summary>
        /// Is this row a system data or not
        /// </summary>
        public bool? IsSystem { get; set; }
        public int idWorkflow { get; set; }
        public string wfVersion { get; set; }
        public byte[] wfDocument { get; set; }
        public DateTime wfCreationDate { get; set; }
        public int? wfEstimatedDuration { get; set; }
        public int idWFClass { get; set; }
        public Guid guidWorkflow { get; set; }
        public int? wfLowTolerance { get; set; }
        public int? wfHighTolerance { get; set; }
        public int wfExtEstimatedDuration { get; set; }
        public byte? wfEnvironment { get; set; }
        public int? idScopeDef { get; set; }
        public bool wfSupportsScopes { get; set; }
        public short dplyWorkflow { get; set; }
        public byte[] wfImage { get; set; }
        public int? idPool { get; set; }
        public byte[] wfXPDL { get; set; }
        public string wfModelerCreationVersion { get; set; }
        public string wfModelerVersion { get; set; }
        public byte[] wfDocumentationSettings { get; set; }
        public int? wfCaseAccessType { get; set; }
        public int? wfRenderVersion { get; set; }
        public int? formsVersion { get; set; }
        public Guid? idGlobalForm { get; set; }
        public Guid? idSummaryForm { get; set; }
        public bool wfMobileAccess { get; set; }
        public bool wfActive { get; set; }
        public int? atRiskTime { get; set; }
        public bool Deleted { get; set; }
        
        /// <summary>
        /// Map from catalog info
        /// </summary>
        /// <param name="obj"></param>
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            if (obj.Type == Prirenor.Catalog.Objects.Process)
            {
                this.idWorkflow = relationalObjectUtil.GetRelationGuidId(obj.Id, Adapter.Interfaces.TableType.Workflow);
                // ParentId must hold a value; it is mapped through the WfClass table to link the
                // process class.
                this.idWFClass = relationalObjectUtil.GetRelationGuidId((Guid)obj.ParentId, Adapter.Interfaces.TableType.WfClass);
                this.guidWorkflow = obj.Id;
                this.dplyWorkflow = (short)obj.MetadataState;
                this.Deleted = (obj.Deleted == 1);

                string modelerVersion = relationalObjectUtil.GetModelerVersion();
                // The modeler version reported by the util is used for both the creation and the
                // current version on every Process mapping.
                this.wfModelerVersion = this.wfModelerCreationVersion = modelerVersion;

                if (!Deleted)
                {
                    // Most fields come from the "runtime" section and its nested "version" object.
                    // isActive, numberVersion, versionCreationDate and supportsScopes are
                    // required, while tolerances and render or form versions may be absent and
                    // then become null.
                    var runtimeInfo = JObject.Parse(obj.Content)["runtime"];
                    var version = runtimeInfo["version"];
                    this.wfActive = version["isActive"].ToObject<bool>();
                    this.wfVersion = version["numberVersion"].ToString();
                    // The date is parsed with the current culture.
                    this.wfCreationDate = DateTime.Parse(runtimeInfo["versionCreationDate"].ToString());
                    this.wfHighTolerance = version["upperLimit"]?.ToObject<int>();
                    this.wfLowTolerance = version["lowerLimit"]?.ToObject<int>();
                    this.wfSupportsScopes = runtimeInfo["supportsScopes"].ToObject<bool>();
                    this.wfRenderVersion = runtimeInfo["renderVersion"]?.ToObject<int>();
                    this.formsVersion = runtimeInfo["formsVersion"]?.ToObject<int>();
                    string caseAccess = runtimeInfo["caseAccessType"]?.ToString();
                    if (!string.IsNullOrEmpty(caseAccess))
                    {
                        // The case access value is parsed case-sensitively and stored as the
                        // WorkflowSecurityType numeric value. When the key is absent, the field
                        // keeps its previous value.
                        this.wfCaseAccessType = (int)((WorkflowSecurityType)Enum.Parse(typeof(WorkflowSecurityType), caseAccess));
                    }

                    string globalFormRef = runtimeInfo["globalFormRef"]?["baref"]?["ref"].ToString();
                    // An empty or missing form reference leaves the form id null; otherwise the
                    // text must be a valid guid.
                    this.idGlobalForm = string.IsNullOrEmpty(globalFormRef) ? null : (Guid?)new Guid(globalFormRef);

                    string summaryFormRef = runtimeInfo["summaryFormRef"]?["baref"]?["ref"].ToString();
                    this.idSummaryForm = string.IsNullOrEmpty(summaryFormRef) ? null : (Guid?)new Guid(summaryFormRef);
                }
            }
            else if (obj.Type == Prirenor.Catalog.Objects.ProcessSettings)
            {
                // Deleted here is whatever an earlier Process mapping left on this instance, false
                // on a fresh one; ProcessSettings objects do not change it.
                if (!Deleted)
                {
                    var info = JObject.Parse(obj.Content);
                    this.wfEstimatedDuration = info["estimatedDuration"]?.ToObject<int>();
                    this.atRiskTime = info["riskTime"]?.ToObject<int>();
                    // mobileAccess is required, while estimatedDuration and riskTime become null
                    // when absent.
                    this.wfMobileAccess = info["mobileAccess"].ToObject<bool>();
                }
            }
        }
    }
}
