/*
 * Builds the data sent back for stakeholder entities. Each entity's template is looked up, each of
 * the template's XPaths is evaluated against the entity, and the result is flattened into a string
 * per XPath. GetTemplateData takes either one BaseEntity or an ArrayList of them. A list is sorted
 * by id, its size is recorded in PaginationInf, and only the current page is kept. Each kept
 * entity then goes through GetEntityTemplateData, GetDataTemplates and GetValuesFromXpath. Files,
 * related entities, file lists, dates and plain values each get their own string form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Templates.Model;
using Prirenor.UtilCommon;
using PrireNor.BL.EntityTemplates;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Facts.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Web.Services.Rest.StakeholderHandler.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal partial class EntityTemplateHelper : IEntityTemplateHelper
    {
        /// <summary>
        /// Source of template XPath definitions, both per template and per entity.
        /// </summary>
        private readonly ITemplates _templates;
        /// <summary>
        /// Used only to turn uploaded picture bytes into a hash code string.
        /// </summary>
        private readonly IEntityHelper _entityHelper;
        public EntityTemplateHelper(ITemplates templates, IEntityHelper entityHelper)
        {
            _templates = templates;
            _entityHelper = entityHelper;
        }
        /// <summary>
        /// Evaluates each distinct, non-empty XPath once. The first occurrence wins, and later
        /// duplicates are skipped so Add never throws. A value in the result can be null when the
        /// XPath yields null.
        /// </summary>
        public Dictionary<string, string> GetDataTemplates(List<TemplateXPath> templateXPaths, IXPathable baseEntity)
        {

            Dictionary<string, string> dictionaryValues = new Dictionary<string, string>();
            foreach (var xpath in templateXPaths)
            {
                var xpathValue = xpath.XPath;

                if (!string.IsNullOrEmpty(xpathValue) && !dictionaryValues.ContainsKey(xpathValue))
                {
                    var value = EvalueXpath(baseEntity, xpathValue);
                    dictionaryValues.Add(xpathValue, value);
                }
            }

            return dictionaryValues;

        }

        /// <summary>
        /// Any value other than a BaseEntity or an ArrayList produces an empty list. pagInf is only
        /// touched in the list branch.
        /// </summary>
        public List<EntityTemplateData> GetTemplateData(object values, PaginationInf pagInf,
        ParameterDataCollectionsVO parameters)
        {
            var stakeholders = new List<EntityTemplateData>();

            // single result
            if (values is BaseEntity)
            {
                var baseEntity = values as BaseEntity;

                var entityTemplate = GetEntityTemplateData(baseEntity, parameters);
                stakeholders.Add(entityTemplate);
            }

            // List of results
            if (values is ArrayList)
            {

                var compareField = new List<BaseEntityComparerUnit>
                {
                    new BaseEntityComparerUnit("id", false)
                };
                var baseEntityComparer = new BaseEntityComparer(compareField);
                // ToArray with typeof(BaseEntity) throws InvalidCastException if any element is
                // not a BaseEntity.
                var entityArray = (values as ArrayList).ToArray(typeof(BaseEntity)) as BaseEntity[];
                Array.Sort(entityArray, baseEntityComparer);
                var sortedValues = new ArrayList(entityArray);
                // The total is the full count before paging, so the client sees how many records
                // exist even though only one page is returned.
                pagInf.TotalRecords = sortedValues.Count;

                var sortedValueList = GetPaginationData(sortedValues, pagInf);

                foreach (BaseEntity baseEntity in sortedValueList)
                {
                    var entityTemplate = GetEntityTemplateData(baseEntity, parameters);
                    stakeholders.Add(entityTemplate);
                }
            }

            return stakeholders;
        }

        public List<TemplateXPath> GetTemplateXPaths(Guid templateGuid)
        {
            var xpaths = _templates.GetTemplateXPaths(templateGuid);
            return xpaths;
        }
        public List<TemplateXPath> GetEntityDefaultTemplateXPaths(Guid entityGuid, bool isProcessData)
        {
            var xpaths = _templates.GetEntityDefaultTemplateXPaths(entityGuid, isProcessData);
            return xpaths;
        }
        /// <summary>
        /// OData requests use their own template lookup, keyed only by entity GUID. Other requests
        /// are also keyed by process flag, user and template type.
        /// </summary>
        private ProcessEntityTemplateXPath GetTemplateCache(ParameterDataCollectionsVO parameters)
        {
            if (parameters.IsOData)
            {
                return _templates.GetProcessEntityOdataTemplateXPaths(parameters.EntityGuid, parameters.IsOData);
            }
            else
            {
                return _templates.GetProcessEntityTemplateXPaths(parameters.EntityGuid, parameters.IsProcessData, parameters.Credential.UserId, parameters.TemplateType);
            }
        }

        private sbyte[] SaveImageInBuffer(Image image)
        {
            MemoryStream ms = new MemoryStream();
            image.Save(ms, ImageFormat.Jpeg);

            var buffer = new sbyte[ms.Length];
            ms.Position = 0;

            ms.Read((byte[])(Array)buffer, 0, (int)ms.Length);
            return buffer;
        }

        /// <summary>
        /// Evaluates the XPath with the shared XPathUtil, then hands the raw result to
        /// GetValuesFromXpath to get a string.
        /// </summary>
        private string EvalueXpath(IXPathable subEntity, string xpath)
        {

            var attibValue = XPathUtil.evaluateXPath(subEntity, xpath, false);

            return GetValuesFromXpath(attibValue);
        }

        /// <summary>
        /// The result is null only when the evaluated value itself is null. A file record with no
        /// data gives an empty string instead.
        /// </summary>
        public string GetValuesFromXpath(object attibValue)
        {
            var entityValue = "";
            var baseEntity = attibValue as IBaseEntity;
            var arrayValues = attibValue as ArrayList;
            if (baseEntity is not null)
            {
                var fileRecord = baseEntity as FileUploadRecord;
                if (fileRecord is not null)
                {
                    var imageByte = fileRecord.getData();
                    if (imageByte != null)
                    {
                        var buffer = UtilCommons.ArrayConvertToByte(imageByte);
                        entityValue = _entityHelper.GetPictureHashCode(buffer).ToString();
                    }
                    else
                    {
                        entityValue = string.Empty;
                    }
                }
                else
                {
                    // A related entity is shown through its entity's display attribute. When that
                    // attribute is empty, its surrogate key is used instead, and either one is
                    // evaluated as an XPath on the referenced record.
                    var ent = CEntityManager.GetEntity(baseEntity.getIdEnt());
                    var display = ent!.DisplayAttrib;
                    entityValue = string.IsNullOrEmpty(display) ? XPathUtil.evaluateXPath(baseEntity, baseEntity.getSurrogateKey()).ToString() : XPathUtil.evaluateXPath(baseEntity, display).ToString();
                }
            }
            else if (arrayValues is not null)
            {
                // Only FileUploadRecord items are kept, each as an [id, fileName] pair. Two files
                // give [["1","a.png"],["2","b.gif"]], and a list with no files gives [].
                var jArray = new JArray();
                foreach (FileUploadRecord fu in arrayValues.OfType<FileUploadRecord>())
                {
                    jArray.Add(
                    new JArray
                    {
                        fu.id.ToString(), fu.fileName
                    });
                }
                entityValue = jArray.ToString(Formatting.None);
            }
            else if (attibValue is DateTime)
            {
                // Invariant patterns give the form MM/dd/yyyy HH:mm:ss whatever the server culture
                // is.
                entityValue = ((DateTime)attibValue).ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.InvariantCulture.DateTimeFormat.LongTimePattern);
            }
            else
            {
                entityValue = attibValue == null ? null : attibValue.ToString();
            }
            return entityValue;
        }

        /// <summary>
        /// Resolves the final entity type of the record and loads that type's template. It fills in
        /// the template's values, key, timestamp and template GUID.
        /// </summary>
        private EntityTemplateData GetEntityTemplateData(BaseEntity subEntity, ParameterDataCollectionsVO parameters)
        {
            var entityGuid = CEntityManager.GetEntityGuidFromId(subEntity.GetIdFinalEntity());

            var entityTemplateData = new EntityTemplateData
            {
                GuidEntity = entityGuid.ToString()
            };

            // This writes into the caller's shared parameters object, so each entity in a list
            // overwrites EntityGuid before its own template lookup.
            parameters.EntityGuid = entityGuid;
            ProcessEntityTemplateXPath processEntityTemplateXPath = GetTemplateCache(parameters);

            IXPathable subEntityFinal = subEntity;
            // When the final entity type differs from the record's own type, the first element
            // returned by GetNewScopeEntity is evaluated instead of the record.
            if (entityGuid != subEntity.getGuidEnt())
            {
                subEntityFinal = GetNewScopeEntity(subEntity, entityGuid)[0];
            }

            entityTemplateData.Data = GetDataTemplates(processEntityTemplateXPath.TemplateXPaths, subEntityFinal);
            // Convert.ToInt32 throws OverflowException if the id falls outside the Int32 range.
            entityTemplateData.SurrogateKey = Convert.ToInt32(subEntity.getId());
            entityTemplateData.Timestamp = processEntityTemplateXPath.Timestamp;
            if (processEntityTemplateXPath.GuidTemplate != null)
            {
                entityTemplateData.GuidTemplate = processEntityTemplateXPath.GuidTemplate;
            }

            return entityTemplateData;
        }

        /// <summary>
        /// Get values in the range (Pagination)
        /// </summary>
        private ArrayList GetPaginationData(ArrayList allRows, PaginationInf pagInf)
        {

            // GetTemplateData sets TotalRecords before calling this. PaginationInf decides where
            // the loop stops and maps each page position to a row index in allRows.
            var list = new ArrayList();

            for (int index = 0; pagInf.hasRecords(index); index++)
            {
                var currentRecord = allRows[pagInf.currentIndex(index)];
                list.Add(currentRecord);
            }

            return list;
        }

    }
}
