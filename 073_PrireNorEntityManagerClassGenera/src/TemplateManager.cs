/*
 * Builds the C# source text that generated entity classes are assembled from. A single shared
 * TemplateManager is reached through getInstance. Each getter maps to one integer template id and
 * calls getTemplate. On the first request for an id, getTemplate builds the text with
 * getTemplateFromFile and keeps it in the templates table, so later requests return the stored
 * string. The returned text is not finished code: it still carries markers such as <<ENTITY_NAME>>
 * or <<ADD_RELATION>>, which nothing in this class replaces. Several marker names match other
 * template ids, as <<MEMBER_ONDEMAND_TEMPLATE>> does inside the member template.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL.Util;
using PrireNor.PAL.BeanUtils;
using System.Collections.Generic;
namespace PrireNor.EntityManager.ClassGenerator {
	/// <summary>
	/// Holds one cache of built template strings. The constructor is private, so callers get the
	/// instance only through getInstance.
	/// </summary>
	public class TemplateManager {
		/// <summary>
		/// Stays null until the first getInstance call creates the shared instance.
		/// </summary>
		private static TemplateManager instance = null;
		/// <summary>
		/// The ids run from 0 to 25 with no gaps or repeats. Each id is both a key in templates and
		/// a value tested by the if/else chain in getTemplateFromFile. A new template therefore
		/// needs a new constant here, a matching branch there, and usually a getter.
		/// </summary>
		public const int ENTITY_TEMPLATE = 0;
		public const int MEMBER_TEMPLATE = 1;
		public const int DISPLAY_MEMBER_TEMPLATE = 2;
		public const int MEMBER_ONDEMAND_TEMPLATE = 3;
		public const int PRE_MEMBER_RELATED_TEMPLATE = 4;
		public const int MEMBER_RELATED_TEMPLATE = 5;
		public const int FACT_TEMPLATE = 6;
		public const int UPLOAD_TEMPLATE = 7;
		public const int LETTER_TEMPLATE = 8;
		public const int FACT_ADD_TEMPLATE = 9;
		public const int UPLOAD_ADD_TEMPLATE = 10;
		public const int ATTRIBUTE_XML_TEMPLATE = 11;
		public const int FACT_ATTRIBUTE_XML_TEMPLATE = 12;
		public const int ATTRIBUTE_METADATA = 13;
		public const int READONLY_MEMBER_TEMPLATE = 14;
		public const int FACT_ADD_MXM_TEMPLATE = 15;
		public const int MEMBER_ONDEMAND_TEMPLATE_PARAMETER = 16;
		public const int ECM_UPLOAD_TEMPLATE = 17;
		public const int ECM_UPLOAD_ADD_TEMPLATE = 18;
		public const int LOCALIZABLE_ATTRIBUTE_TEMPLATE = 19;
		public const int OVERRIDEN_READONLY_MEMBER_TEMPLATE = 20;
		public const int IMAGE_TEMPLATE = 21;
		public const int ATTRIBUTE_SIMPLE_GETXPATH_TEMPLATE = 22;
		public const int ENTITY_GETXPATH_TEMPLATE = 23;
		public const int FACT_GETXPATH_TEMPLATE = 24;
		public const int LOCALIZABLE_ATTRIBUTE_METADATA_TEMPLATE = 25;
		/// <summary>
		/// Maps a boxed template id to its built string. Entries are only ever added, never removed
		/// or rebuilt, so a template keeps the text it got on first use for the life of the
		/// instance.
		/// </summary>
		private Hashtable templates = null;
		/// <summary>
		/// Starts with an empty cache; no template is built until a getter asks for it.
		/// </summary>
		private TemplateManager() {
			templates = new Hashtable();
		}
		/// <summary>
		/// Creates the instance lazily on the first call, and every later call returns that same
		/// object and its cache.
		/// </summary>
		public static TemplateManager getInstance() {
			if (instance == null) {
				instance = new TemplateManager();
			}
			return instance;
		}

		/// <summary>
		/// Each getter in this class is a one-line wrapper that passes a fixed id to getTemplate.
		/// This one returns the full class skeleton, whose markers take the output of most other
		/// templates.
		/// </summary>
		public string getEntityTemplate() {
			return getTemplate(ENTITY_TEMPLATE);
		}

		/// <summary>
		/// Returns a field plus a getter and setter; the setter carries the pre-related and related
		/// marker slots around its assignment.
		/// </summary>
		public string getMemberTemplate() {
			return getTemplate(MEMBER_TEMPLATE);
		}

		/// <summary>
		/// Same field and getter as the member template but without a setter.
		/// </summary>
		public string getReadOnlyMemberTemplate() {
			return getTemplate(READONLY_MEMBER_TEMPLATE);
		}

		/// <summary>
		/// Returns a getDisplayAttrib method whose return expression is the &lt;&lt;NAME&gt;&gt;
		/// marker.
		/// </summary>
		public string getDisplayMemberTemplate() {
			return getTemplate(DISPLAY_MEMBER_TEMPLATE);
		}

		/// <summary>
		/// Returns the lazy reload block meant for the &lt;&lt;MEMBER_ONDEMAND_TEMPLATE&gt;&gt;
		/// slot of the member getters.
		/// </summary>
		public string getMemberOnDemandTemplate() {
			return getTemplate(MEMBER_ONDEMAND_TEMPLATE);
		}

		/// <summary>
		/// Returns the simpler reload block that re-fetches whenever the field is set, without the
		/// isLoaded check or the scope-change branch.
		/// </summary>
		public string getMemberOnDemandParameterTemplate() {
			return getTemplate(MEMBER_ONDEMAND_TEMPLATE_PARAMETER);
		}

		/// <summary>
		/// Returns the block that clears the old referent's back-reference before a setter assigns
		/// a new value.
		/// </summary>
		public string getPreMemberRelatedTemplate() {
			return getTemplate(PRE_MEMBER_RELATED_TEMPLATE);
		}

		/// <summary>
		/// Returns the block that points the new referent's back-reference at this entity after
		/// assignment.
		/// </summary>
		public string getMemberRelatedTemplate() {
			return getTemplate(MEMBER_RELATED_TEMPLATE);
		}

		/// <summary>
		/// Returns a lazily loaded ArrayList fact property.
		/// </summary>
		public string getFactTemplate() {
			return getTemplate(FACT_TEMPLATE);
		}

		/// <summary>
		/// Returns a lazily loaded list of FileUploadRecord items.
		/// </summary>
		public string getUploadTemplate() {
			return getTemplate(UPLOAD_TEMPLATE);
		}

		/// <summary>
		/// Returns the ECMFileUploadRecord counterpart of the upload list template.
		/// </summary>
		public string getECMUploadTemplate() {
			return getTemplate(ECM_UPLOAD_TEMPLATE);
		}

		/// <summary>
		/// Returns a single LetterUploadRecord property with create, get and set methods.
		/// </summary>
		public string getLetterTemplate() {
			return getTemplate(LETTER_TEMPLATE);
		}

		/// <summary>
		/// Returns a single FileUploadRecord property that takes the first matching upload.
		/// </summary>
		public string getImageTemplate() {
			return getTemplate(IMAGE_TEMPLATE);
		}

		/// <summary>
		/// The getter name differs from its id: this returns FACT_ADD_TEMPLATE, the per-fact branch
		/// that the entity's addRelationWithId tests path against.
		/// </summary>
		public string getAddRelationTemplate() {
			return getTemplate(FACT_ADD_TEMPLATE);
		}

		/// <summary>
		/// Returns FACT_ADD_MXM_TEMPLATE, the many-to-many branch for addRelationWithId, which
		/// marks bIsMxMFact.
		/// </summary>
		public string getAddRelationMxMTemplate() {
			return getTemplate(FACT_ADD_MXM_TEMPLATE);
		}

		/// <summary>
		/// Returns UPLOAD_ADD_TEMPLATE, a branch for addRelationWithId that returns the new upload
		/// record from inside the fragment.
		/// </summary>
		public string getAddUploadRelationTemplate() {
			return getTemplate(UPLOAD_ADD_TEMPLATE);
		}

		/// <summary>
		/// Returns ECM_UPLOAD_ADD_TEMPLATE, the ECM counterpart of the upload add branch.
		/// </summary>
		public string getAddECMUploadRelationTemplate() {
			return getTemplate(ECM_UPLOAD_ADD_TEMPLATE);
		}

		/// <summary>
		/// Returns one XML element line for a single attribute, using locals named o and xml.
		/// </summary>
		public string getAttributeXmlTemplate() {
			return getTemplate(ATTRIBUTE_XML_TEMPLATE);
		}

		/// <summary>
		/// Returns an XML element that wraps the toXML output of every item in a fact list.
		/// </summary>
		public string getFactAttributeXmlTemplate() {
			return getTemplate(FACT_ATTRIBUTE_XML_TEMPLATE);
		}

		/// <summary>
		/// Despite the name, this returns LOCALIZABLE_ATTRIBUTE_TEMPLATE: a getLocalizedValue
		/// branch that resolves through getResourceValue.
		/// </summary>
		public string getIsLocalizableAttributeMetaDataTemplate() {
			return getTemplate(LOCALIZABLE_ATTRIBUTE_TEMPLATE);
		}

		/// <summary>
		/// Returns one attMetaData.Add statement describing an attribute.
		/// </summary>
		public string getAttributeMetaDataTemplate() {
			return getTemplate(ATTRIBUTE_METADATA);
		}

		/// <summary>
		/// Returns LOCALIZABLE_ATTRIBUTE_METADATA_TEMPLATE: a getLocalizedValue branch that
		/// resolves through getResourceMetadataValue by table id.
		/// </summary>
		public string getIsLocalizableMetadaTemplate() {
			return getTemplate(LOCALIZABLE_ATTRIBUTE_METADATA_TEMPLATE);
		}

		/// <summary>
		/// Builds on a miss, stores the result, then returns it. For example, the first
		/// getTemplate(1) finds no key, builds the member template and stores it; the second call
		/// returns that stored string. An id with no matching branch, such as 99, stores and
		/// returns an empty string.
		/// </summary>
		private string getTemplate(int templateId) {
			// Testing for the key rather than for a null value means an empty string cached for an
			// unmatched id also counts as already built.
			if (!templates.ContainsKey(templateId)) {
				templates[templateId] = getTemplateFromFile(templateId);
			}
			// The cast holds because getTemplateFromFile is the only source of values and always
			// returns a string.
			return (String) templates[templateId];
		}

		/// <summary>
		/// Builds the template text for the given template id
		/// </summary>
		private string getTemplateFromFile(int templateId) {
			// Starts empty, so an id that matches no branch below yields "".
			StringBuilder content = new StringBuilder("");

			// The entity skeleton: a namespace, using directives and one class that overrides the
			// base entity's identity, relation, XPath, localization and property-dispatch methods.
			// Per-entity parts are left as markers.
			if (templateId == ENTITY_TEMPLATE)
			  {
				// The namespace opens before the using directives, so they sit inside it. The
				// final "}" appended at the end of this branch closes it.
				content.Append("namespace <<PACKAGE_NAME>> {\n");
				content.Append("\n"); 	
				content.Append("using System;\n");
				content.Append("using System.Collections;\n");
				content.Append("using System.Collections.Generic;\n");
				content.Append("using System.IO;\n");
				content.Append("using System.Text;\n");
				content.Append("using Prirenor.DA.Defs.OracleSpecific;\n");
				content.Append("using PrireNor.PAL;\n");
				content.Append("using PrireNor.PAL.Util;\n");
				content.Append("using PrireNor.PAL.BeanUtils;\n");
				content.Append("using PrireNor.EntityManager.Persistence;\n");
				content.Append("using PrireNor.PAL.historylog;\n");
				content.Append("using PrireNor.Resources;\n");
				content.Append("\n");
				
				// <<ENTITY_BASE>> picks the base class. GetFactOwnerEntityName below behaves
				// differently depending on whether that base is BaseEntity or another class.
				content.Append("public class <<ENTITY_NAME>> : <<ENTITY_BASE>> {\n");
				content.Append("\n");
				content.Append("\n");

				content.Append("\tpublic <<ENTITY_NAME>>() {\n");	
				content.Append("\t}\n");
				content.Append("\n");	
				content.Append("\tpublic override int getIdEnt() {\n");
				content.Append("\t\treturn <<ID_ENT>>;\n");	
				content.Append("\t}\n");
				content.Append("\n");
				content.Append("\tpublic override Guid getGuidEnt() {\n");
				// Guid.Parse runs on every call, so the text put in place of <<GUID_ENT>> must be
				// in a Guid format, or the generated method throws FormatException.
				content.Append("\t\treturn Guid.Parse(\"<<GUID_ENT>>\") ;\n");
				content.Append("\t}\n");
				content.Append("\n");
				content.Append("\tpublic override String getEntityName() {\n");	
				content.Append("\t\treturn  \"<<ENTITY_NAME>>\";\n");	
				content.Append("\t}\n");
				content.Append("   public override String getClassName() {\n");
				// The class name always carries the PrireNor.EntityManager.Entities prefix. The
				// fact add templates pass that same prefix to find and addNewInstance.
				content.Append("      return \"PrireNor.EntityManager.Entities.<<ENTITY_NAME>>\";\n");
				content.Append("   }\n");
				content.Append("\n");
				// The surrogate key is stored in a field, and getSurrogateKey returns the field
				// rather than the literal.
				content.Append("\tString surrogateKey = \"<<SURROGATE_KEY>>\";\n");
				content.Append("\n");	
				content.Append("\tpublic override String getSurrogateKey() {\n");
				content.Append("\t\treturn surrogateKey;\n");
				content.Append("\t}\n");
			    content.Append("\n");
				content.Append("\tpublic override bool isVirtualEntity() {\n");
				// These three markers, like <<VIRTUALBUSINESSKEY_KEY>> and
				// <<CANCREATENEWINSTANCES_KEY>>, sit unquoted after return. Their replacements
				// must therefore be C# expressions of the declared return types, not quoted text.
				content.Append("\t\treturn <<ISVIRTUALENTITY_KEY>>;\n");	
				content.Append("\t}\n");				
				content.Append("\n");
				content.Append("\tpublic override Dictionary<string, object> getVirtualBusinessKey() {\n");
				content.Append("\t\treturn <<VIRTUALBUSINESSKEY_KEY>>;\n");
				content.Append("\t}\n");
				content.Append("\n");
				content.Append("\tpublic override bool canCreateNewInstances() {\n");
				content.Append("\t\treturn <<CANCREATENEWINSTANCES_KEY>>;\n");
				content.Append("\t}\n");
				content.Append("\n");

				// The dictionaries gets and sets and the map _factToParentAttribute, which the
				// methods below read, are not declared anywhere else in this template text.
				content.Append("<<MEMBER_GET_DELEGATES>>");
				content.Append("<<MEMBER_SET_DELEGATES>>");
				content.Append("<<MEMBER_GET_FACTOWNERATTRIBUTES>>");
				content.Append("<<IDCASE_PROPERTY>>");
				content.Append("<<DISPLAYATTRIB_PROPERTY>>");
				content.Append("<<ENTITYTYPE_PROPERTY>>");
				content.Append("<<ENTITY_MEMBERS>>");
				content.Append("<<ENTITY_RELATIONS>>");

				// Evaluates the tokenizer's whole current path through XPathUtil. The case
				// fragments from the three GETXPATH templates use the names xPathTokenizer and
				// completeXPath, matching this method's parameter and local.
				content.AppendLine("   public override object getXPath(PropertyTokenizer xPathTokenizer) {");
				content.AppendLine("       String completeXPath = xPathTokenizer.getCurrentPath();");
				content.AppendLine("               return PrireNor.PAL.XPath.XPathUtil.evaluateXPath(this, completeXPath);");
				content.AppendLine("   }");
				content.AppendLine();
				
				// Adds a related entity by path and id. A path not found in gets is handed to the
				// base class. Otherwise each fragment substituted at the two relation markers
				// tests path and sets ret. If none matched, the method throws "Path not found". If
				// one did, ret receives this entity's history log and persistence manager and, for
				// non-MxM facts, a back-reference. Every exception, including the "Path not found"
				// one, leaves wrapped in a new BABeanUtilsException.
				content.Append("    public override IBaseEntity addRelationWithId(String path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach = true) {\n");
				content.Append("        try {\n");
				content.Append("        BaseEntity ret = null;\n");
				content.Append("        String attrRelated = null;\n");
				// The early return means the relation fragments only ever see paths that are keys
				// of gets.
				content.Append("        bool bIsMxMFact = false;\n  if(!gets.ContainsKey(path)){ return base.addRelationWithId(path, id, createBackRelationScopeAction, createHistoryLogActions, isAttach ); }  \n ");
				content.Append("<<ADD_RELATION>>\n");
				content.Append("<<ADD_RELATION_MXM>>\n");
				// ret is still null only when no fragment's path test matched.
				content.Append("        if (ret == null) {\n");
				content.Append("            throw new BABeanUtilsException(\"Path not found. Path:\" + path);\n");
				content.Append("        } else {\n");
				content.Append("            ret.setHistoryLog(getHistoryLog());\n");
				content.Append("            ret.setPersistenceManager(getPersistenceManager());\n");
				// The MxM fragment sets bIsMxMFact and has no <<BACK_RELATION>> slot, so
				// many-to-many additions skip the back-reference step.
				content.Append("            if (!bIsMxMFact) {\n");
				// createBackRelationScopeAction decides between setting the back-reference through
				// setXPath and setting it with a plain PropertyUtils property set.
				content.Append("\t\t\t\tif (createBackRelationScopeAction) {\n");
				content.Append("\t\t\t\t\tret.setXPath(attrRelated, this);\n");
				content.Append("\t\t\t\t} else {\n");
				content.Append("\t\t\t\t\tPropertyUtils.setProperty(ret, attrRelated, this);\n");
				content.Append("\t\t\t\t}\n");
				content.Append("            }\n");
				content.Append("            return ret;\n");
				content.Append("        }\n");
				// Wraps everything raised above, so callers only see BABeanUtilsException from
				// this method.
				content.Append("        } catch (Exception e) {\n");
				content.Append("           throw new BABeanUtilsException(e);\n");
				content.Append("        }\n");
				content.Append("    }\n");
				content.Append("\n");
				
				// Calls addRelationWithId with both flags true and isAttach left at its default of
				// true. It then logs exactly one ScopeAction. When getEntityType().Value is 0, the
				// action carries only the related id and path. Otherwise it also carries this
				// entity's class name and id.
				content.Append("\tpublic override IBaseEntity addRelation(String path, long id) {\n");
				content.Append("\t\tBaseEntity ret = (BaseEntity)addRelationWithId(path, id, true, true);\n  ");
				content.Append("       ScopeAction action;\n");
				content.Append("       if (getEntityType().Value == 0) {// PV Entity\n");
				content.Append("           action = ScopeActionFactory.getAddRelationAction(ret.getId(), path);\n");
				content.Append("       } else {\n");
				content.Append("           action = ScopeActionFactory.getAddRelationEntityAction(this.getClassName(), this.getId(), ret.getId(), path);\n");
				content.Append("       }\n");
				content.Append("       getHistoryLog().add(action);\n");
				content.Append("       return ret;\n");
				content.Append("\t}\n");
				content.Append("\n");
				content.Append("\tpublic override String toXML()  {\n");
				content.Append("\t\tStringBuilder xml = new StringBuilder();\n");
				content.Append("\t\treturn xml.ToString();\n");
				content.Append("\t}\n");
				// Reads the raw value through getXPath. The <<GET_ATTRIBUTE_LOCALIZABLE_TEMPLATE>>
				// slot takes per-attribute branches from the two localizable templates, which use
				// attributeName and attributeValue and return early. Any attribute without such a
				// branch gets its raw value back.
				content.Append("\tpublic override Object getLocalizedValue(String attributeName) {\n");
				content.Append("\t\tObject attributeValue = this.getXPath(attributeName);");
				content.Append("\t\t<<GET_ATTRIBUTE_LOCALIZABLE_TEMPLATE>>\n");
				content.Append("\t\treturn attributeValue;\n");
				content.Append("\t}\n");

				//gets
				content.Append("\tpublic override bool containsAttribute(string propertyName) {\n"); 
                // An attribute counts as present if this class's gets has it or any base class
                // reports it.
                content.Append("\t\treturn gets.ContainsKey(propertyName) || base.containsAttribute(propertyName); \n");
                content.Append("\t}\n");

                // Looks up the getter delegate by name and falls back to the base class for names
                // this class does not own.
                content.Append("\tprotected override Object GetPropertyValueByName(string propertyName) {\n");
				content.Append("\t\tif(gets.ContainsKey(propertyName)) \n");
				content.Append("\t\t    return gets[propertyName].Invoke(this); \n");
				content.Append("\t\telse \n");
				content.Append("\t\t    return base.GetPropertyValueByName(propertyName); \n");
				content.Append("\t}\n");

			

				//sets
				content.Append("\tpublic override void SetPropertyValue(string propertyName, object newValue) {\n");
				// DBNull.Value is turned into null before dispatch, so setter delegates and base
				// setters never receive DBNull.
				content.Append("\t    if(newValue == DBNull.Value) \n");
                content.Append("\t        newValue = null; \n");                
				content.Append("\t    if(sets.ContainsKey(propertyName)){ \n");
				content.Append("\t        sets[propertyName].Invoke(this, newValue); \n");
				content.Append("\t        return; \n");
				content.Append("\t\t}else { \n");
				content.Append("\t        base.SetPropertyValue(propertyName, newValue); return;  }\n");
				content.Append("\t}\n");

				

				// Answers with this entity's name when the fact is one of its own gets keys.
				// GetType() returns the runtime type, so the BaseType test reads the most-derived
				// class's base. For an object of class B : A, it sees A even while A's override
				// runs. A fact found nowhere ends in a plain Exception naming the fact.
				content.Append("\tpublic override string GetFactOwnerEntityName(string factName) {\n");
				content.Append("\t\tif(gets.ContainsKey(factName))  \n");
                content.Append("\t\t   return \"<<ENTITY_NAME>>\";      \n");
                content.Append("\t\telse if (this.GetType().BaseType != typeof(BaseEntity))  \n");
                content.Append("\t\t   return base.GetFactOwnerEntityName(factName);      \n");
                content.Append("\t\tthrow new Exception(\"Fact entity not found for '\"+ factName + \"' \"); \n");
				content.Append("\t}\n");
					

				// Indexes _factToParentAttribute directly. ExistsFactOwnerAttribute answers
				// whether the key is present without doing that lookup.
				content.Append("\tpublic override string GetFactOwnerAttribute(string factKey) {\n");
				content.Append("\t\treturn _factToParentAttribute[factKey]; \n");
				content.Append("\t}\n");

				content.Append("\tpublic override bool ExistsFactOwnerAttribute(string factKey) {\n");
				content.Append("\t\treturn _factToParentAttribute.ContainsKey(factKey); \n");
				content.Append("\t}\n");
				// The <<CLONE_CODE>> slot is the last member. The brace that follows closes the
				// class, and the final "}" closes the namespace.
				content.Append("\t<<CLONE_CODE>> \n");
				content.Append("\t}\n");
				content.Append("\n");
				content.Append("}");
			  }
			  else if (templateId == MEMBER_TEMPLATE)
			  {
				// <<DEFAULT>> sits between the field name and the semicolon. Its replacement must
				// therefore be empty or an initializer starting with "=".
				content.Append("\t<<TYPE>> m_<<NAME>> <<DEFAULT>>;\n");
				content.Append("\n");

				content.Append("\tpublic <<TYPE>> get<<CAPITALIZED_NAME>>() {\n");
				// The on-demand block runs before the field is returned, so it can replace
				// m_<<NAME>> with a re-fetched or scope-updated instance.
				content.Append("<<MEMBER_ONDEMAND_TEMPLATE>>");
				content.Append("\t\treturn m_<<NAME>>;\n");
				content.Append("\t}\n");
				content.Append("\n");
				content.Append("\tpublic void set<<CAPITALIZED_NAME>>(<<TYPE>> param<<NAME>>){\n");
				// The order matters. The pre-related block clears the back-reference while
				// m_<<NAME>> still holds the old object, and the related block runs after the
				// assignment, on the new object. Swapping them would clear the new object's
				// back-reference instead of the old one's.
				content.Append("<<PRE_MEMBER_RELATED_TEMPLATE>>");
				content.Append("\t\tthis.m_<<NAME>> = param<<NAME>>;\n");
				content.Append("<<MEMBER_RELATED_TEMPLATE>>");
				content.Append("\t}\n");
				content.Append("\n");

			  }
				
				else if (templateId == READONLY_MEMBER_TEMPLATE)
					{
						// The field line is the same as in the member template; only the setter is
						// missing.
						content.Append("\t<<TYPE>> m_<<NAME>> <<DEFAULT>>;\n");
						content.Append("\n");
				
						content.Append("\tpublic <<TYPE>> get<<CAPITALIZED_NAME>>()  {\n");
						content.Append("<<MEMBER_ONDEMAND_TEMPLATE>>");
						content.Append("\t\treturn m_<<NAME>>;\n");
						content.Append("\t}\n");
						content.Append("\n");				
					} else if (templateId == OVERRIDEN_READONLY_MEMBER_TEMPLATE)
					{
						content.Append("\t<<TYPE>> m_<<NAME>> <<DEFAULT>>;\n");
						content.Append("\n");
						
						// "public override" compiles only when the base class declares this getter
						// as virtual, abstract or override.
						content.Append("\tpublic override <<TYPE>> get<<CAPITALIZED_NAME>>()  {\n");
						content.Append("<<MEMBER_ONDEMAND_TEMPLATE>>");
						content.Append("\t\treturn m_<<NAME>>;\n");
						content.Append("\t}\n");
						content.Append("\n");
					}
					else if (templateId == DISPLAY_MEMBER_TEMPLATE)
					{
						// <<NAME>> appears unquoted after return, so its replacement is a string
						// expression, not a literal name.
						content.Append("\tpublic String getDisplayAttrib() {\n");
						content.Append("\t\treturn <<NAME>>;\n");
						content.Append("\t}\n");
						content.Append("\n");			
					}
					else if (templateId == MEMBER_ONDEMAND_TEMPLATE)
			  {
				// Runs only while the entity is not persisting and the field is set. If the held
				// instance reports isLoaded, it is replaced by a fresh find on its class name and
				// id. Otherwise it is passed through ApplyScopeChangesToEntity. While persisting,
				// the field is returned untouched. The cast to <<TYPE>> requires both calls to
				// return an instance of that type.
				content.Append("        if ((!this.isPersisting()) && (m_<<NAME>> != null) && (m_<<NAME>>.isLoaded() ) ) { \n");
                content.Append("            m_<<NAME>> = (<<TYPE>>)getPersistenceManager().find(m_<<NAME>>.getClassName(), m_<<NAME>>.getId());\n");
                content.Append("        } else if ((!this.isPersisting()) && (m_<<NAME>> != null)) { \n");
                content.Append("            m_<<NAME>> = (<<TYPE>>)ApplyScopeChangesToEntity(m_<<NAME>>);\n");
				content.Append("        }\n");
			  }
			  else if (templateId == MEMBER_ONDEMAND_TEMPLATE_PARAMETER)
			  {
				// Re-fetches through find on every non-persisting read of a set field, with no
				// isLoaded test and no scope-change path.
				content.Append("\t\tif ((!this.isPersisting()) && (m_<<NAME>> != null) ) { \n");
                content.Append("\t\t\tm_<<NAME>> = (<<TYPE>>)getPersistenceManager().find(m_<<NAME>>.getClassName(), m_<<NAME>>.getId());\n");
				content.Append("\t\t}\n");
			  }
			  else if (templateId == PRE_MEMBER_RELATED_TEMPLATE)
			  {
				// Detaches the current referent by nulling its back-reference; a null field skips
				// this step.
				content.Append("\t\tif (m_<<NAME>> != null) {\n");			
				content.Append("\t\t\tm_<<NAME>>.set<<THIS>>(null);\n");
				content.Append("\t\t}\n");
			  }
			  else if (templateId == MEMBER_RELATED_TEMPLATE)
			  {
				// Resets the back-reference only when the new referent already points at a
				// different entity. For example, if this.getId() is 5 and the referent's current
				// owner has id 7, set<<THIS>>(this) runs. With id 5, or with no owner, nothing
				// happens. A BABeanUtilsException is swallowed, so the assignment already made
				// still stands.
				content.Append("\t\ttry { \n");
                content.Append("\t\t    if ( (m_<<NAME>> != null) && (m_<<NAME>>.get<<THIS>>() != null) && (m_<<NAME>>.get<<THIS>>().getId() != this.getId()) ) { \n");
				content.Append("\t\t\t    m_<<NAME>>.set<<THIS>>(this);\n");
				content.Append("\t\t    }\n");
                content.Append("\t\t} catch (BABeanUtilsException e) { \n");
				content.Append("\t\t}\n");				
			  }
			  else if (templateId == FACT_TEMPLATE)
			  {
				// The list field uses the bare <<NAME>> with no m_ prefix. The FACT_ADD fragments
				// refer to that same identifier when they load and add to the list.
				content.Append("\tArrayList <<NAME>> = null;\n");
				content.Append("\n");
				content.Append("\tpublic ArrayList get<<CAPITALIZED_NAME>>() {\n");
				// Loads only when not persisting and still null. loadFact reads the stored items,
				// and applyHistoryLogToFact then lays the pending changes on top. While
				// persisting, the getter returns whatever is held, including null.
				content.Append("\t\t\tif (!isPersisting()){\n");
				content.Append("\t\t\t\t\tif (<<NAME>> == null){\n");
				content.Append("\t\t\t\t\t\t<<NAME>> = this.loadFact(\"<<NAME>>\");\n");
				content.Append("\t\t\t\t\t\t// Finally apply changes to the current entity\n");
				content.Append("\t\t\t\t\t\tgetPersistenceManager().applyHistoryLogToFact(this, \"<<NAME>>\");\n");
				content.Append("\t\t\t\t\t}\n");
				content.Append("\t\t\t}\n");
				content.Append("\t\t\treturn <<NAME>>;\n");
				content.Append("\t}\n");
				content.Append("\n");
				content.Append("\tpublic void set<<CAPITALIZED_NAME>>(ArrayList <<NAME>>){\n");
                // A non-null argument is stored and then immediately replaced by the result of
                // reloadFact. Null clears the field, so the next getter call loads again.
                content.Append("\t\tif ( <<NAME>> != null ) { \n");
				content.Append("\t\t\tthis.<<NAME>> = <<NAME>>;\n");
                content.Append("\t\t\tthis.<<NAME>> = reloadFact(\"<<NAME>>\");\n");
				content.Append("\t\t} else { \n");
				content.Append("\t\t\tthis.<<NAME>> = null;\n");
                content.Append("\t\t}\n");
				content.Append("\t}\n");
				content.Append("\n");
			  }
			  else if (templateId == UPLOAD_TEMPLATE)
			  {
				// The first read fills the list from getUploads by attribute id and content type.
				// Later reads pass each record through ApplyScopeChangesToEntity. Each result is
				// written back into m_<<NAME>> and also added to a new list, which then replaces
				// the field.
				content.Append("\tArrayList m_<<NAME>> = null;\n");
				content.Append("\n");
				content.Append("\tpublic ArrayList get<<CAPITALIZED_NAME>>(){\n");
                content.Append("\t\tif ( m_<<NAME>> == null ) { \n");
				content.Append("\t\t\tthis.m_<<NAME>> = getUploads(<<ID_ATTRIB>>,<<ID_CONTENTTYPE>>);\n");
                content.Append("\t\t\t// Finally apply changes to the current entity\n");
				// Unlike the ECM variant, the history log is applied only when one is set.
				content.Append("\t\t\tif (this.getHistoryLog() != null){\n");
				content.Append("\t\t\t\tgetPersistenceManager().applyHistoryLogToFact(this, \"<<NAME>>\");\n");
				content.Append("\t\t\t}\n");
                content.Append("\t\t} else {\n");
				content.Append("\t\t    ArrayList result = new ArrayList();\n");
                content.Append("           for(int i=0;i < m_<<NAME>>.Count; i++){\n");
                content.Append("              FileUploadRecord record = (FileUploadRecord)m_<<NAME>>[i];  \n");
				content.Append("              m_<<NAME>>[i] = (FileUploadRecord)ApplyScopeChangesToEntity(record);\n");
                content.Append("              result.Add(m_<<NAME>>[i]);\n");
				content.Append("           }\n");
                content.Append("           this.m_<<NAME>> = result;\n");
                content.Append("       }\n");
                content.Append("       return m_<<NAME>>;\n");
                content.Append("   }\n");
				content.Append("\n");
				content.Append("\tpublic void set<<CAPITALIZED_NAME>>(ArrayList param<<NAME>>){\n");
				content.Append("\t\tthis.m_<<NAME>> = param<<NAME>>;\n");
				content.Append("\t}\n");
				content.Append("\n");
			  }
			  else if (templateId == ECM_UPLOAD_TEMPLATE)
			  {
			  // Same flow as the upload template, but with ECMFileUploadRecord casts and an
			  // unconditional applyHistoryLogToFact on first load.
			  content.Append("\tArrayList m_<<NAME>> = null;\n");
			  content.Append("\n");
			  content.Append("\tpublic ArrayList get<<CAPITALIZED_NAME>>(){\n");
                  content.Append("\t\tif ( m_<<NAME>> == null ) { \n");
			  content.Append("\t\t\tthis.m_<<NAME>> = getUploads(<<ID_ATTRIB>>,<<ID_CONTENTTYPE>>);\n");
                  content.Append("\t\t\t// Finally apply changes to the current entity\n");
			  content.Append("\t\t\tgetPersistenceManager().applyHistoryLogToFact(this, \"<<NAME>>\");\n");
                  content.Append("\t\t} else {\n");
			  content.Append("\t\t    ArrayList result = new ArrayList();\n");
                  content.Append("           for(int i=0;i< m_<<NAME>>.Count; i++ ){\n");
                  content.Append("              ECMFileUploadRecord record = (ECMFileUploadRecord)m_<<NAME>>[i]; \n");
			  content.Append("              m_<<NAME>>[i] = (ECMFileUploadRecord)ApplyScopeChangesToEntity(record);\n");
                  content.Append("              result.Add(m_<<NAME>>[i]);\n");
			  content.Append("           }\n");
                  content.Append("           this.m_<<NAME>> = result;\n");
                  content.Append("       }\n");
                  content.Append("       return m_<<NAME>>;\n");
                  content.Append("   }\n");
			  content.Append("\n");
			  content.Append("\tpublic void set<<CAPITALIZED_NAME>>(ArrayList param<<NAME>>){\n");
			  content.Append("\t\tthis.m_<<NAME>> = param<<NAME>>;\n");
			  content.Append("\t}\n");
			  content.Append("\n");
			}
			else if (templateId == LETTER_TEMPLATE)
			  {
				// create<<CAPITALIZED_NAME>> builds a fresh record, gives it this entity's history
				// log and persistence manager, and sets its attribute and content type. It assigns
				// the record to this entity by XPath, picks a letter template id, and sets
				// parentEntity, in that order.
				content.Append("\tLetterUploadRecord m_<<NAME>>;\n");
				content.Append("\n");
				content.Append("\tpublic LetterUploadRecord create<<CAPITALIZED_NAME>>() {\n");
				content.Append("      m_<<NAME>> = new LetterUploadRecord();\n");
                content.Append("      m_<<NAME>>.setHistoryLog(getHistoryLog());\n");
                content.Append("      m_<<NAME>>.setPersistenceManager(getPersistenceManager());\n");
                // idAttrib is stored as a nullable int, so the value passed through
                // setPropertyXPath is an int? rather than a plain int.
                content.Append("      BAPropertyUtils.setPropertyXPath(m_<<NAME>>,\"idAttrib\", new int?(<<ID_ATTRIB>>));\n");
                content.Append("      BAPropertyUtils.setPropertyXPath(m_<<NAME>>,\"idContentType\", <<ID_CONTENTTYPE>>);\n");
                content.Append("      BAPropertyUtils.setPropertyXPath(this, \"<<NAME>>\", m_<<NAME>>);\n");
                // When getLetterUploadIdTemplate returns 0, <<DEFAULT>> is used instead. Here
                // <<DEFAULT>> must be an int expression, unlike the initializer it fills in the
                // member templates.
                content.Append("      int iIdTemplate = getLetterUploadIdTemplate(<<ID_ATTRIB>>);\n");
                content.Append("      if(iIdTemplate == 0)\n");
				content.Append("\t      iIdTemplate = <<DEFAULT>>;\n");
                content.Append("      BAPropertyUtils.setPropertyXPath(m_<<NAME>>,\"idTemplate\",new int?(iIdTemplate));\n");
                content.Append("      BAPropertyUtils.setPropertyXPath(m_<<NAME>>,\"parentEntity\",this);\n");
				content.Append("      return m_<<NAME>>;\n");
				content.Append("   }\n");
				content.Append("\n");	
				// Loads the record lazily by attribute id. Once it holds a record, every call
				// passes it through ApplyScopeChangesToEntity.
				content.Append("\tpublic LetterUploadRecord get<<CAPITALIZED_NAME>>() {\n");
				content.Append("       if (m_<<NAME>> == null) {\n");
				content.Append("           m_<<NAME>> = getLetterUploadRecord(<<ID_ATTRIB>>);\n");
				content.Append("       }\n");
				content.Append("       if (m_<<NAME>> != null) {\n");
				content.Append("           m_<<NAME>> = (LetterUploadRecord)ApplyScopeChangesToEntity(m_<<NAME>>);\n");
				content.Append("       }\n");
				content.Append("       return m_<<NAME>>;\n");
				content.Append("   }\n");
				content.Append("\n");
				content.Append("\tpublic void set<<CAPITALIZED_NAME>>(LetterUploadRecord param<<NAME>>){\n");
                content.Append("       this.m_<<NAME>> = param<<NAME>>;\n");
                content.Append("\t}\n");
				content.Append("\n");
			  }
			  else if (templateId == IMAGE_TEMPLATE)
			  {
				// The image property holds one FileUploadRecord. The create method makes it
				// through createEntityInstance and wires it the same way the letter template does,
				// minus the template id step.
				content.Append("\tFileUploadRecord m_<<NAME>>;\n");
				content.Append("\n");
				content.Append("\tpublic FileUploadRecord create<<CAPITALIZED_NAME>>() {\n");
				content.Append("\t   m_<<NAME>> = (FileUploadRecord)BAPropertyUtils.createEntityInstance(\"FileUploadRecord\");\n");
                content.Append("      m_<<NAME>>.setHistoryLog(getHistoryLog());\n");
                content.Append("      m_<<NAME>>.setPersistenceManager(getPersistenceManager());\n");
                content.Append("      BAPropertyUtils.setPropertyXPath(m_<<NAME>>,\"idAttrib\", new int?(<<ID_ATTRIB>>));\n");
                content.Append("      BAPropertyUtils.setPropertyXPath(m_<<NAME>>,\"idContentType\", <<ID_CONTENTTYPE>>);\n");
                content.Append("      BAPropertyUtils.setPropertyXPath(this, \"<<NAME>>\", m_<<NAME>>);\n");
                content.Append("      BAPropertyUtils.setPropertyXPath(m_<<NAME>>,\"parentEntity\",this);\n");
				content.Append("      return m_<<NAME>>;\n");
				content.Append("   }\n");
				content.Append("\n");	
				content.Append("\tpublic FileUploadRecord get<<CAPITALIZED_NAME>>() {\n");
				content.Append("       if (m_<<NAME>> == null) {\n");
				content.Append("\t\t\tArrayList tempUploads = getUploads(<<ID_ATTRIB>>,<<ID_CONTENTTYPE>>);\n");
				// Takes the first matching upload. With three matches, index 0 is kept. With none,
				// the field stays null and the lookup repeats on the next call.
				content.Append("           if (tempUploads.Count > 0) m_<<NAME>> = (FileUploadRecord)tempUploads[0];\n");
				content.Append("       }\n");
				content.Append("       if (m_<<NAME>> != null) {\n");
				content.Append("           m_<<NAME>> = (FileUploadRecord)ApplyScopeChangesToEntity(m_<<NAME>>);\n");
				content.Append("       }\n");
				content.Append("       return m_<<NAME>>;\n");
				content.Append("   }\n");
				content.Append("\n");
				content.Append("\tpublic void set<<CAPITALIZED_NAME>>(FileUploadRecord param<<NAME>>){\n");
                content.Append("       this.m_<<NAME>> = param<<NAME>>;\n");
                content.Append("\t}\n");
				content.Append("\n");
			  }
			  else if (templateId == FACT_ADD_TEMPLATE)
			  {
				// Branch for addRelationWithId. It makes sure the fact list is loaded and has
				// history applied. Id 0 creates a new instance. A non-zero id uses find when
				// isAttach is true, or addNewInstance when it is false. After the
				// <<BACK_RELATION>> slot, ret is added to the list.
				content.Append("        if (path.Equals(\"<<NAME>>\")) {\n");
				content.Append("            if (<<NAME>> == null) {\n");
				content.Append("\t\t\t\t//Load the entities from the DB\n");
                content.Append("\t\t\t\t<<NAME>> = this.loadFact(\"<<NAME>>\");\n");
                content.Append("\t\t\t\t// then apply changes to the current entity\n");
				content.Append("\t\t\t\tgetPersistenceManager().applyHistoryLogToFact(this, \"<<NAME>>\");\n");
				content.Append("            }\n");
                content.Append("            if (id == 0) {\n");
                content.Append("                ret = (BaseEntity)BAPropertyUtils.createEntityInstance(\"<<TYPE>>\");\n");
                content.Append("            } else {\n");
                content.Append("                if (!isAttach)\n");
                content.Append("                   ret = (BaseEntity)getPersistenceManager().addNewInstance(\"PrireNor.EntityManager.Entities.<<TYPE>>\", id);\n");
                content.Append("                else\n");
                content.Append("                   ret = (BaseEntity)getPersistenceManager().find(\"PrireNor.EntityManager.Entities.<<TYPE>>\", id);\n");
                content.Append("            }\n");
                content.Append("<<BACK_RELATION>>");
                // A deleted entity is kept out of the list but stays in ret, so addRelationWithId
                // still returns it instead of throwing "Path not found".
                content.Append("            if (!ret.isDeleted())\n");
                content.Append("               <<NAME>>.Add(ret);\n");

				content.Append("\t\t}\n");
			  }
			  else if (templateId == FACT_ADD_MXM_TEMPLATE)
			  {
				// The many-to-many branch sets bIsMxMFact for the common tail. It uses find for
				// every non-zero id regardless of isAttach, and it adds ret to the list without a
				// deleted check.
				content.Append("\t\tif (path.Equals(\"<<NAME>>\")) {\n");
				content.Append("\t\t\tbIsMxMFact = true;\n");
				content.Append("            if (<<NAME>> == null) {\n");
				content.Append("\t\t\t\t//Load the entities from the DB\n");
                content.Append("\t\t\t\t<<NAME>> = this.loadFact(\"<<NAME>>\");\n");
                content.Append("\t\t\t\t// then apply changes to the current entity\n");
				content.Append("\t\t\t\tgetPersistenceManager().applyHistoryLogToFact(this, \"<<NAME>>\");\n");
				content.Append("            }\n");
                content.Append("            if (id == 0) {\n");
                content.Append("                ret = (BaseEntity)BAPropertyUtils.createEntityInstance(\"<<TYPE>>\");\n");
				content.Append("            } else {\n");
				content.Append("\t\t\t\t ret = (<<TYPE>>)getPersistenceManager().find(\"PrireNor.EntityManager.Entities.<<TYPE>>\", id);\n");
				content.Append("            }\n");
                content.Append("\t\t\t<<NAME>>.Add(ret);\n");
                content.Append("\t\t}\n");
			  }
			  else if (templateId == UPLOAD_ADD_TEMPLATE)
			  {
			    // Returns from inside the fragment once path matches. The shared tail of
			    // addRelationWithId (persistence manager, back-reference) therefore never runs for
			    // uploads. Any exception is wrapped here and wrapped again by the outer catch of
			    // addRelationWithId.
			    content.Append("        try {\n");
				content.Append("            if (path.Equals(\"<<NAME>>\")) {\n");
				content.Append("\t\t\t\t if (id == 0) {\n");
				content.Append("\t\t\t\t\tret = (FileUploadRecord)BAPropertyUtils.createEntityInstance(\"FileUploadRecord\");\n");
				content.Append("\t\t\t\t } else {\n");
				content.Append("\t\t\t\t\tret = (FileUploadRecord)BAPropertyUtils.createEntityInstance(\"FileUploadRecord\", id);\n");
				content.Append("\t\t\t\t }\n");
				content.Append("                ((FileUploadRecord)ret).setHistoryLog(getHistoryLog());\n");
				// With createHistoryLogActions, the three properties are set through
				// setPropertyXPath. Otherwise they are set directly with PropertyUtils.
				content.Append("                if (createHistoryLogActions) { \n");
				content.Append("                      BAPropertyUtils.setPropertyXPath(ret,\"idAttrib\", new int?(<<ID_ATTRIB>>));\n");
				content.Append("                      BAPropertyUtils.setPropertyXPath(ret,\"idContentType\", <<ID_CONTENTTYPE>>);\n");
				content.Append("                      BAPropertyUtils.setPropertyXPath(ret,\"parentEntity\",this);\n");
				content.Append("                } else {\n");
				content.Append("                      PropertyUtils.setProperty(ret,\"idAttrib\", new int?(<<ID_ATTRIB>>));\n");
				content.Append("                      PropertyUtils.setProperty(ret,\"idContentType\", <<ID_CONTENTTYPE>>);\n");
				content.Append("                      PropertyUtils.setProperty(ret,\"parentEntity\",this);\n");
				content.Append("                }\n");
                // Adds through the getter rather than the field, so a list not yet loaded is
                // fetched from getUploads first.
                content.Append("                get<<CAPITALIZED_NAME>>().Add(ret);\n");
                content.Append("                setModified(true);\n");
				content.Append("                return ret;\n");
				content.Append("            }\n");
                content.Append("        } catch (Exception e) {\n");
                content.Append("            throw new BABeanUtilsException(e);\n");
				content.Append("        }\n");
			  }
			  else if (templateId == ECM_UPLOAD_ADD_TEMPLATE)
			  {
			    content.Append("        try {\n");
				// Always sets the properties through setPropertyXPath, with no
				// createHistoryLogActions branch, and adds an ecmStatus of LOCAL.
				content.Append("            if (path.Equals(\"<<NAME>>\")) {\n");
				content.Append("                ret = new ECMFileUploadRecord();\n");
				content.Append("\t\t\t\t if (id == 0) {\n");
				content.Append("\t\t\t\t\tret = (ECMFileUploadRecord)BAPropertyUtils.createEntityInstance(\"ECMFileUploadRecord\");\n");
				content.Append("\t\t\t\t } else {\n");
				content.Append("\t\t\t\t\tret = (ECMFileUploadRecord)BAPropertyUtils.createEntityInstance(\"ECMFileUploadRecord\", id);\n");
				content.Append("\t\t\t\t }\n");
                content.Append("                ((ECMFileUploadRecord)ret).setHistoryLog(getHistoryLog());\n");
                content.Append("                BAPropertyUtils.setPropertyXPath(ret,\"idAttrib\", new int?(<<ID_ATTRIB>>));\n");
                content.Append("                BAPropertyUtils.setPropertyXPath(ret,\"idContentType\", <<ID_CONTENTTYPE>>);\n");
                content.Append("                BAPropertyUtils.setPropertyXPath(ret,\"parentEntity\",this);\n");
				content.Append("                BAPropertyUtils.setPropertyXPath(ret,\"ecmStatus\",PrireNor.Defs.CECMStatus.ECMStatus.LOCAL);\n");
                content.Append("                get<<CAPITALIZED_NAME>>().Add(ret);\n");
				content.Append("                setModified(true);\n");
                content.Append("                return ret;\n");
                content.Append("            }\n");
                content.Append("        } catch (Exception e) {\n");
				content.Append("            throw new BABeanUtilsException(e);\n");
                content.Append("        }\n");
			  }
			  else if (templateId == ATTRIBUTE_XML_TEMPLATE)
			  {
			    // The "<" before each marker is the literal XML bracket, so
			    // "<<<CAPITALIZED_NAME>>>" is "<" + marker + ">". If the marker becomes Title and
			    // o is null, the line appends "<Title></Title>". Otherwise the <<ATTRIBUTE_XML>>
			    // expression renders o between the tags.
			    content.Append("\t\to = get<<CAPITALIZED_NAME>>();\n");
				content.Append("\t\txml.Append(\"<<<CAPITALIZED_NAME>>>\" + ((o == null) ? \"\" : <<ATTRIBUTE_XML>>) + \"</<<CAPITALIZED_NAME>>>\");\n");
			  }
			  else if (templateId == FACT_ATTRIBUTE_XML_TEMPLATE)
			  {
				// Each item is cast to <<PARENT_ENTITY>> and its own toXML output is nested in the
				// element, so an empty list gives an element with no content.
				content.Append("\t\txml.Append(\"<<<CAPITALIZED_NAME>>>\");\n");
				content.Append("\t\tforeach(object itm in get<<CAPITALIZED_NAME>>() ) { \n");
				content.Append("\t\t\txml.Append( ((<<PARENT_ENTITY>>)itm).toXML() );\n");
				content.Append("\t\t}\n");
				content.Append("\t\txml.Append(\"</<<CAPITALIZED_NAME>>>\");\n");
			  }
			  else if (templateId == ATTRIBUTE_METADATA)
			  {
				// Only the name and the default value are quoted, so the default always reaches
				// AttributeMetaData as a string. The other markers must be C# expressions.
				content.Append("\t\tattMetaData.Add(new AttributeMetaData(<<ID_ATTRIB>>, \"<<ATTRIB_NAME>>\", <<ATTRIB_TYPE>>, <<ATTRIB_ATTRIBUTE_TYPE>>, <<ATTRIB_MAX_LENGTH>>, <<ATTRIB_HASDEFAULT>>, \"<<ATTRIB_DEFAULTVALUE>>\", <<ENTRELATED_METADATA>>));\n");
			  }
			  else if (templateId == LOCALIZABLE_ATTRIBUTE_TEMPLATE)
			  {
			    // Used inside getLocalizedValue; the value must be a string or null for the
			    // (String) cast to succeed.
			    content.Append("\t\tif (attributeName.Equals(\"<<ATTRIB_NAME>>\")){\n");
			    content.Append("\t\t    return getResourceValue(\"<<ATTRIB_NAME>>\", (String)attributeValue);\n");
				content.Append("\t\t}\n");
			  }
			  else if (templateId == ATTRIBUTE_SIMPLE_GETXPATH_TEMPLATE)
			  {
			      // A case label and return; the fragment assumes an enclosing switch on the
			      // current path token.
			      content.AppendLine("           case \"<<NAME>>\": ");
                  content.AppendLine("               return get<<CAPITALIZED_NAME>>();");
			  }
			  else if (templateId == ENTITY_GETXPATH_TEMPLATE)
			  {
			      // A null related entity yields null. If more path steps remain, the same
			      // tokenizer is handed to the related entity's getXPath, so it resolves the rest
			      // of the path. Otherwise the entity itself is returned.
			      content.AppendLine("           case \"<<NAME>>\": ");
				  content.AppendLine("               {");
				  content.AppendLine("                   BaseEntity entity = get<<CAPITALIZED_NAME>>();");
                  content.AppendLine("                   if (entity == null)");
                  content.AppendLine("                       return null;");
                  content.AppendLine("                   if (xPathTokenizer.hasMoreTokens())");
                  content.AppendLine("                       return entity.getXPath(xPathTokenizer);");
				  content.AppendLine("                   return entity;");
                  content.AppendLine("               }");
			  }			  
			  else if (templateId == FACT_GETXPATH_TEMPLATE)
			  {
                  // With further steps, the whole completeXPath is evaluated again from this
                  // entity through XPathUtil instead of stepping into the list. With no further
                  // step, the list is returned.
                  content.AppendLine("           case \"<<NAME>>\": ");
                  content.AppendLine("               {");
                  content.AppendLine("                   if (xPathTokenizer.hasMoreTokens())");
                  content.AppendLine("                       return PrireNor.PAL.XPath.XPathUtil.evaluateXPath(this, completeXPath);");
                  content.AppendLine("                   return get<<CAPITALIZED_NAME>>();");
                  content.AppendLine("               }");
			  }	
			  else if (templateId == LOCALIZABLE_ATTRIBUTE_METADATA_TEMPLATE)
			  {
			    // A new CLanguageManager is created on each call and finds the table id by entity
			    // name. Only an id above 0 leads to getResourceMetadataValue, with the id cast to
			    // eMetadataType. An id of 0 falls through, and getLocalizedValue returns the raw
			    // value.
			    content.Append("\n");
			    content.Append("\t\tif (attributeName.Equals(\"<<ATTRIB_NAME>>\")){\n");
				content.Append("           int iPrirenorTable = 0;\n");
				content.Append("           CLanguageManager lgManager = new CLanguageManager();\n");
				content.Append("           iPrirenorTable = lgManager.GetPrireNorTableId(this.getEntityName());\n");
				content.Append("           if(iPrirenorTable > 0)\n");
				content.Append("\t\t        return getResourceMetadataValue((PrireNor.Defs.eMetadataType) iPrirenorTable, \"<<ATTRIB_NAME>>\", (String)attributeValue);\n");
				content.Append("\t\t}\n");
			  }
			  
			// An id that matched no branch returns the builder's empty start.
			return content.ToString();
		}

		/// <summary>
		/// The only internal getter, so it is reachable only from within this assembly.
		/// </summary>
		internal string getOverridenReadOnlyMemberTemplate() {
			return getTemplate(OVERRIDEN_READONLY_MEMBER_TEMPLATE);
		}

		/// <summary>
		/// Returns the case fragment for a plain attribute.
		/// </summary>
		public string getGetXPathSimpleAttributeTemplate() {
			return getTemplate(ATTRIBUTE_SIMPLE_GETXPATH_TEMPLATE);
		}

		/// <summary>
		/// Returns the case fragment for a single related entity.
		/// </summary>
		public string getGetXPathEntityAttributeTemplate() {
			return getTemplate(ENTITY_GETXPATH_TEMPLATE);
		}

		/// <summary>
		/// Returns the case fragment for a fact list.
		/// </summary>
		public string getGetXPathCollectionTemplate() {
			return getTemplate(FACT_GETXPATH_TEMPLATE);
		}
	}
}
