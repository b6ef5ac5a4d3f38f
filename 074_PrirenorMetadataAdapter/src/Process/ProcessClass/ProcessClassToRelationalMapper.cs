/*
 * Fills a process class row from a catalog entry and its JSON, then hands the class's
 * configuration row to the wfConfig mapper. The relation id service turns catalog GUIDs, including
 * the parent category reference, into integer ids. The HTML parser reduces an over-long HTML
 * description to plain text.
 */
using System;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.FlowElement;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.Process.ProcessClass
{
    [DefaultInterfaceImplementation(
        LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ProcessClassToRelationalMapper : IProcessClassToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IProcessClassWfConfigToRelationalMapper _wfConfigToRelationalMapper;
        private readonly IHtmlParser _htmlParser;

        public ProcessClassToRelationalMapper(IRelationGuidId relationGuidId, IProcessClassWfConfigToRelationalMapper wfConfigToRelationalMapper, IHtmlParser htmlParser)
        {
            _relationGuidId = relationGuidId;
            _wfConfigToRelationalMapper = wfConfigToRelationalMapper;
            _htmlParser = htmlParser;
        }

        public void BuildCatalogObjectToRelational(WfClassRelational wfClassRelational, ProcessClassCatalog processClassCatalog, IJsonObject jsonObject)
        {
            wfClassRelational = wfClassRelational ?? new WfClassRelational();
            MapJObjectToWfClassRelational(processClassCatalog, jsonObject, wfClassRelational);
            // Runs after the class fields are set. It passes the current WfConfig in and replaces
            // it with whatever the config mapper returns.
            wfClassRelational.WfConfig = _wfConfigToRelationalMapper.BuildProcessClassCatalogObjectToWfConfigRelational(wfClassRelational.WfConfig, processClassCatalog, jsonObject);
        }

        private void MapJObjectToWfClassRelational(MetaDataCatalogObject processClassCatalog, IJsonObject processClassJsonObject, WfClassRelational wfClassRelational)
        {
            wfClassRelational.idWfClass = _relationGuidId.GetId(processClassCatalog.Id.Value, TableType.WfClass);
            wfClassRelational.wfClsName = processClassCatalog.CatalogName;
            wfClassRelational.wfClsDisplayName = processClassJsonObject.GetPropertyValue<string>("displayName");
            wfClassRelational.wfClsDescription = processClassJsonObject.GetPropertyValue<string>("description");
            // Descriptions longer than 4000 characters are stripped to plain text and, if still
            // too long, cut to 3999 characters. For example, 5000 characters of HTML whose text is
            // 4500 characters becomes 3999 characters, while plain text of 3000 characters is kept
            // whole. Null descriptions and those of 4000 characters or fewer pass through
            // unchanged.
            if (wfClassRelational.wfClsDescription != null && wfClassRelational.wfClsDescription.Length > 4000)
            {
                var plainTextDescription = _htmlParser.GetPlainText(wfClassRelational.wfClsDescription);
                wfClassRelational.wfClsDescription = plainTextDescription.Length > 4000 ? plainTextDescription.Substring(0, 3999) : plainTextDescription;
            }
            wfClassRelational.wfClsHelpText = processClassJsonObject.GetPropertyValue<string>("helpText");
            wfClassRelational.wfClsDisplayOrder = processClassJsonObject.GetPropertyValue<int?>("order");
            // DateTime.Parse requires creationDate to be present and parseable.
            wfClassRelational.wfClsCreationDate = DateTime.Parse(processClassJsonObject.GetPropertyValue<string>("creationDate"));
            wfClassRelational.guidWFClass = processClassCatalog.Id.Value;
            // A parent category with a baref is required: GetCategoryIdRef returns null otherwise,
            // and calling .Value on that null throws.
            wfClassRelational.idCategory = GetCategoryIdRef(processClassJsonObject.GetObjectProperty("parentCategory")).Value;
            wfClassRelational.dplyWFClass = processClassCatalog.MetadataState ?? 0;
            wfClassRelational.wfClsUseParentRadNumber = processClassJsonObject.GetPropertyValue<bool>("useParentCaseNumber");
            // The allocation principle id is always 1 and display is always true; neither is read
            // from the JSON.
            wfClassRelational.idAllocPrinciple = 1;
            var accessType = processClassJsonObject.GetPropertyValue<string>("accessType");
            // idwfAccessType changes only when accessType is non-empty, and that text must name a
            // WorkflowAccessType member or Enum.Parse throws.
            if (!string.IsNullOrEmpty(accessType))
            {
                var accessTypeValue = (int)(WorkflowAccessType)Enum.Parse(typeof(WorkflowAccessType), accessType);
                wfClassRelational.idwfAccessType = accessTypeValue;
            }
            wfClassRelational.display = true;
            wfClassRelational.wfClsHelpURL = processClassJsonObject.GetPropertyValue<string>("urlHelp");
        }

        /// <summary>
        /// Resolves a reference shaped like { baref: { ref: guid-string } } to its Category table
        /// id. Returns null when the object or its baref is missing; Guid.Parse throws on a
        /// malformed ref.
        /// </summary>
        private int? GetCategoryIdRef(IJsonObject catalogReference)
        {
            if (catalogReference != null && catalogReference.GetObjectProperty("baref") != null)
            {
                var categoryRefObject = catalogReference.GetObjectProperty("baref");
                return _relationGuidId.GetId(Guid.Parse(categoryRefObject.GetPropertyValue<string>("ref")), TableType.Category);
            }

            return null;
        }
    }
}
