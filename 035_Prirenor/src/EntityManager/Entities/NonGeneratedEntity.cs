/*
 * Holds a business entity whose attributes and relations ("facts") are defined by runtime metadata
 * (EntityMetadataVO) rather than by compiled properties. Scalar values are kept in a
 * case-insensitive dictionary and fact lists in a second one. Reads go through
 * GetPropertyValueByName, which lazily loads facts and uploads through the persistence manager and
 * replays pending scope changes from the history log. Writes go through SetPropertyValue, which
 * converts and checks values against attribute metadata before storing them. addRelation and
 * addRelationWithId attach related instances to fact lists and share this entity's history log and
 * persistence manager with them. getLocalizedValue walks dotted paths to the last entity and then
 * translates values through metadata or parameter resources, depending on the entity type.
 */
using PrireNor.Defs;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.Resources;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Entities;
using LanguageExt;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.XPath;
using System.Text;
using static LanguageExt.Prelude;

namespace PrireNor.EntityManager.Entities
{
    public class NonGeneratedEntity : BaseEntity
    {
        /// <summary>
        /// Compared case-insensitively in GetPropertyValueByName and SetPropertyValue, so "Id" or
        /// "ID" also route to getId/setId instead of the attribute dictionary.
        /// </summary>
        private const string ID_PROPERTY_NAME = "id";
        private const string XPATH_SPLITTER = ".";
        /// <summary>
        /// Source of every attribute, fact, type and name lookup in this class; assigned once in
        /// the constructor.
        /// </summary>
        private EntityMetadataVO metadata;
        /// <summary>
        /// Consulted only in GetPropertyValueByName, and only when the runtime class derives from
        /// something other than BaseEntity directly.
        /// </summary>
        private NonGeneratedEntity inheritedfrom = null;
        /// <summary>
        /// Keys are compared case-insensitively, so "Name" and "name" share one slot. For upload
        /// attributes, a key holding null means "known but not yet loaded".
        /// </summary>
        private Dictionary<string, object> attributevalues =
            new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// A missing key or a null list means the fact has not been loaded yet, and the next read
        /// calls loadFact. ClearFactValues empties the whole map to force reloads.
        /// </summary>
        private Dictionary<string, ArrayList> factvalues =
            new Dictionary<string, ArrayList>(StringComparer.InvariantCultureIgnoreCase);

        #region constructor

        public NonGeneratedEntity(EntityMetadataVO entMetadata)
        {
            metadata = entMetadata;
            // For EntityType.Entity records, IdCase is pre-seeded with null. Reads therefore find
            // the key and return null instead of falling back to defaults, and SetPropertyValue
            // takes its existing-key branch even if metadata does not list IdCase.
            if (metadata.Type == Prirenor.Interfaces.Entities.EntityType.Entity)
                attributevalues.Add("IdCase", null);
        }

        #endregion constructor

        public override string getEntityName()
        {
            return metadata.Name;
        }

        public override Guid getGuidEnt()
        {
            return metadata.GuidEnt;
        }

        public override int getIdEnt()
        {
            return metadata.Id;
        }

        #region abstract methods

        public override bool containsAttribute(string propertyName)
        {
            // Metadata attributes are checked first. Otherwise the base class is asked, and any
            // exception it throws is turned into false by the LanguageExt Try/IfFail.
            return metadata.Attributes.ContainsKey(propertyName) ||
                   Try(() => base.containsAttribute(propertyName)).IfFail(false);
        }

        /// <summary>Whether the entity has a fact (relation) of that name (017's MapInfoProvider).</summary>
        public bool containsFact(string factName)
        {
            // A null Facts dictionary is treated as having no facts.
            return metadata.Facts != null && metadata.Facts.ContainsKey(factName);
        }

        public override Nullable<int> getEntityType()
        {
            // Always yields a value here, so callers below can use .Value or Equals without a null
            // check.
            return (int) this.metadata.Type;
        }

        public override string getSurrogateKey()
        {
            return metadata.SurrogateKey;
        }

        /// <summary>
        /// For a plain name, the value is read through getXPath and then translated by entity type.
        /// For example, "Customer.DisplayName" is delegated so that the Customer entity localizes
        /// its own DisplayName.
        /// </summary>
        public override object getLocalizedValue(string attributeName, CultureInfo culture = null)
        {
            if (attributeName.Contains("."))
                return GetLastAttributeLocalizedValue(attributeName, culture);
            var attributeValue = getXPath(attributeName);

            // Only DisplayName attributes on PrireNor table records are translated through
            // metadata resources. Parameter records translate any string value through the
            // resource table.
            if (IsSystemEntity(attributeName))
                return GetSystemEntityLocalizedValue(attributeName, attributeValue);

            // The culture argument is used only here and on the dotted-path branch; the
            // system-entity branch ignores it.
            if (IsParameterEntity(attributeValue))
                return getResourceValue(attributeName, (string) attributeValue, culture);

            // Entities of other types, and non-string values, are returned untranslated.
            return attributeValue;
        }

        private object GetLastAttributeLocalizedValue(string xpath, CultureInfo culture)
        {
            // Splits at the last dot. For "a.b.c", the entity is read from "a.b" and asked for
            // "c". A null entity gives null, and a non-BaseEntity result fails the cast.
            var indexOfLastPoint = xpath.LastIndexOf(".");
            var entity = (BaseEntity)getXPath(xpath.Substring(0, indexOfLastPoint));
            var attributeName = xpath.Substring(indexOfLastPoint + 1);
            return entity == null ? null : entity.getLocalizedValue(attributeName, culture);
        }

        private object GetSystemEntityLocalizedValue(string attributeName, object attributeValue)
        {
            // The table id is looked up by entity name. A non-positive id leaves the value
            // unchanged; a positive one is cast to eMetadataType and selects the resource table.
            var idTable = new CLanguageManager().GetPrireNorTableId(getEntityName());
            if (idTable > 0 && IsString(attributeValue))
                return getResourceMetadataValue((eMetadataType)idTable, attributeName, (string)attributeValue);
            return attributeValue;
        }

        private bool IsParameterEntity(object attributeValue)
        {
            // Both conditions are required: a Parameter entity and a string value, because the
            // value is cast to string by the caller.
            return getEntityType().Equals((int)Prirenor.Interfaces.Entities.EntityType.Parameter) && IsString(attributeValue);
        }

        private bool IsSystemEntity(string attributeName)
        {
            // This is a substring test, so any attribute whose name contains "DisplayName"
            // qualifies on PrireNor table entities.
            return attributeName.Contains("DisplayName") && getEntityType().Equals((int)Prirenor.Interfaces.Entities.EntityType.PrireNorTable);
        }

        private bool IsStakeholderEntity()
        {
            return getEntityType() == (int)Prirenor.Interfaces.Entities.EntityType.StakeHolder;
        }

        private bool IsString(object value)
        {
            return value is string;
        }

        /// <summary>
        /// Evaluates xpath and return the result as an object
        /// </summary>
        public override object getXPath(PropertyTokenizer xPathTokenizer)
        {
            // Only the tokenizer's current path is evaluated, with this entity as the root.
            var xPath = xPathTokenizer.getCurrentPath();
            return XPathUtil.evaluateXPath(this, xPath);
        }

        /// <summary>
        /// Adds new instances to the entity relations
        /// </summary>
        /// <param name="path">Path to the relation replaced by an object instance</param>
        /// <param name="id">identifier of the new instance</param>
        public override IBaseEntity addRelation(string path, long id)
        {
            // Passing true for both flags means the inverse attribute is set through setXPath and
            // that file-upload properties are written through setPropertyXPath.
            var ret = (BaseEntity)addRelationWithId(path, id, true, true, true);

            // The action is built after the relation is created because it needs the new
            // instance's id; it is then appended to the shared history log.
            var action = GetAction(path, ret);

            this.getHistoryLog().add(action);

            return ret;
        }

        internal virtual ScopeAction GetAction(string path, BaseEntity ret)
        {
            ScopeAction action;

            // Plain Entity records log only the child id and path. Other types also log the
            // owner's class name and id.
            if (getEntityType().Value == (int)Prirenor.Interfaces.Entities.EntityType.Entity)
                action = ScopeActionFactory.getAddRelationAction(ret.getId(), path);
            else
                action = ScopeActionFactory.getAddRelationEntityAction(getClassName(), getId(), ret.getId(), path);
            return action;
        }

        /// <summary>
        /// Adds new instances to the entity relations
        /// </summary>
        /// <param name="path">path value to lookup</param>
        /// <param name="id">identifier of the instance to insert</param>
        public override IBaseEntity addRelationWithId(string path, long id,
            bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach = true)
        {
            #region memory

            // Paths that are neither a metadata attribute nor a fact go to the base class.
            // File-upload attributes get a new upload record appended to their list. Facts are
            // loaded if needed, then receive a new (id 0) or found instance, and the inverse link
            // is set. Every exception, including the base call's and the path-not-found one, is
            // rethrown wrapped in BABeanUtilsException.
            try
            {
                if (!metadata.Attributes.ContainsKey(path) && !metadata.Facts.ContainsKey(path))
                {
                    return base.addRelationWithId(path, id, createBackRelationScopeAction, createHistoryLogActions, isAttach);
                }

                BaseEntity ret = null;

                if (metadata.Attributes.ContainsKey(path) && metadata.Attributes[path].AttributeType.IsFileUpload)
                {
                    ret = CreateFileUpload(path, id, createHistoryLogActions);
                    // The key must exist so that GetPropertyValueByName reaches
                    // GetFileUploadValue, which loads the current upload list before the new
                    // record is appended to it.
                    if (!attributevalues.ContainsKey(path))
                        attributevalues.Add(path, null);
                    ((ArrayList)this.GetPropertyValueByName(path)).Add(ret);
                    // The owner is flagged modified because the upload list lives on this entity.
                    this.setModified(true);

                    return ret;
                }

                if (!factvalues.ContainsKey(path) || factvalues[path] == null)
                {
                    // A fact is loaded before the instance is added, so the add extends the
                    // persisted list instead of replacing it.
                    LoadInternalFactValues(path);
                }

                // An id of 0 means a new unsaved instance of the fact's right-hand entity.
                // Otherwise the instance is fetched by fully qualified class name, for example
                // "PrireNor.EntityManager.Entities.Order", together with the id.
                if (id==0)
                    ret = (BaseEntity)BAPropertyUtils.createEntityInstance(metadata.Facts[path].RightEntity.Name);
                else
                    ret = (BaseEntity)getPersistenceManager().find("PrireNor.EntityManager.Entities." + metadata.Facts[path].RightEntity.Name, id);
                
                // A deleted instance is not added to the list, but it still gets the shared log,
                // the persistence manager and the back link, and it is returned.
                if (!ret.isDeleted())
                {
                    if(!factvalues.ContainsKey(path))
                        factvalues.Add(path, new ArrayList());
                    // This prevents the same record, matched by id, from appearing twice when
                    // addRelationWithId is called repeatedly with one id.
                    if (!IsEntityInFactValues(factvalues[path], ret))
                        factvalues[path].Add(ret);
                }

                if (ret == null)
                    throw new BABeanUtilsException("Path not found. Path:" + path);

                // Children share this entity's history log and persistence manager, so their
                // changes land in the same scope.
                ret.setHistoryLog(getHistoryLog());
                ret.setPersistenceManager(this.getPersistenceManager());

                // For facts not flagged MxM bidirectional, the fact's Source names the attribute
                // on the child that points back here. createBackRelationScopeAction chooses
                // between setXPath and a direct PropertyUtils write.
                if (!IsMxMFact(path))
                {
                    var inverseAttribute = metadata.Facts[path].Source;
                    if (createBackRelationScopeAction)
                        ret.setXPath(inverseAttribute, this);
                    else
                        PropertyUtils.setProperty(ret, inverseAttribute, this);
                }

                return ret;
            }
            catch (Exception ex)
            {
                throw new BABeanUtilsException(ex);
            }

            #endregion
        }

        /// <summary>
        /// Matches by id, but only for elements whose exact runtime type is NonGeneratedEntity;
        /// elements of any other type never count as present.
        /// </summary>
        private bool IsEntityInFactValues(ArrayList factvalues, BaseEntity entity)
        {
            for (int i = 0; i < factvalues.Count; i++)
            {
                if (factvalues[i].GetType() == typeof(NonGeneratedEntity))
                    if (((BaseEntity)factvalues[i]).id == entity.id)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the internal fact values.
        /// </summary>
        /// <param name="path">The path.</param>
        private void LoadInternalFactValues(string path)
        {
            // The loaded list is stored first; the setting below only decides whether the history
            // log is replayed onto it.
            factvalues[path] = loadFact(path);
            // The setting defaults to false. Only when it is true is the history log applied to
            // the freshly loaded fact here.
            if (Prirenor.Settings.CSettingsFactory.GetBoolean("PRF_DisableAvoidApplyActionsInAddRelation", false))
            {
                if (!factvalues.ContainsKey(path))
                    factvalues.Add(path, null);
                getPersistenceManager().applyHistoryLogToFact(this, path);
            }
            else
            {
                if (!factvalues.ContainsKey(path))
                    factvalues.Add(path, new ArrayList());
            }
        }

        private BaseEntity CreateFileUpload(string path, long id, bool createHistoryLogActions)
        {
            BaseEntity fileUploadRecord;

            // A content type on the attribute selects an ECM record; otherwise a plain
            // FileUploadRecord is created.
            if (metadata.Attributes[path].IdContentType != null)
                fileUploadRecord = CreateECMFileUploadRecord(path, id);
            else
                fileUploadRecord = CreateFileUploadRecord(path, id, createHistoryLogActions);

            return fileUploadRecord;
        }

        private BaseEntity CreateFileUploadRecord(string path, long id, bool createHistoryLogActions)
        {
            FileUploadRecord fileUpload;

            // An id of 0 creates a new record; otherwise the instance is created with the given
            // id.
            if (id == 0)
                fileUpload = (FileUploadRecord)BAPropertyUtils.createEntityInstance("FileUploadRecord");
            else
                fileUpload = (FileUploadRecord)BAPropertyUtils.createEntityInstance("FileUploadRecord", id);

            fileUpload.setHistoryLog(getHistoryLog());

            // createHistoryLogActions chooses XPath writes (setPropertyXPath) over direct
            // PropertyUtils writes; the same three properties are set either way.
            if (createHistoryLogActions)
            {
                BAPropertyUtils.setPropertyXPath(fileUpload, "idAttrib", metadata.Attributes[path].Id);
                BAPropertyUtils.setPropertyXPath(fileUpload, "idContentType", null);
                BAPropertyUtils.setPropertyXPath(fileUpload, "parentEntity", this);
            }
            else
            {
                PropertyUtils.setProperty(fileUpload, "idAttrib", metadata.Attributes[path].Id);
                PropertyUtils.setProperty(fileUpload, "idContentType", null);
                PropertyUtils.setProperty(fileUpload, "parentEntity", this);
            }

            return fileUpload;
        }

        private BaseEntity CreateECMFileUploadRecord(string path, long id)
        {
            ECMFileUploadRecord fileUpload;

            if (id == 0)
                fileUpload = (ECMFileUploadRecord)BAPropertyUtils.createEntityInstance("ECMFileUploadRecord");
            else
                fileUpload = (ECMFileUploadRecord)BAPropertyUtils.createEntityInstance("ECMFileUploadRecord", id);

            fileUpload.setHistoryLog(getHistoryLog());
            // Unlike the plain record, ECM records always use setPropertyXPath regardless of
            // createHistoryLogActions, and they start with status NotArchived.
            BAPropertyUtils.setPropertyXPath(fileUpload, "idAttrib", metadata.Attributes[path].Id);
            BAPropertyUtils.setPropertyXPath(fileUpload, "idContentType", metadata.Attributes[path].IdContentType);
            BAPropertyUtils.setPropertyXPath(fileUpload, "parentEntity", this);
            BAPropertyUtils.setPropertyXPath(fileUpload, "ecmStatus", Defs.CECMStatus.ECMStatus.NotArchived);

            return fileUpload;
        }

        private bool IsMxMFact(string path)
        {
            return metadata.Facts[path].IsMxMBidirectional;
        }

        /// <summary>
        /// Returns true if the factkey is a candidate of owner attribute (Parent relations)
        /// </summary>
        public override bool ExistsFactOwnerAttribute(string factKey)
        {
            // Fact keys have the form LeftEntityName_FactName, for example "Order_Lines". The
            // result is true only when a matching fact is Single_Multiple.
            foreach (CFact fact in metadata.Facts.Values)
            {
                if (factKey.Equals(fact.LeftEntity.Name + "_" + fact.Name))
                {
                    if (fact.RelationType.Equals(FactRelationType.Single_Multiple))
                        return true;
                }
            }
            return false;
        }

        public Dictionary<string, object> GetValues()
        {
            // Returns the live dictionary, not a copy, so callers' changes affect this entity.
            return attributevalues;
        }

        public override string GetFactOwnerEntityName(string factName)
        {
            // Any fact defined on this metadata is owned by this entity; unknown names throw.
            if (metadata.Facts.ContainsKey(factName))
                return this.getEntityName();
            else
                throw new Exception("Fact entity not found for '" + factName + "' ");
        }

        /// <summary>
        /// returns the attribute name of the owner (children fact) - return null if the entity
        /// is owner of the relation
        /// </summary>
        /// <param name="factKey"></param>
        /// <returns></returns>
        public override string GetFactOwnerAttribute(string factKey)
        {
            // The key format is the same as in ExistsFactOwnerAttribute, and the first
            // Single_Multiple match returns its Source. A key that matches only
            // non-Single_Multiple facts also ends in the exception.
            foreach (CFact fact in metadata.Facts.Values)
            {
                if (factKey.Equals(fact.LeftEntity.Name + "_" + fact.Name))
                {
                    if (fact.RelationType.Equals(FactRelationType.Single_Multiple))
                        return fact.Source;
                }
            }
            throw new Exception("Fact Key not found -" + factKey);
        }

        /// <summary>
        /// Serializes the nonGeneratedEntity in XML format
        /// </summary>
        public override string toXML()
        {
            StringBuilder result = new StringBuilder();
            return result.ToString();
        }

        protected override object GetPropertyValueByName(string propertyName)
        {
            // Resolution order: id, uploads, lazy relations and facts (when not persisting),
            // stored values, metadata defaults, the inherited entity, facts while persisting, and
            // finally the base class.
            if (string.Equals(propertyName, ID_PROPERTY_NAME, StringComparison.InvariantCultureIgnoreCase))
                return getId();

            // Upload attributes are resolved before the isPersisting check, so they load even
            // during persistence.
            if (metadata.Attributes.ContainsKey(propertyName) && IsUploadAttrib(metadata.Attributes[propertyName]))
                return GetUploadValue(metadata.Attributes[propertyName], propertyName);

            // Lazy load
            if (!isPersisting())
            {
                // Related-entity attributes hold an entity reference. A loaded one is re-fetched
                // through find to get the current instance; an unloaded one has pending scope
                // changes applied. A null or missing reference falls through to the dictionary
                // lookup below.
                if (metadata.Attributes.ContainsKey(propertyName) && metadata.Attributes[propertyName].IdRelatedEntity > 0)
                {
                    NonGeneratedEntity entity = null;
                    if (this.attributevalues.ContainsKey(propertyName))
                        entity = (NonGeneratedEntity)this.attributevalues[propertyName];

                    if (entity != null && entity.isLoaded())
                        return (NonGeneratedEntity)getPersistenceManager().find(entity.getClassName(), entity.getId());
                    else if (entity != null)
                        return (NonGeneratedEntity)this.ApplyScopeChangesToEntity(entity);
                }
                else if (metadata.Facts.ContainsKey(propertyName))
                {
                    // On first access the fact is loaded. If the history log has cached children
                    // for it, they replace the loaded list; otherwise the history log is replayed
                    // onto the loaded list.
                    if (!factvalues.ContainsKey(propertyName) || factvalues[propertyName] == null)
                    {
                        if (!factvalues.ContainsKey(propertyName))
                            factvalues.Add(propertyName, null);

                        factvalues[propertyName] = loadFact(propertyName);

                        ArrayList cachedFactInstances = GetCachedFactInstances(propertyName);

                        if (cachedFactInstances == null)
                            getPersistenceManager().applyHistoryLogToFact(this, propertyName);
                        else
                            factvalues[propertyName] = cachedFactInstances;
                    }

                    return factvalues[propertyName];
                }
            }

            // This branch is reached while persisting or for plain attributes; a stored null is
            // returned as null.
            if (attributevalues.ContainsKey(propertyName))
                return attributevalues[propertyName];            

            // Attributes never set return the metadata default.
            if (metadata.Attributes.ContainsKey(propertyName))
                return getDefaultValue(propertyName);

            if (this.GetType().BaseType != typeof(BaseEntity))
            {
                return inheritedfrom.GetPropertyValueByName(propertyName);
            }
            else if (metadata.Facts.ContainsKey(propertyName))
            {
                return GetFact(propertyName);

            }
            else return base.GetPropertyValueByName(propertyName);
        }

        public static bool IsUploadAttrib(CAttribute attrib)
        {
            // True for both file and image uploads; the caller then branches on which flag is set.
            return attrib.AttributeType.IsFileUpload || attrib.AttributeType.IsImageUpload;
        }

        private object GetUploadValue(CAttribute attrib, string propertyName)
        {
            // The key is created up front so the typed getters below can index it directly.
            if (!attributevalues.ContainsKey(propertyName))
                attributevalues.Add(propertyName, null);

            if (attrib.AttributeType.IsImageUpload)
                return GetImageUploadValue(attrib, propertyName);
            if (attrib.AttributeType.IsFileUpload)
                return GetFileUploadValue(attrib, propertyName);

            // Reached only for an attribute with neither upload flag.
            throw new NotSupportedException(string.Format("Not supported upload type: {0}",
                attrib.AttributeType.AttributeType));
        }

        private ArrayList GetUploadsForAttrib(CAttribute attrib)
        {
            return getUploads(attrib.Id, attrib.IdContentType == null ? default(Guid?) : attrib.IdContentType);
        }

        private object GetImageUploadValue(CAttribute attrib, string propertyName)
        {
            // An image holds the first upload or null. While it stays null, every read queries the
            // uploads again.
            if (attributevalues[propertyName] == null)
            {
                var uploads = this.GetUploadsForAttrib(attrib);
                attributevalues[propertyName] = uploads.Count > 0 ? uploads[0] : null;
            }
            else
            {
                // A cached image has scope changes reapplied on every read.
                attributevalues[propertyName] = ApplyScopeChangesToEntity((IBaseEntity)attributevalues[propertyName]);
            }
            return attributevalues[propertyName];
        }

        private ArrayList GetFileUploadValue(CAttribute attrib, string propertyName)
        {
            if (attributevalues[propertyName] == null)
            {
                // The list is loaded from getUploads, and the history log is replayed only when
                // one is attached.
                this.attributevalues[propertyName] = GetUploadsForAttrib(attrib);

                if (getHistoryLog() != null)
                    getPersistenceManager().applyHistoryLogToFact(this, propertyName);
            }
            else
            {
                ArrayList currentValue = (ArrayList)this.attributevalues[propertyName];
                // Cached list entries are replaced in place with their scope-updated instances.
                for (int i = 0; i < currentValue.Count; i++)
                {
                    currentValue[i] = ApplyScopeChangesToEntity((IBaseEntity)currentValue[i]);
                }
            }
            return (ArrayList)this.attributevalues[propertyName];
        }

        private object getDefaultValue(string propertyName)
        {
            var defaultValue = metadata.Attributes[propertyName].DefaultValue;
            // A default whose string form is empty becomes null. For example, a DefaultValue of ""
            // yields null.
            return !string.IsNullOrEmpty(defaultValue.ToString()) ? defaultValue : null;
        }

        private ArrayList GetCachedFactInstances(string propertyName)
        {
            // Returns null when no history log is attached, which makes the caller replay the log
            // instead.
            var historyLog = getHistoryLog();
            ArrayList entityRecords = null;
            if (historyLog != null)
                entityRecords = historyLog.GetFactChildsFromCache(this, propertyName);
            return entityRecords;
        }

        public override string GetPropertyTypeString(string propertyName)
        {
            if (metadata.Attributes.ContainsKey(propertyName))
            {
                var attmd = metadata.Attributes[propertyName];
                // Images map to a single FileUploadRecord, and file uploads to the short name
                // "ArrayList", which appears as a pair in ValidCast.
                if (attmd.AttributeType.IsImageUpload)
                    return "PrireNor.EntityManager.Entities.FileUploadRecord";
                if (attmd.AttributeType.IsFileUpload)
                    return "ArrayList";
                if (attmd.IdRelatedEntity > 0)
                    return "PrireNor.EntityManager.Entities." + attmd.RelatedEntity.Name;

                switch (attmd.Type)
                {
                    // All time-like data types are reported as double.
                    case Prirenor.DA.Defs.EDataType.vrchTime:
                    case Prirenor.DA.Defs.EDataType.Time:
                    case Prirenor.DA.Defs.EDataType.TimeDouble:
                        return typeof(double).ToString();
                    default:
                        // If the data type has no supported mapping, the exception is swallowed
                        // and null is returned.
                        var attributeType = Try(() => BASupportedPropertyTypes.TypeStringFromEDataType(attmd.Type)).ToOption();
                        var attname = attributeType.IfNone(() => Option<string>.None);
                        return attname.IfNone(() => null);
                }
            }
            else if (metadata.Facts.ContainsKey(propertyName))
            {
                // Facts are always reported as ArrayList.
                return "System.Collections.ArrayList";
            }
            else if ("associatedUser".Equals(propertyName))
            {
                // associatedUser is not in metadata but is accepted by SetPropertyValue for
                // stakeholders, so it is typed as long here.
                return typeof(long).ToString();
            }

            // Names that are not attributes, facts or associatedUser throw.
            throw new Exception("Property " + propertyName + " not found in class " + metadata.Name);
        }


        /// <summary>
        /// Converts to the right type.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns></returns>
        private object ConvertToTheRightType(string propertyName, object newValue)
        {
            // Null and DBNull both become null before any conversion.
            if (newValue == null || newValue == DBNull.Value)
                return null;

            CAttribute attribute;
            // Only plain attributes are converted by data type. Related-entity attributes, facts
            // and unknown names pass through unchanged.
            if (metadata.Attributes.TryGetValue(propertyName, out attribute)
                && attribute.IdRelatedEntity <= 0)
                return BaseEntityUtil.ConvertByAttributeType(newValue, attribute.AttributeType.AttributeType);

            return newValue;
        }

        public override void SetPropertyValue(string propertyName, object newValue)
        {
            // Conversion runs before routing, so stored values already have the attribute's type.
            newValue = ConvertToTheRightType(propertyName, newValue);

            // Convert.ToInt64(null) returns 0, so setting id to null or DBNull sets it to 0.
            if (string.Equals(propertyName, ID_PROPERTY_NAME, StringComparison.InvariantCultureIgnoreCase))
                setId(Convert.ToInt64(newValue));
            else
            {
                if (newValue == DBNull.Value)
                    newValue = null;

                // An existing key is checked before metadata, so pre-seeded keys such as IdCase
                // are accepted even if metadata does not list them.
                if (attributevalues.ContainsKey(propertyName))
                {
                    ThrowIfNotAbleToCastToSupportedValue(propertyName, newValue);
                    attributevalues[propertyName] = newValue;
                }
                else if (metadata.Attributes.ContainsKey(propertyName))
                {
                    ThrowIfNotAbleToCastToSupportedValue(propertyName, newValue);
                    attributevalues.Add(propertyName, newValue);
                }
                else if (metadata.Facts.ContainsKey(propertyName))
                {
                    // Facts must be given an ArrayList or null; null marks the fact as unloaded
                    // again, so the next read reloads it.
                    if (!factvalues.ContainsKey(propertyName))
                        factvalues.Add(propertyName, (ArrayList)newValue);
                    else
                        factvalues[propertyName] = (ArrayList)newValue;
                }
                else
                {
                    // associatedUser is special-cased only for stakeholder entities; all other
                    // unknown names go to the base class.
                    if (IsStakeholderEntity() && "associatedUser".Equals(propertyName))
                    {
                        setAssociatedUser(newValue);
                    }
                    else
                    {
                        base.SetPropertyValue(propertyName, newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Throws if not able to cast to supported value.
        /// </summary>
        /// <param name="attName">Name of the att.</param>
        /// <param name="val">The val.</param>
        private void ThrowIfNotAbleToCastToSupportedValue(string attName, object val)
        {
            CAttribute attribute = null;
            // Names with no attribute metadata pass without any check.
            this.metadata.Attributes.TryGetValue(attName, out attribute);
            if (attribute != null)
            {
                CEMUtil.ThrowIfNotAbleToCastToSupportedValue(attribute, val);
            }
        }

        private void ValidateMatchPropertyType(string propertyName, object newValue)
        {
            // Null values, entity references, string values and names not in metadata are always
            // accepted. Other values must match the property's type string exactly or appear as an
            // allowed pair.
            if (newValue != null && !(newValue is NonGeneratedEntity) && this.metadata.Attributes.Contains(propertyName))
            {
                string newValueType = newValue.GetType().FullName;
                string propertyType = GetPropertyTypeString(propertyName);

                if (!(newValue is String) && !newValueType.Equals(propertyType) && !ValidCast(newValueType, propertyType))
                    throw new BABeanUtilsException(string.Format(" Parse Error -  Please check xpath -  property: {0} , value : {1}", propertyName, newValue));
            }
        }

        public bool ValidCast(string newValue, string propertyType)
        {
            // Pairs are written as "From-To". For example, an Int32 value for an Int64 property
            // builds "System.Int32-System.Int64", which is listed.
            return GetListWithValidCast().Contains(newValue + "-" + propertyType);
        }

        private static List<string> GetListWithValidCast()
        {
            // Each pair allows only one direction and the list is rebuilt on every call; for
            // example, Int32 to Int64 and Int64 to Int32 are listed separately.
            return new List<string>
                    {
                        "System.Double-System.Decimal", "System.Int32-System.Decimal", "System.Int32-System.Byte[]",
                        "System.Int32-System.Int16", "System.Int32-System.Int64", "System.Int64-System.Int32",
                        "System.Byte-System.String", "System.Collections.ArrayList-System.String",
                        "System.Int32-System.Byte", "System.Int32-System.Double", "System.Decimal-System.Double",
                        "System.Double-System.Int32", "System.Collections.ArrayList-ArrayList", "PrireNor.EntityManager.Entities.FileUploadRecord-System.Byte[]"
                    };
        }


        /// <param name="factName">The fact name (logic name) to lookup.</param>
        /// <returns></returns>
        private ArrayList GetFact(string factName)
        {
            // When not persisting, an unloaded fact is loaded and the history log is replayed onto
            // it. While persisting, whatever is cached is returned, and a fact that has never been
            // loaded has no key, so the indexer throws KeyNotFoundException.
            if (!isPersisting())
            {
                if (!factvalues.ContainsKey(factName) || factvalues[factName] == null)
                {
                    if (!factvalues.ContainsKey(factName))
                        factvalues.Add(factName, null);

                    factvalues[factName] = loadFact(factName);
                    getPersistenceManager().applyHistoryLogToFact(this, factName);
                }
            }

            return factvalues[factName];
        }

        protected override void cloneValues(object target, Hashtable reentrance)
        {
            NonGeneratedEntity target2 = (NonGeneratedEntity)target;

            // Only base values and attribute values are copied; fact lists are not.
            cloneBaseValues(target2);
            foreach (String attributeName in attributevalues.Keys)
            {
                if (!target2.attributevalues.ContainsKey(attributeName))
                    target2.attributevalues.Add(attributeName, null);
                // Nested entities are copied with cloneRelation; all other values are copied by
                // reference.
                if (attributevalues[attributeName] is NonGeneratedEntity)
                    target2.attributevalues[attributeName] = cloneRelation((BaseEntity)attributevalues[attributeName]);
                else
                    target2.attributevalues[attributeName] = attributevalues[attributeName];
            }
        }

        public override object CreateImage(string attributeName)
        {
            // The new image record shares this entity's log and persistence manager before its
            // properties are written.
            FileUploadRecord theRet = (FileUploadRecord)BAPropertyUtils.createEntityInstance("FileUploadRecord");
            theRet.setHistoryLog(getHistoryLog());
            theRet.setPersistenceManager(this.getPersistenceManager());
            BAPropertyUtils.setPropertyXPath(theRet, "idAttrib", metadata.Attributes[attributeName].Id);
            BAPropertyUtils.setPropertyXPath(theRet, "idContentType", null);
            // The attribute is pointed at the record through an XPath write, and the record is
            // linked back to its parent.
            BAPropertyUtils.setPropertyXPath(this, attributeName, theRet);
            BAPropertyUtils.setPropertyXPath(theRet, "parentEntity", this);
            // The record is also stored directly, overwriting whatever the XPath write left in the
            // dictionary.
            if (!attributevalues.ContainsKey(attributeName))
                attributevalues.Add(attributeName, theRet);
            else
                attributevalues[attributeName] = theRet;
            return theRet;
        }

        public override bool isVirtualEntity()
        {
            return metadata.IsVirtual;
        }

        public override Dictionary<string, object> getVirtualBusinessKey()
        {
            var bizKeys = metadata.BizKeyAttributes;
            var retVal = new Dictionary<string, object>();
            foreach (var key in bizKeys)
            {
                // Each business-key attribute is exposed under its ExternalSource name, with the
                // value read through GetPropertyValue.
                retVal.Add(key.ExternalSource, GetPropertyValue(key.Name));
            }
            return retVal;
        }

        public override void ClearFactValues()
        {
            // All facts are dropped, so the next read of each one reloads and replays history.
            factvalues.Clear();
        }

        public override object getCollectionItemsFromFilter(string path, string filter)
        {
            CFact fact = null;
            // The fact is matched by its Name, not by its dictionary key, and the first match
            // wins.
            foreach (object element in metadata.Facts.Values)
                if ((element as CFact).Name == path)
                {
                    fact = (CFact)element;
                    break;
                }

            IScopeable currentScope = null;

            try
            {
                // The scope comes from the history log's scope id. A ScopeDAException leaves
                // currentScope null, and the code continues with it.
                currentScope = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(_historyLog.getIdScope());
            }
            catch (PrireNor.ContextManager.ScopeDAException)
            {
                //Left blank... it means that currentScope=null
            }

            InMemoryFactUtils factUtils;

            // An unloaded fact is queried from the store with the filter, and scope changes are
            // applied to those records. A loaded fact is filtered in memory from the cached list.
            if (!factvalues.ContainsKey(path) || factvalues[path] == null)
            {
                var entityRecords = getPersistenceManager().getEntities(fact.RightEntity.Name, filter);
                factUtils = new InMemoryFactUtils(this.getPersistenceManager(), this, currentScope, fact, entityRecords);
                factUtils.applyChangesByScopeForFactToRecords(path, filter);
                return entityRecords;
            }
            factUtils = new InMemoryFactUtils(this.getPersistenceManager(), this, currentScope, fact, null);
            return factUtils.GetSpecificItemsFromFactValues(factvalues[path], filter);
        }

        #endregion abstract methods
    }
}
