/*
 * Converts rows of catalog query results into catalog entities and links them together. Catalog
 * rows become CatalogObject instances, and their content bytes are LZ4-decompressed when
 * contentFormat is 1. The bytes are then decoded by provider: big-endian UTF-16 on Oracle,
 * little-endian elsewhere. References, localizable properties and tag values are built from their
 * own tables and appended to objects already built, matched by object id, so the objects must
 * exist first. The environment service decides whether every object counts as in production.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    using Prirenor.Catalog;
    using Prirenor.Catalog.Entities;
    using Prirenor.MD.Catalog.QueryLanguage;
    using Prirenor.MD.Deployment;
    using Prirenor.MD.Persistence;
    using Prirenor.MD.PersistenceServices.Properties;
    using Prirenor.MD.PersistenceServices.Util;
    using Prirenor.Injection.Attributes;
    using Lz4Net;
    using Prirenor.DA.Defs;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class ObjectBuilder : IObjectBuilder
    {
        private IEnvironmentServices _service;
        private IDataProviderFactory _dataProviderFactory;

        public ObjectBuilder(IEnvironmentServices service, IDataProviderFactory dataProviderFactory)
        {
            this._dataProviderFactory = dataProviderFactory;
            this._service = service;
        }

        /// <summary>
        /// Asked from the environment service on each read, so BuildCatalogObjects queries it once
        /// per row.
        /// </summary>
        private bool IsProductionEnvironment
        {
            get { return this._service.IsProductionEnvironment(); }
        }

        public List<CatalogObject> BuildCatalogObjects(DataTable catalogTable)
        {
            List<CatalogObject> resultList = new List<CatalogObject>();

            foreach (DataRow row in catalogTable.Rows)
            {
                CatalogObject catalogObject = this.BuildCatalogInstance(row, this.IsProductionEnvironment);

                resultList.Add(catalogObject);
            }

            return resultList;
        }

        public List<Reference> BuildReferences(DataTable referenceTable)
        {
            List<Reference> resultList = new List<Reference>();

            foreach (DataRow row in referenceTable.Rows)
            {
                Reference reference = this.BuildSingleReference(row);
                resultList.Add(reference);
            }

            return resultList;
        }

        public List<LocalizableProperty> BuildLocalizable(DataTable localizableTable)
        {
            List<LocalizableProperty> resultList = new List<LocalizableProperty>();

            foreach (DataRow row in localizableTable.Rows)
            {
                LocalizableProperty localizableProperty = this.BuildSingleLocalizable(row);
                resultList.Add(localizableProperty);
            }

            return resultList;
        }

        public void UpdateCatalogObjectReferences(List<CatalogObject> catalogObjectList, List<Reference> references, Select select)
        {
            this.UpdateCatalogObjectReferences(catalogObjectList, references);
        }

        public void UpdateCatalogObjectReferences(List<CatalogObject> catalogObjectList, List<Reference> referencesList)
        {
            // A null or empty list leaves the objects untouched.
            if ((referencesList != null) && (referencesList.Count > 0))
            {
                // Groups by Referrer, which comes from the guidObjectRef column. A reference
                // therefore attaches to the object holding it, not to its target, and objects with
                // no group are skipped. AddRange appends, so a second call adds the same
                // references again.
                Dictionary<Guid, List<Reference>> dictionaryReferences = referencesList.GroupBy(r => r.Referrer).ToDictionary(g => g.Key, g => new List<Reference>(g));
              
                foreach (CatalogObject catalogObject in catalogObjectList)
                {
                    List<Reference> referencesToAdd = null;

                    if (dictionaryReferences.TryGetValue(catalogObject.Id, out referencesToAdd))
                    {
                        catalogObject.References.AddRange(referencesToAdd);
                    }
                }
            }
        }

        // It must be invoked after the catalog objects are constructed because they are modified here
        public void BuildAndUpdateTagValues(Dictionary<Guid, CatalogObject> catalogObjects, DataTable tagValueDataTable)
        {
            // A null or empty table is a no-op.
            if ((tagValueDataTable != null) && (tagValueDataTable.Rows.Count > 0))
            {
                foreach (DataRow row in tagValueDataTable.Rows)
                {
                    IndexValue indexValue = new IndexValue();
                    indexValue.TagType = new Guid(Convert.ToString(row["tagType"]));
                    indexValue.ObjectId = new Guid(Convert.ToString(row["taggedObject"]));
                    indexValue.Value = Convert.ToString(row["value"]);

                    // The dictionary indexer throws KeyNotFoundException for a taggedObject id
                    // that is not a key. A malformed guid text has already thrown in the Guid
                    // constructor above.
                    catalogObjects[indexValue.ObjectId].Tags.Add(indexValue);
                }
            }
        }

        public void UpdateCatalogObjectLocalizable(List<CatalogObject> catalogObjectList, List<LocalizableProperty> localizables)
        {
            if ((localizables != null) && (localizables.Count > 0))
            {
                foreach (CatalogObject catalogObject in catalogObjectList)
                {
                    // Each localizable is compared with each object, so the cost grows with both
                    // counts. Matches are appended, never deduplicated.
                    foreach (LocalizableProperty localizable in localizables)
                    {
                        if (localizable.ObjectId.Equals(catalogObject.Id))
                        {
                            catalogObject.LocalizableProperties.Add(localizable);
                        }
                    }
                }
            }
        }

        public CatalogObject BuildCatalogObject(DataRow catalogRow)
        {
            return this.BuildCatalogInstance(catalogRow, this.IsProductionEnvironment);
        }

        /// <summary>
        /// Reads the base columns, then sets flags by the row's table name. View tables read
        /// isOverride and isSystem, where any text other than 0 counts as true, and they derive
        /// IsInProduction. The plain catalog table clears both flags and the override table sets
        /// HasOverride. Any other table leaves the flags as constructed.
        /// </summary>
        private CatalogObject BuildCatalogInstance(DataRow catalogRow, bool isProd)
        {
            var guidObject = new Guid(Convert.ToString(catalogRow["guidObject"]));
            Guid? guidObjectParent = null;

            // A DBNull parent gives an object whose parent id is null.
            if (catalogRow["guidObjectParent"] != null
                && catalogRow["guidObjectParent"] != DBNull.Value)
            {
                guidObjectParent = new Guid(Convert.ToString(catalogRow["guidObjectParent"]));
            }

            string objName = Convert.ToString(catalogRow["objName"]);

            Objects objType = (Objects)Convert.ToInt32(catalogRow["objType"]);

            var deployOnParent = Convert.ToBoolean(catalogRow["deployOnParent"]);
            var modifiedByUser = Convert.ToString(catalogRow["modifiedByUser"]);
            var modifiedDate = Convert.ToDateTime(catalogRow["modifiedDate"]);

            // A DBNull version becomes 0.
            var mtdVersion = catalogRow["mtdVersion"] != DBNull.Value ? Convert.ToInt32(catalogRow["mtdVersion"]) : 0;
            var resultObject = new CatalogObject(guidObject, guidObjectParent, objName, objType, deployOnParent, mtdVersion);

            resultObject.ModifiedByUser = modifiedByUser;
            resultObject.ModifiedDate = modifiedDate;

            if ((catalogRow.Table.ToString() == Resources.NameViewCatalog) || (catalogRow.Table.ToString() == Resources.NameBASViewCatalog))
            {
                resultObject.HasOverride = !Convert.ToString(catalogRow["isOverride"]).Equals("0");
                resultObject.IsSystem = !Convert.ToString(catalogRow["isSystem"]).Equals("0");
                resultObject.IsInProduction = this.CalculatePropertyIsInProduction(this.GetMetadataState(catalogRow), isProd);
            }
            else if (catalogRow.Table.ToString() == Resources.NameCatalog)
            {
                resultObject.HasOverride = false;
                resultObject.IsSystem = false;
            }
            else if (catalogRow.Table.ToString() == Resources.NameOverride)
            {
                resultObject.HasOverride = true;
                resultObject.IsSystem = false;
            }

            // objContent is decoded only when the column exists and holds a value.
            // objContentResolved below is decoded whenever its column exists, and a null value
            // becomes an empty string.
            if (catalogRow.Table.Columns.Contains("objContent") && !catalogRow.IsNull("objContent"))
            {
                // Oracle bytes are read as big-endian UTF-16 and others as little-endian; decoding
                // with the wrong order would yield wrong characters.
                if (this._dataProviderFactory.GetDataProvider().ProviderType == EProviderType.Oracle)
                    resultObject.Content = Encoding.BigEndianUnicode.GetString(this.GetContentBytes(catalogRow, "objContent"));
                else
                    resultObject.Content = Encoding.Unicode.GetString(this.GetContentBytes(catalogRow, "objContent"));
            }

            if (catalogRow.Table.Columns.Contains("objContentResolved"))
            {
                var contentBytes = this.GetContentBytes(catalogRow, "objContentResolved");
                if (this._dataProviderFactory.GetDataProvider().ProviderType == EProviderType.Oracle)
                    resultObject.StringContentResolved = contentBytes != null ? Encoding.BigEndianUnicode.GetString(contentBytes) : string.Empty;
                else
                    resultObject.StringContentResolved = contentBytes != null ? Encoding.Unicode.GetString(contentBytes) : string.Empty;
            }

            return resultObject;
        }

        /// <summary>
        /// Format 1 marks LZ4-compressed bytes; any other value returns the bytes as stored.
        /// Field&lt;byte[]&gt; yields null for DBNull.
        /// </summary>
        private byte[] GetContentBytes(DataRow catalogRow, string contentColumn)
        {
            if (!this.IsContentFormat1(catalogRow))
            {
                return catalogRow.Field<byte[]>(contentColumn);
            }
            
            return Lz4.DecompressBytes(catalogRow.Field<byte[]>(contentColumn));
        }

        /// <summary>
        /// The column is read as byte on other providers and as short on Oracle. Field&lt;T&gt;
        /// throws InvalidCastException when the stored type differs or the value is DBNull, so rows
        /// carrying content need a contentFormat value.
        /// </summary>
        private bool IsContentFormat1(DataRow catalogRow)
        {
            if (this._dataProviderFactory.GetDataProvider().ProviderType != EProviderType.Oracle)
                return catalogRow.Field<byte>("contentFormat") == 1;
            return catalogRow.Field<short>("contentFormat") == 1;
        }

        /// <summary>
        /// A missing or DBNull mtdState gives the enum's zero value.
        /// </summary>
        private MetadataState GetMetadataState(DataRow catalogRow)
        {
            if (catalogRow["mtdState"] != null
                 && catalogRow["mtdState"] != DBNull.Value)
            {
                return (MetadataState)(Convert.ToInt32(catalogRow["mtdState"]));
            }
            else
            {
                return default(MetadataState);
            }
        }

        /// <summary>
        /// In production every object is in production. Elsewhere either IsInDeploy or ExistsInProd
        /// is enough, e.g. a state with only ExistsInProd gives true. Never returns null despite
        /// the nullable type.
        /// </summary>
        private bool? CalculatePropertyIsInProduction(MetadataState metadataState, bool isProd)
        {
            var result = false;
            if (isProd)
            {
                return true;
            }

            try
            {
                if (((metadataState) & (MetadataState.IsInDeploy)) == (MetadataState.IsInDeploy) || ((metadataState) & (MetadataState.ExistsInProd)) == (MetadataState.ExistsInProd))
                {
                    result = true;
                }
            }
            catch
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// guidPointer is the reference id, guidObjectRef is the referrer used for grouping and
        /// guidObjectTarget is the target. A malformed value throws in the Guid constructor.
        /// </summary>
        private Reference BuildSingleReference(DataRow referenceItem)
        {
            string strIdRef = Convert.ToString(referenceItem["guidPointer"]);
            Guid idRef = new Guid(strIdRef);

            string strReferrer = Convert.ToString(referenceItem["guidObjectRef"]);
            Guid referrer = new Guid(strReferrer);

            string strTarget = Convert.ToString(referenceItem["guidObjectTarget"]);
            Guid target = new Guid(strTarget);

            Reference result = new Reference(idRef, referrer, target);

            return result;
        }

        /// <summary>
        /// Unlike catalog content, objContent here is read with Convert.ToString and not decoded
        /// from bytes.
        /// </summary>
        private LocalizableProperty BuildSingleLocalizable(DataRow localizableItem)
        {
            string strIdRef = Convert.ToString(localizableItem["idObject"]);
            Guid idRef = new Guid(strIdRef);

            string uri = Convert.ToString(localizableItem["uri"]);
            string content = Convert.ToString(localizableItem["objContent"]);

            LocalizableProperty result = new LocalizableProperty(idRef, uri, content);

            return result;
        }
    }
}
