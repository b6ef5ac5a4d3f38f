/*
 * Turns an ad hoc process data schema into report columns and each case's JSON data into values
 * for those columns. LoadProperties must run first. It keeps the schema properties that are not
 * columns and have a supported type; catalog or domain properties backed by a smart search
 * attribute are kept only if they point to a parameter or catalog entity with a display attribute.
 * AppendProcessHeaders and AppendProcessData then walk that same filtered sequence, so headers and
 * values come out in one order. The yes and no words for normalized booleans are looked up once,
 * in the constructing thread's UI culture.
 */
using Prirenor.DA.Defs;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Interfaces.Entities;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.AdhocProcesses;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using PrireNor.Defs.AppDomains.Interfaces;
using LanguageExt;
using LanguageExt.TypeClasses;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
    internal partial class ProcessDataSolver
    {
        /// <summary>
        /// Null until LoadProperties runs. It holds a deferred LINQ query, so its filter, including
        /// entity lookups, re-runs on every enumeration.
        /// </summary>
        private IEnumerable<AdhocDataSchemaProperty> processProperties;
        /// <summary>
        /// Entities already resolved, keyed by property name, so repeated enumerations of
        /// processProperties fetch each entity only once.
        /// </summary>
        private readonly IDictionary<string, CEntity> propertyEntityInfo;
        private readonly IDictionary<string, string> entityValueCache;
        private readonly IResourceCatalog resourceManager;

        /// <summary>
        /// LoadProperties drops property types outside these keys. The mapped type becomes the
        /// header type, which ExcelReportManager uses to pick the number format.
        /// </summary>
        private static readonly IDictionary<AdhocPropertyType, EDataType> SupportedProperties = new Dictionary<AdhocPropertyType, EDataType>
            {
                {AdhocPropertyType.Text, EDataType.VarChar},
                {AdhocPropertyType.YesNo, EDataType.Boolean},
                {AdhocPropertyType.Date, EDataType.DateTime},
                {AdhocPropertyType.Integer, EDataType.Int},
                {AdhocPropertyType.Float, EDataType.Float},
                {AdhocPropertyType.CatalogList, EDataType.VarChar},
                {AdhocPropertyType.Domain, EDataType.VarChar},
                
            };

        private readonly string yes;
        private readonly string no;

        internal ProcessDataSolver(IResourceCatalog resourceManager)
        {
            propertyEntityInfo = new Dictionary<string, CEntity>();
            entityValueCache = new Dictionary<string, string>();
            this.resourceManager = resourceManager;
            // The culture of the constructing thread fixes the yes and no words for this instance.
            yes = resourceManager.GetResource(Thread.CurrentThread.CurrentUICulture.Name, "workportal-general-word-true");
            no = resourceManager.GetResource(Thread.CurrentThread.CurrentUICulture.Name, "workportal-general-word-false");
        }

        internal void LoadProperties(AdhocDataSchema dataSchema)
        {
            Func<AdhocDataSchemaProperty, bool> isNotColumn = p => !p.IsColumn;
            Func<AdhocDataSchemaProperty, bool> isSupportedType = p => SupportedProperties.ContainsKey(p.Type.Value);
            Func<AdhocDataSchemaProperty, bool> isSupportedCombo = p =>
                {
                    bool isSupported = true;
                    if (p.Type == AdhocPropertyType.CatalogList || p.Type == AdhocPropertyType.Domain)
                    {
                        if (p.Source == AdhocPropertySourceType.SmartSearchAttribute)
                        {
                            CEntity relatedEntity = GetCEntity(p);
                            isSupported = relatedEntity.DisplayAttrib != null &&
                                          (relatedEntity.Type == EntityType.Parameter ||
                                          relatedEntity.Type == EntityType.CATALOG);
                        }
                    }
                    return isSupported;
                };
            // A null schema or null property list yields an empty sequence, so no process columns
            // are produced.
            processProperties = dataSchema?.Properties?.Where(p => isNotColumn(p) && isSupportedType(p) && isSupportedCombo(p)) ?? Enumerable.Empty<AdhocDataSchemaProperty>();
        }

        private CEntity GetCEntity(AdhocDataSchemaProperty property)
        {
            CEntity relatedEntity;
            if (!propertyEntityInfo.TryGetValue(property.Name, out relatedEntity))
            {
                relatedEntity = CEntityManager.GetEntity(property.RelatedEntity.Value);
                propertyEntityInfo[property.Name] = relatedEntity;
            }
            return relatedEntity;
        }

        internal void AppendProcessHeaders(List<ResultHeader> headers)
        {
            foreach (var property in processProperties)
            {
                headers.Add(new ResultHeader { Name = property.Name, DisplayName = property.DisplayName, Type = SupportedProperties[property.Type.Value] });
            }
        }

        /// <summary>
        /// Catalog and domain properties always go through SolveEntity, and other types use the
        /// normalized or plain solver. When requestAdhocData is false nothing is added, which
        /// matches the header rule in GetHeaders.
        /// </summary>
        internal void AppendProcessData(List<object> row, JToken json, bool normalize, bool requestAdhocData)
        {
            Func<AdhocDataSchemaProperty, JToken, object> solveValueFn;
            if (normalize)
            {
                solveValueFn = SolveNormalizedTypedValue;
            }
            else
            {
                solveValueFn = SolveTypedValue;
            }
            if (requestAdhocData)
            {
                foreach (var property in processProperties)
                {
                    object value = (property.Type == AdhocPropertyType.CatalogList || property.Type == AdhocPropertyType.Domain)
                        ? SolveEntity(property, json)
                        : solveValueFn(property, json);
                    row.Add(value);
                }
            }
        }

        /// <summary>
        /// Missing keys and JSON nulls give null. Dates are parsed with DateTime.Parse under the
        /// current culture, and every other type returns the JToken itself.
        /// </summary>
        private object SolveTypedValue(AdhocDataSchemaProperty property, JToken json)
        {
            object value = null;
            if (json[property.Name] != null && json[property.Name].Type != JTokenType.Null)
            {
                value = json[property.Name];
                if (property.Type == AdhocPropertyType.Date)
                {
                    value = DateTime.Parse(value.ToString());
                }
            }
            return value;
        }
        /// <summary>
        /// Converts values to plain CLR types for the workbook: dates to DateTime, integers and
        /// floats to double, and YesNo to the localized word. Example: a YesNo value of true
        /// becomes the yes resource string, while text stays a JToken.
        /// </summary>
        private object SolveNormalizedTypedValue(AdhocDataSchemaProperty property, JToken json)
        {
            object value = null;
            if (json[property.Name] != null && json[property.Name].Type != JTokenType.Null)
            {
                value = json[property.Name];
                if (property.Type == AdhocPropertyType.Date)
                {
                    value = DateTime.Parse(value.ToString());
                }
                else if (property.Type == AdhocPropertyType.Integer || property.Type == AdhocPropertyType.Float)
                {
                    value = Convert.ToDouble(value);
                }
                else if (property.Type == AdhocPropertyType.YesNo)
                {
                    value = Convert.ToBoolean(value) ? yes : no;
                }
            }
            return value;
        }

        /// <summary>
        /// An empty Option gives an empty string. Otherwise the display attribute's value is read
        /// by XPath from the entity and passed, with the entity's guid and the attribute name, to
        /// the resource catalog, whose metadata string is returned.
        /// </summary>
        private string LocalizeDisplayAttribute(Option<PrireNor.PAL.IBaseEntity> baseEntity, string displayAttribute)
        {
            return baseEntity
                .Map(b =>
                {
                    var value = b.getXPath(displayAttribute).ToString();
                    return resourceManager.GetStringMetadata(b.GetGuid(), displayAttribute, value);
                })
                .IfNone(string.Empty);
        }
    }
}
