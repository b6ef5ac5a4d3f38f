/*
 * Loads entity metadata from the database and turns it into EntityTO trees for class generation.
 * getEntitiesDS fills one DataSet with the entity, attrib, fact and entity-key tables and links
 * them with DataRelations. createEntTO then walks each entity row and builds its attributes, left
 * and right facts, virtual flag and business key through the helper methods. Column size and
 * default metadata come from a separate query in getEntityMD. Entity names and fact sources are
 * read once and kept in the global cache under CODULE, so later lookups reuse them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.DA;
using System.Data;
using Prirenor.Metadata.Interfaces;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.ClassGenerator.DA
{
    public class EntityDA
    {
        /// <summary>
        /// Module key under which this class stores its cached dictionaries in the global cache.
        /// </summary>
        private const string CODULE = "EAM";

        /// <summary>
        /// Resolved from the service locator when the instance is created.
        /// </summary>
        private IMetadataManager _metadataManager;

        public EntityDA()
        {
            this._metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
        }

        /// <summary>
        /// Reads the whole metadata model and returns one EntityTO per ENTITY row, in row order.
        /// The queries run inside the try so the provider is disposed even when one fails; any
        /// error is rethrown with the same message and the original as inner exception. createEntTO
        /// runs after the provider is released and opens its own providers.
        /// </summary>
        public List<EntityTO> getEntitiesDS()
        {
            IDataProvider oBusinessDataProvider = getDataProvider();
            DataSet ds = null;
            try
            {
                ds = new DataSet();
                // Each RunQuery adds its result as a named table to the same DataSet; addRelations
                // and createEntTO look these table names up.
                ds = oBusinessDataProvider.RunQuery("SELECT idEnt, guidEnt, entName, entType, entContentType, entAdministrable, entSurrogateKey, entDisplayAttrib, entSrcType, entReplicated, extend FROM entity", "ENTITY", false, ds);
				ds = oBusinessDataProvider.RunQuery("SELECT idAttrib, idEnt, idEntRelated, AttribSrc, AttribExtSrc, AttribType, AttribAttributeType, AttribName, idContentType, guidAttrib FROM attrib", "ATTRIB", false, ds);
                ds = oBusinessDataProvider.RunQuery("SELECT idFact, FactName, idFactRelationType, idRightEntity, idLeftEntity FROM fact", "FACT", false, ds);
                ds = oBusinessDataProvider.RunQuery("SELECT idEnt, idAttrib FROM ENTITYKEY", "ENTITYKEY", false, ds);

                // Makes idEnt the key of ENTITY so each entity id appears once; the relations
                // built next use this column as their parent side.
                ds.Tables["ENTITY"].PrimaryKey = new DataColumn[] { ds.Tables["ENTITY"].Columns["idEnt"] };
                this.addRelations(ds);

            } catch (Exception e) {
                throw new Exception(e.Message, e);
            } finally {
                DisposeDataProvider(oBusinessDataProvider);
            }

            return this.createEntTO(ds);
        }

        /// <summary>
        /// Name and type of one entity, as kept in the cached lookup.
        /// </summary>
        private class EntityData
        {
            public string entName;
            public int entType;	
        }

        /// <summary>
        /// Returns a map from idEnt to name and type for every entity, building it on the first
        /// call or whenever the cache returns nothing. Dictionary.Add throws if two rows share an
        /// idEnt, and Convert.ToString turns a null name into an empty string.
        /// </summary>
        private Dictionary<int, EntityData> GetEntitiesData()
        {
            Dictionary<int, EntityData> entitiesData = (Dictionary<int, EntityData>)Cache.CCacheManager.GlobalCache.GetData(CODULE, "ENTITY_METADATA");
            if (entitiesData == null)
            {
                string sqlQuery = "select idEnt, entName, entType from Entity";
                DataTable entityData = getDataProvider().RunQuery(sqlQuery, "table").Tables[0];

                entitiesData = new Dictionary<int, EntityData>();
                foreach (DataRow entityRow in entityData.Rows)
                {
                    entitiesData.Add(Convert.ToInt32(entityRow["idEnt"]), new EntityData()
                    {
                        entName = Convert.ToString(entityRow["entName"]),
                        entType = Convert.ToInt32(entityRow["entType"])
                    });
                }

                // The map is stored only after every row is read, so a failure partway leaves the
                // cache empty and the next call reloads it.
                Cache.CCacheManager.GlobalCache.Add(CODULE, "ENTITY_METADATA", entitiesData);
            }

            return entitiesData;
        }

        /// <summary>
        /// Looks up an entity name by its id text; for example, "12" parses to 12 and returns that
        /// entity's name. An id not in the lookup throws KeyNotFoundException, and non-numeric text
        /// throws FormatException.
        /// </summary>
        private String getEntity(String idEnt)
        {
            Dictionary<int, EntityData> entitiesData = GetEntitiesData();

            int id = Convert.ToInt32(idEnt);

            return entitiesData[id].entName;
        }

        /// <summary>
        /// Same lookup as getEntity, but returns the entity type.
        /// </summary>
        private Int32 getEntType(String idEnt)
        {
            Dictionary<int, EntityData> entitiesData = GetEntitiesData();

            int id = Convert.ToInt32(idEnt);

            return entitiesData[id].entType;
        }

        /// <summary>
        /// Builds a Hashtable from idAttrib text to AttribMDTO, holding the size, default flag and
        /// default text of each attribute whose entity row exists (inner join). ToString turns a
        /// null size or default into an empty string, and a repeated idAttrib overwrites the
        /// earlier entry.
        /// </summary>
        private Hashtable getEntityMD()
        {
            IDataProvider oProvider = getDataProvider();

            try {

                String sqlQuery = "select a.idAttrib, a.attribSize as CHARACTER_MAXIMUM_LENGTH, a.hasDefaultValue as COLUMN_HASDEFAULT, a.defaultValue as COLUMN_DEFAULT, a.idContentType ";
                sqlQuery += "from attrib a ";
                sqlQuery += "inner join entity e On e.idEnt = a.idEnt ";

                Hashtable retValue = new Hashtable();
                System.Collections.IEnumerator records = oProvider.RunQuery(sqlQuery, "ENTITYMD").Tables["ENTITYMD"].Rows.GetEnumerator();
                while (records.MoveNext()) {

                    DataRow drMD = (DataRow)records.Current;

                    Boolean hasDefault = Convert.ToBoolean(drMD["COLUMN_HASDEFAULT"]);
                    AttribMDTO attribMDTO = new AttribMDTO(
                        drMD["CHARACTER_MAXIMUM_LENGTH"].ToString(),
                        hasDefault,
                        drMD["COLUMN_DEFAULT"].ToString()
                    );

                    retValue[drMD["idAttrib"].ToString()] = attribMDTO;
                }

                return retValue;

            } finally {
                DisposeDataProvider(oProvider);
            }
        }

        /// <summary>
        /// Links ENTITY to its child tables so GetChildRows and GetParentRow can follow them:
        /// attributes by owner, attributesEnt by related entity, left and right facts by each side,
        /// and businessKey by owner. These names must match the ones passed to those calls in the
        /// create methods.
        /// </summary>
        private void addRelations(DataSet ds)
        {
            ds.Relations.Add("attributes", ds.Tables["ENTITY"].Columns["idEnt"], ds.Tables["ATTRIB"].Columns["idEnt"]);
            ds.Relations.Add("attributesEnt", ds.Tables["ENTITY"].Columns["idEnt"], ds.Tables["ATTRIB"].Columns["idEntRelated"]);
            ds.Relations.Add("leftFacts", ds.Tables["ENTITY"].Columns["idEnt"], ds.Tables["FACT"].Columns["idLeftEntity"]);
            ds.Relations.Add("rightFacts", ds.Tables["ENTITY"].Columns["idEnt"], ds.Tables["FACT"].Columns["idRightEntity"]);
            ds.Relations.Add("businessKey", ds.Tables["ENTITY"].Columns["idEnt"], ds.Tables["ENTITYKEY"].Columns["idEnt"]);
        }
        /// <summary>
        /// Builds one EntityTO per ENTITY row. entityMD is fetched once and shared by every
        /// createAttributesTO call, which removes each entry it reads. Attributes are built before
        /// the facts and the business key because those steps look up and flag entries in the same
        /// AttribTO list.
        /// </summary>
        private List<EntityTO> createEntTO(DataSet ds)
        {
            List<EntityTO> entitiesTO = new List<EntityTO>();

            Hashtable entityMD = this.getEntityMD();

            System.Collections.IEnumerator rowEntities = ds.Tables["ENTITY"].Rows.GetEnumerator();
            EntityTO entTO = null;
            while (rowEntities.MoveNext())
            {
                DataRow entity = (DataRow)rowEntities.Current;

                entTO = new EntityTO();
                entTO.setIdEnt(entity["idEnt"].ToString());
                // An empty guidEnt, including DBNull, becomes Guid.Empty; any other text must be a
                // valid GUID.
                entTO.setGuidEnt(string.IsNullOrEmpty(entity["guidEnt"].ToString()) ? Guid.Empty : new Guid(entity["guidEnt"].ToString()));
                entTO.setBaseEntityName("BaseEntity");
                // Only a positive extend replaces the default "BaseEntity". The base name comes
                // from the ENTITY row whose idEnt equals extend; for example, extend 12 takes the
                // entName of entity 12. If Select finds no row, the [0] index throws.
                if (entity["extend"] != DBNull.Value && Convert.ToInt32(entity["extend"]) > 0)
                {
                    entTO.setExtend(Convert.ToInt32(entity["extend"]));
                    string baseName = (string)ds.Tables["ENTITY"].Select("idEnt = " + entTO.getExtend())[0]["entName"];
                    entTO.setBaseEntityName(baseName);
                }
                entTO.setEntName((string)entity["entName"]);
                // Stored as text; an empty value makes EntityTO.getEntSurrogateKey fall back to
                // "id" plus the name.
                entTO.setEntSurrogateKey(entity["entSurrogateKey"].ToString());
                object entDisplayAttrib = entity["entDisplayAttrib"];
                // A null display attribute stays null rather than becoming an empty string.
                entTO.setEntDisplayAttrib(entDisplayAttrib != null && entDisplayAttrib != DBNull.Value ? (string)entDisplayAttrib : null);
                // int.Parse throws on an empty or non-numeric entType, entContentType or
                // entSrcType.
                entTO.setEntType(int.Parse(entity["entType"].ToString()));
                entTO.ContentType = int.Parse(entity["entContentType"].ToString());
                entTO.SourceType = int.Parse(entity["entSrcType"].ToString());
                entTO.setAttributesTO(this.createAttributesTO(entity, entityMD));
                entTO.setChildLeftFacts(this.createChildLeftFacts(entity, entTO.getAttributesTO()));
                entTO.setChildRightFacts(this.createChildRightFacts(entity, entTO.getAttributesTO()));
                entTO.setIsVirtualEntity(this.createIsVirtualEntity(entity));
                entTO.setBusinessKey(this.createBusinessKey(entity, entTO.getAttributesTO()));
				// When entAdministrable cannot be parsed, ParseBoolean leaves false, so the entity
				// counts as not administrable.
				Boolean entAdministrable = false;
				ParseBoolean(entity["entAdministrable"].ToString(), out entAdministrable);
				entTO.IsAdministrable = entAdministrable;

                entitiesTO.Add(entTO);
            }
            return entitiesTO;
        }

        /// <summary>
        /// An entity is virtual only when entSrcType parses to 3 and entReplicated parses to false.
        /// For example, source type 3 with entReplicated "0" gives true, while a null or unparsable
        /// entReplicated gives false.
        /// </summary>
        private bool createIsVirtualEntity(DataRow entity)
        {
            int entSrcType;
            bool replicated;
            return Int32.TryParse(GetStringOrNull(entity["entSrcType"]), out entSrcType)
                && ParseBoolean(GetStringOrNull(entity["entReplicated"]), out replicated)
                && entSrcType == 3 && !replicated;
        }

        /// <summary>
        /// Accepts integers as well as "True" and "False": any nonzero integer is true, so "1" and
        /// "-2" give true and "0" gives false. When neither parse succeeds, including for null, it
        /// returns false and sets outValue to false.
        /// </summary>
        private bool ParseBoolean(string stringValue, out bool outValue)
        {
            int intValue;
            if (Int32.TryParse(stringValue, out intValue))
            {
                outValue = intValue != 0;
                return true;
            }

            return Boolean.TryParse(stringValue, out outValue);
        }

        /// <summary>
        /// Turns the ATTRIB child rows of one entity into AttribTO objects, skipping attributes
        /// whose type is EAttributeType.Action. Every other attribute must have an entry in entMD;
        /// a missing entry raises an exception naming the entity, the attribute and both ids.
        /// </summary>
        private List<AttribTO> createAttributesTO(DataRow entity, Hashtable entMD)
        {
            List<AttribTO> attributesTO = new List<AttribTO>();

            AttribTO attTO = null;

            String idAttrib = null;
            String guidAttrib = null;
            Guid? idContentType = null;
            String attribType = null;
            String attribAttributeType = null;
            EAttributeType attributeType;

            DataRow[] attributes = entity.GetChildRows("attributes");

            // Returning here also keeps attributes[0] below from being read on an empty array.
            if (attributes.Length == 0)
            {
                return attributesTO;
            }

            // Column objects are looked up once from the first row and reused for every row, since
            // all rows share the ATTRIB table.
            DataColumn idAttribColumn = attributes[0].Table.Columns["idAttrib"];
            DataColumn guidAttribColumn = attributes[0].Table.Columns["guidAttrib"];
            DataColumn idContentTypeColumn = attributes[0].Table.Columns["idContentType"];
            DataColumn attribTypeColumn = attributes[0].Table.Columns["AttribType"];
            DataColumn attribAttributeTypeColumn = attributes[0].Table.Columns["AttribAttributeType"];
            DataColumn attribSrcColumn = attributes[0].Table.Columns["AttribSrc"];
            DataColumn attribExtSrcColumn = attributes[0].Table.Columns["AttribExtSrc"];
            DataColumn attribNameColumn = attributes[0].Table.Columns["AttribName"];


            for (int i = 0; i < attributes.Length; i++)
            {
                DataRow attribute = attributes[i];

                attTO = new AttribTO();
                idAttrib = attribute[idAttribColumn].ToString();

                guidAttrib = attribute[guidAttribColumn].ToString();
                // A null idContentType stays null; any other value must be GUID text, or the Guid
                // constructor throws.
                idContentType = ((attribute[idContentTypeColumn] != DBNull.Value) ? new Guid(attribute["idContentType"].ToString()) : (Guid?)null);
                attribType = attribute[attribTypeColumn].ToString();
                attribAttributeType = attribute[attribAttributeTypeColumn].ToString();

                // A non-numeric AttribAttributeType becomes the enum's zero value.
                attributeType = this.getAttributeType(attribAttributeType);

                if (attributeType != EAttributeType.Action)
                {

                    attTO.setIdAttrib(idAttrib);
                    attTO.setIdContentType(idContentType);
                    attTO.setAttribType(attribType);
                    attTO.setAttribTypeSourceCode(this.getTypeSC(attribType));
                    attTO.setAttribAttributeType(attributeType);

                    // AttribSrc and AttribName are cast directly, so a null in either throws
                    // InvalidCastException, while AttribExtSrc may be null.
                    attTO.setAttribSrc((string)attribute[attribSrcColumn]);
                    attTO.setAttribExtSrc(GetStringOrNull(attribute[attribExtSrcColumn]));
                    attTO.setAttribName((string)attribute[attribNameColumn]);
                    attTO.setLocalizable(this.attribIsLocalizable(guidAttrib));

                    AttribMDTO attribMDTO = (AttribMDTO)entMD[idAttrib];
                    // Removing the entry leaves entMD holding only entries that no non-Action
                    // attribute has consumed.
                    entMD.Remove(idAttrib);

                    if (attribMDTO == null)
                    {
                        string message = "Integrity error in Prirenor metadata: Attribute {0}.{1} (IdEnt: {2}, IdAttrib: {3}) does not have database column.";
                        throw new Exception(string.Format(message, entity["entName"].ToString(), attribute["AttribName"].ToString(), entity["idEnt"].ToString(), attribute["idAttrib"].ToString()));
                    }

                    string charMaxLength = attribMDTO.getCharacterMaxLength();
                    // An empty size, as produced from a null attribSize, becomes "0".
                    attTO.setAttribMaxLength(charMaxLength.Equals("") ? "0" : charMaxLength);

                    attTO.setHasDefault(attribMDTO.isColumnHasDefault());
                    string defaultValue = attribMDTO.getColumnDefault();

                    // The default text is kept only when the column has a default and the text is
                    // not null, empty, or the word null in any case once trimmed. For example, "
                    // NULL " gives "", while "((0))" goes through getDefaultString and gives "0".
                    if (attribMDTO.isColumnHasDefault() == true)
                    {
                        attTO.setDefaultValue(((defaultValue != null) && (!defaultValue.Equals("")) && (!defaultValue.Trim().Equals("null", StringComparison.OrdinalIgnoreCase))) ? this.getDefaultString(defaultValue) : "");
                    }
                    else
                    {
                        attTO.setDefaultValue("");
                    }

                    //relation
                    EntityTO entRelated = null;
                    // The parent row through attributesEnt is the entity named by idEntRelated, or
                    // null when there is none. Only its id, guid, name and type are copied, not
                    // its attributes or facts.
                    DataRow relation = attribute.GetParentRow("attributesEnt");
                    if (relation != null)
                    {
                        entRelated = new EntityTO();
                        entRelated.setIdEnt(relation["idEnt"].ToString());
                        entRelated.setGuidEnt(string.IsNullOrEmpty(relation["guidEnt"].ToString()) ? System.Guid.Empty : new Guid(relation["guidEnt"].ToString()));
                        entRelated.setEntName((string)relation["EntName"]);
                        entRelated.setEntType(int.Parse(relation["entType"].ToString()));
                    }
                    attTO.setEntRelated(entRelated);
                    attributesTO.Add(attTO);
                }
            }

            return attributesTO;
        }

        /// <summary>
        /// Maps null and DBNull to null, and anything else to its ToString text.
        /// </summary>
        private static string GetStringOrNull(object dbValue)
        {
            if (dbValue == null || dbValue == DBNull.Value)
            {
                return null;
            }

            return dbValue.ToString();
        }

        /// <summary>
        /// Strips up to two outer layers of parentheses, then one leading quote together with the
        /// last character, then doubles each backslash. For example, "(('abc'))" gives "('abc')",
        /// then "'abc'", then "abc"; and a\b becomes a\\b.
        /// </summary>
        private String getDefaultString(String sValue)
        {
            sValue = ((sValue.Length > 0) && (sValue.StartsWith("(")) && (sValue.EndsWith(")"))) ? sValue.Substring(1, sValue.Length - 2) : sValue;
            sValue = ((sValue.Length > 0) && (sValue.StartsWith("(")) && (sValue.EndsWith(")"))) ? sValue.Substring(1, sValue.Length - 2) : sValue;
            sValue = ((sValue.Length > 0) && (sValue.StartsWith("'"))) ? sValue.Substring(1, sValue.Length - 2) : sValue;
            sValue = (sValue.Length > 0 && sValue.Contains("\\")) ? sValue.Replace("\\", "\\\\") : sValue;
            return sValue;
        }

        /// <summary>
        /// Builds a FactTO for each FACT row whose idLeftEntity is this entity. The right entity is
        /// a stub holding only the id and the name from the cached lookup, and attribNameEntRelated
        /// holds the fact's factSrc. For relation type "3", this entity's attribute whose
        /// IdEntRelated is the right entity is read with its own query and flagged through
        /// updateAttribute.
        /// </summary>
        private List<FactTO> createChildLeftFacts(DataRow entity, List<AttribTO> attributes)
        {

            List<FactTO> childLeftFacts = new List<FactTO>();

            FactTO factTO = null;

            DataRow[] leftFacts = entity.GetChildRows("leftFacts");
            for (int i = 0; i < leftFacts.Length; i++)
            {
                DataRow leftFact = leftFacts[i];

                String rightEntityName = this.getEntity(leftFact["idRightEntity"].ToString());
                EntityTO rightEntityTO = new EntityTO();

                rightEntityTO.setIdEnt(leftFact["idRightEntity"].ToString());
                rightEntityTO.setEntName(rightEntityName);
                int idFact = Convert.ToInt32(leftFact["idFact"]);

                factTO = new FactTO();
                factTO.setFactName((string)leftFact["FactName"]);
                factTO.setIdFactRelationType(leftFact["IdFactRelationType"].ToString());
                factTO.setFactEntName(rightEntityName);
                factTO.setRightEntity(rightEntityTO);
                factTO.setAttribNameEntRelated(getFieldFactEntRelated(idFact));

                childLeftFacts.Add(factTO);
                if (factTO.getIdFactRelationType() != null && factTO.getIdFactRelationType().Equals("3"))
                {
                    String atributeName = getOwnFieldFactEntRelated(idFact);
                    updateAttribute(attributes, atributeName);
                }
            }
            return childLeftFacts;
        }

        /// <summary>
        /// Builds a FactTO for each FACT row whose idRightEntity is this entity, with the left
        /// entity as a stub; factEntName and rightEntity stay unset. For relation type "3", the
        /// attribute flagged is the one named by the fact's factSrc.
        /// </summary>
        private List<FactTO> createChildRightFacts(DataRow entity, List<AttribTO> attributes)
        {
            List<FactTO> childRightFacts = new List<FactTO>();

            FactTO factTO = null;
            DataRow[] rightFacts = entity.GetChildRows("rightFacts");
            for (int i = 0; i < rightFacts.Length; i++)
            {
                DataRow rightFact = rightFacts[i];

                String leftEntityName = this.getEntity(rightFact["idLeftEntity"].ToString());
                EntityTO leftEntityTO = new EntityTO();

                leftEntityTO.setIdEnt(rightFact["idLeftEntity"].ToString());
                leftEntityTO.setEntName(leftEntityName);
                int idFact = Convert.ToInt32(rightFact["idFact"]);

                factTO = new FactTO();
                factTO.setFactName((string)rightFact["FactName"]);
                factTO.setIdFactRelationType(rightFact["IdFactRelationType"].ToString());
                factTO.setLeftEntity(leftEntityTO);
                factTO.setAttribNameEntRelated(getFieldFactEntRelated(idFact));
                childRightFacts.Add(factTO);

                if (factTO.getIdFactRelationType() != null && factTO.getIdFactRelationType().Equals("3"))
                {
                    String atributeName = getFieldFactEntRelated(idFact);
                    updateAttribute(attributes, atributeName);
                }
            }
            return childRightFacts;
        }

        /// <summary>
        /// Collects a BusinessKeyTO for each ENTITYKEY row of this entity, in the order
        /// GetChildRows returns them, each pointing at the matching AttribTO from the list already
        /// built.
        /// </summary>
        private ArrayList createBusinessKey(DataRow entity, List<AttribTO> attributes)
        {
            ArrayList businessKey = new ArrayList();

            DataRow[] keyRows = entity.GetChildRows("businessKey");
            for (int i = 0; i < keyRows.Length; i++)
            {
                DataRow keyRow = keyRows[i];
                int idAttrib = Convert.ToInt32(keyRow["idAttrib"]);
                AttribTO attribute = this.getAttributeById(attributes, idAttrib);
                BusinessKeyTO key = new BusinessKeyTO()
                {
                    Attribute = attribute
                };
                businessKey.Add(key);
            }

            return businessKey;
        }

        /// <summary>
        /// Sets attribInSSFact on the first attribute whose name equals attributeName exactly
        /// (case-sensitive); if none matches, nothing changes.
        /// </summary>
        private void updateAttribute(List<AttribTO> attributes, String attributeName)
        {
            for (int i = 0; i < attributes.Count; i++)
            {
                AttribTO attribTO = (AttribTO)attributes[i];
                if (attribTO.getAttribName().Equals(attributeName))
                {
                    attribTO.setAttribInSSFact(true);
                    break;
                }
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when no attribute has the id, which is the case
        /// for a key attribute of type Action, since createAttributesTO left it out.
        /// </summary>
        private AttribTO getAttributeById(List<AttribTO> attributes, int idAttrib)
        {
            return attributes.First(attrib => Int32.Parse(attrib.getIdAttrib()) == idAttrib);
        }

        /// <summary>
        /// Produces source text for a numeric data type: "5" gives "EDataType." followed by the
        /// member name for 5, or "EDataType.5" if EDataType has no such member. Non-numeric text
        /// gives null.
        /// </summary>
        private String getTypeSC(String attribType)
        {
            int attributeType;
            if (Int32.TryParse(attribType, out attributeType))
            {
                return "EDataType." + ((EDataType)attributeType).ToString("G");
            }

            return null;
        }

        /// <summary>
        /// Casts the number to EAttributeType without checking that the value is defined;
        /// non-numeric text gives the zero value.
        /// </summary>
        private EAttributeType getAttributeType(String attributeType)
        {
            int attributeTypeNumber;
            if (Int32.TryParse(attributeType, out attributeTypeNumber))
            {
                return (EAttributeType)attributeTypeNumber;
            }

            return default(EAttributeType);
        }

        /// <summary>
        /// Creates a new provider from the default configuration on every call; the caller owns it.
        /// </summary>
        private static IDataProvider getDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// A provider that is inside a transaction is left open.
        /// </summary>
        private static void DisposeDataProvider(IDataProvider m_oDataProvider)
        {
            if (m_oDataProvider != null && !m_oDataProvider.InTransaction)
            {
                m_oDataProvider.Dispose();
            }
        }

        /// <summary>
        /// Holds the factSrc text of one fact in the cached lookup.
        /// </summary>
        private class FactData {
            public string factSrc;
        }

        /// <summary>
        /// Returns the factSrc of a fact, loading every fact into a dictionary cached under CODULE
        /// and "FACT_METADATA" on first use. An idFact not in the dictionary throws
        /// KeyNotFoundException, and a null factSrc becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        private static string getFieldFactEntRelated(int idFact)
        {
            Dictionary<int, FactData> factsData = (Dictionary<int,FactData>)Cache.CCacheManager.GlobalCache.GetData(CODULE, "FACT_METADATA");
            if (factsData == null)
            {
                string sqlQuery = "select idFact, factSrc from Fact";
                DataTable factData = getDataProvider().RunQuery(sqlQuery, "table").Tables[0];

                factsData = new Dictionary<int, FactData>();
                foreach (DataRow factRow in factData.Rows)
                {
                    factsData.Add(Convert.ToInt32(factRow["idFact"]), new FactData()
                    {
                        factSrc = Convert.ToString(factRow["factSrc"])
                    });
                }

                Cache.CCacheManager.GlobalCache.Add(CODULE, "FACT_METADATA", factsData);
            }

            return factsData[idFact].factSrc;
        }

        /// <summary>
        /// Finds the name of the attribute on the fact's left entity whose IdEntRelated is the
        /// fact's right entity, passing idFact as the single positional parameter.
        /// </summary>
        private static String getOwnFieldFactEntRelated(int idFact)
        {
            String sqlQuery = "select a.attribName from Fact f inner join entity e on f.idLeftEntity = e.idEnt inner join attrib a on e.idEnt = a.idEnt and a.IdEntRelated = f.idRightEntity where f.idFact = ?";
            IDataProvider oDataProvider = getDataProvider();
            oDataProvider.AddParameter("idFact", EDataType.Int, 0, idFact);
            return (String)oDataProvider.RunQueryScalar(sqlQuery);
        }

        /// <summary>
        /// Asks the attributes cache, resolved through the service locator on each call, whether
        /// the attribute with this guid text is localizable.
        /// </summary>
        private bool attribIsLocalizable(string guidAttrib)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Cache.Attributes.IAttributesCache>.Service.IsAttribLocalizable(guidAttrib);
        }

    }
}
