/*
 * Generates the C# source text of one entity class by filling the placeholder tokens of text
 * templates from TemplateManager with values taken from an EntityTO. getEntitySourceCode is the
 * entry point: it takes the entity template and replaces each <<...>> token with a fragment built
 * by a private helper from the entity's attributes, facts and business keys. Most helpers skip the
 * attribute whose source equals the entity's surrogate key, and most fact loops skip facts with
 * relation type "3". getMembersSourceCode also appends to three StringBuilder fields.
 * getAddRelationsSourceCode and getAddRelationsMxMSourceCode read one of them, uploadRelationCode,
 * so member generation has to run before either of them.
 */
using PrireNor.EntityManager.ClassGenerator.DA;
using PrireNor.PAL.Util;
using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.Resources;

namespace PrireNor.EntityManager.ClassGenerator
{
    /// <summary>
    /// One instance serves one entity and one namespace. The three builders are filled while
    /// getEntitySourceCode runs and are never cleared, so a second call on the same instance
    /// appends to what the first call left there.
    /// </summary>
    public class CodeCreator
    {
        /// <summary>
        /// Substring that getAttributeLocalizableSourceCode looks for in attribute names. The match
        /// uses string.Contains, which is ordinal and case-sensitive, so "displayname" does not
        /// match.
        /// </summary>
        public const string DISPLAYNAME = "DisplayName";
        /// <summary>
        /// Source of every name, type code, attribute and fact used in the generated text.
        /// </summary>
        private EntityTO entity;
        /// <summary>
        /// Written over the &lt;&lt;PACKAGE_NAME&gt;&gt; token of the entity template.
        /// </summary>
        private string namespaceName;
        /// <summary>
        /// Collects the add-relation code of each Upload or Album attribute during
        /// getMembersSourceCode. It is later appended to the output of both
        /// getAddRelationsSourceCode and getAddRelationsMxMSourceCode.
        /// </summary>
        private StringBuilder uploadRelationCode;
        /// <summary>
        /// Collects the XML-serialization fragments appended by getMembersSourceCode and
        /// getOwnFacts.
        /// </summary>
        private StringBuilder attribXMLCode;
        /// <summary>
        /// Collects one filled attribute-metadata template for each non-key attribute, appended in
        /// getMembersSourceCode.
        /// </summary>
        private StringBuilder attribMetaDataCode;

        /// <summary>
        /// Only stores the inputs and creates empty builders. No generation happens until
        /// getEntitySourceCode is called.
        /// </summary>
        public CodeCreator(EntityTO entity, string namespaceName)
        {
            this.entity = entity;
            this.namespaceName = namespaceName;
            this.uploadRelationCode = new StringBuilder();
            this.attribXMLCode = new StringBuilder();
            this.attribMetaDataCode = new StringBuilder();
        }

        /// <summary>
        /// Returns the complete class source. Tokens that the entity template does not contain
        /// leave its text unchanged, as far as replaceAll's pattern search goes.
        /// </summary>
        public string getEntitySourceCode()
        {
            // C# evaluates arguments left to right, and in this nesting the innermost replaceAll
            // call is evaluated first. That makes getMembersSourceCode (<<ENTITY_MEMBERS>>) run
            // before getAddRelationsSourceCode and getAddRelationsMxMSourceCode, which depend on
            // the uploadRelationCode it fills. Moving those tokens inward would emit the relation
            // code without the upload part. <<IDCASE_PROPERTY>> is filled only for entity type 0
            // and is emptied for every other type.
            return CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(
                CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(
                CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(
                CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(
                CommonUtil.replaceAll(TemplateManager.getInstance().getEntityTemplate(), "<<PACKAGE_NAME>>", this.namespaceName),
                "<<ENTITY_NAME>>", this.entity.getEntName()), "<<ENTITY_BASE>>", this.entity.getBaseEntityName()),
                "<<ID_ENT>>", this.entity.getIdEnt()), "<<GUID_ENT>>", this.entity.getGuidEnt().ToString()), 
                "<<SURROGATE_KEY>>", this.entity.getEntSurrogateKey()), "<<ISVIRTUALENTITY_KEY>>", this.isVirtualEntityCreator()), 
                "<<VIRTUALBUSINESSKEY_KEY>>", this.getVirtualBusinessKeyCreator()), "<<CANCREATENEWINSTANCES_KEY>>", this.getCanCreateNewInstancesCode()), 
                "<<IDCASE_PROPERTY>>", this.entity.getEntType() != 0 ? "" : this.getIdCaseSourceCode()), "<<MEMBER_GET_DELEGATES>>", this.getDelegatesHashSourceCode()), "<<MEMBER_SET_DELEGATES>>", this.setDelegatesHashSourceCode()), "<<MEMBER_GET_FACTOWNERATTRIBUTES>>", this.getFactOwnerAttributeHashSourceCode()),
                "<<ENTITYTYPE_PROPERTY>>", this.getEntityTypeCode()), "<<DISPLAYATTRIB_PROPERTY>>", this.getDisplayAttribSourceCode()),
                "<<ENTITY_MEMBERS>>", this.getMembersSourceCode()), "<<ENTITY_RELATIONS>>", this.getRelationsSourceCode()),
                "<<ADD_RELATION>>", this.getAddRelationsSourceCode()), "<<ADD_RELATION_MXM>>", this.getAddRelationsMxMSourceCode()),
                "<<GET_ATTRIBUTE_LOCALIZABLE_TEMPLATE>>", this.getAttributeLocalizableSourceCode()), "<<CLONE_CODE>>", this.getBECloneCodeSourceCode());
        }

        /// <summary>
        /// Emits an override of cloneValues for the generated class. It casts the target to the
        /// entity type, calls cloneBaseValues, then copies every non-key attribute. For an
        /// attribute named "price" the emitted line is "tg.m_price = this.m_price;".
        /// </summary>
        private string getBECloneCodeSourceCode()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.AppendLine("protected override void  cloneValues(object target, Hashtable reentrance){\n");
            buffer.AppendFormat("    {0} tg = ({0}) target; \n", entity.getEntName());
            List<AttribTO> atos = entity.getAttributesTO();
            buffer.AppendLine("    cloneBaseValues(tg);");
            for (int i = 0; i < atos.Count; i++)
            {
                AttribTO ato = atos[i];
                if (!ato.getAttribSrc().Equals(entity.getEntSurrogateKey()))
                {
                    string attribType = AttributeType.getInstance().getCodeType(ato.getAttribType());
                    // Foreign-key attributes are copied through cloneRelation and cast back to the
                    // related entity's class name. The related object is therefore not shared by
                    // reference by this line itself.
                    if (ato.getEntRelated() != null) // If is a FK attribute
                    {
                        buffer.AppendFormat("    tg.m_{0} = ({1})cloneRelation(this.m_{0}); \n", ato.getAttribName(), ato.getEntRelated().getEntName());
                    }
                    else
                    {
                        buffer.AppendFormat("    tg.m_{0} = this.m_{0}; \n", ato.getAttribName());
                    }
                }
            }

            // When getExtend() is greater than zero the generated method also chains to
            // base.cloneValues, passing the same reentrance table.
            if (entity.getExtend() > 0)
            {
                buffer.AppendLine(" base.cloneValues(tg , reentrance); ");
            }

            buffer.AppendLine("\n}\n");

            return buffer.ToString();
        }
        /// <summary>
        /// Emits a static dictionary that maps member names to getter delegates. It uses
        /// StringComparer.OrdinalIgnoreCase, so two members whose names differ only in case would
        /// make the generated type's static initializer throw on the duplicate key.
        /// </summary>
        private string getDelegatesHashSourceCode()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.AppendFormat("    ");
            // AppendFormat is used here so that {0} becomes the entity name. The doubled braces in
            // the following lines are format escapes that come out as single literal braces.
            buffer.AppendFormat("static Dictionary<string, Func<{0}, object>> gets = new Dictionary<string, Func<{0}, object>>(StringComparer.OrdinalIgnoreCase)", entity.getEntName());
            buffer.Append("    {");
            // The "id" getter is always the first entry. The guid, idcase and associatedUser
            // entries depend on entity types 3, 0 and 4 respectively.
            buffer.AppendFormat("{{ \"id\", new Func<{0}, object>(({0} be) => be.getId() ) }}", entity.getEntName());

            if (entity.getEntType() == 3)//Public form
            {
                buffer.AppendFormat(", {{ \"guid\", new Func<{0}, object>(({0} be) => be.GetGuid() ) }}", entity.getEntName());
            }

            if (entity.getEntType().Equals(0)) //Cases
            {
                buffer.AppendFormat(", {{ \"idcase\", new Func<{0}, object>(({0} be) => be.getIdCase() ) }}", entity.getEntName());
            }
            if (entity.getEntType().Equals(4))
            {
                buffer.AppendFormat(", {{ \"associatedUser\", new Func<{0}, object>(({0} be) => be.getAssociatedUser() ) }}", entity.getEntName());
            }

            List<AttribTO> atos = entity.getAttributesTO();
            // This comma separates the fixed entries from the attribute entries. It is written
            // only when there is at least one attribute.
            if (atos.Count > 0)
            {
                buffer.AppendLine(",");
            }
            for (int i = 0; i < atos.Count; i++)
            {
                AttribTO ato = atos[i];

                if (!ato.getAttribSrc().Equals(entity.getEntSurrogateKey()))
                {
                    buffer.Append("        {");
                    // Keys and getter names both use the capitalized name. An attribute "total" on
                    // entity "Order" gives { "Total", new Func<Order, object>((Order be) =>
                    // be.getTotal()) }.
                    string capitalizedName = this.getCapitalizedName(ato.getAttribName());
                    buffer.AppendFormat(" \"{0}\", new Func<{1}, object>(({1} be) => be.get{2}() ) ", capitalizedName, entity.getEntName(), capitalizedName);
                    buffer.Append("        }");
                    // The comma depends on the index and not on whether a later entry is emitted.
                    // When the last attribute is the surrogate key, the previous entry keeps a
                    // trailing comma, which C# collection initializers accept once.
                    if (i < atos.Count - 1)
                    {
                        buffer.AppendLine(",");
                    }
                }
            }

            List<FactTO> facts = entity.getChildLeftFacts();
            if (facts.Count > 0)
            {
                // The facts section needs a separating comma only if the text does not already end
                // with one. Two commas in a row would not compile, so the trimmed text is checked
                // first. With no attributes the text ends with the "id" entry's brace, and a comma
                // is added.
                buffer.AppendLine((buffer.ToString().TrimEnd().EndsWith(",") ? "" : ",") + " \r\n    // FACTS \r\n");
            }
            for (int i = 0; i < facts.Count; i++)
            {
                FactTO fat = facts[i];
                // Facts whose relation type is "3" get no getter. A null relation type counts as
                // not "3", so such a fact is included.
                if (fat.getIdFactRelationType() == null || !fat.getIdFactRelationType().Equals("3")) // Not reflexival
                {
                    buffer.Append("        {");
                    string capitalizedName = this.getCapitalizedName(fat.getFactName());
                    buffer.AppendFormat(" \"{0}\", new Func<{1}, object>(({1} be) => be.get{2}() ) ", capitalizedName, entity.getEntName(), capitalizedName);
                    buffer.Append("        }");
                    if (i < facts.Count - 1)
                    {
                        buffer.AppendLine(",");
                    }
                }
            }

            buffer.AppendLine("    };");
            buffer.AppendLine("");
            return buffer.ToString();
        }

        /// <summary>
        /// Emits the matching dictionary of setter delegates with the same case-insensitive keys.
        /// Each setter converts the incoming object to the member's type before calling the
        /// generated set method.
        /// </summary>
        private string setDelegatesHashSourceCode()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.AppendFormat("    ");
            buffer.AppendFormat("static Dictionary<string, Action<{0},object>> sets = new Dictionary<string, Action<{0},object>>(StringComparer.OrdinalIgnoreCase)", entity.getEntName());
            buffer.Append("    {");
            // The id setter always converts with Convert.ToInt64. The fixed guid, idcase and
            // associatedUser setters use a cast, a cast to int and no conversion respectively.
            buffer.AppendFormat("{{ \"id\", new Action<{0},object>(({0} be, object newValue ) => be.setId( Convert.ToInt64(newValue) ) ) }}", entity.getEntName());

            if (entity.getEntType() == 3)//Public form
            {
                buffer.AppendFormat(", {{ \"guid\", new Action<{0},object>(({0} be, object newValue ) => be.SetGuid( (Guid)newValue) ) }}", entity.getEntName());
            }

            if (entity.getEntType().Equals(0)) //Cases
            {
                buffer.AppendFormat(", {{ \"idcase\", new Action<{0}, object>(({0} be, object newValue) => be.setIdCase((int)newValue) ) }}", entity.getEntName());
            }
            if (entity.getEntType().Equals(4))
            {
                buffer.AppendFormat(", {{ \"associatedUser\", new Action<{0}, object>(({0} be, object newValue) => be.setAssociatedUser(newValue) ) }}", entity.getEntName());
            }
            List<AttribTO> atos = entity.getAttributesTO();
            if (atos.Count > 0)
            {
                buffer.AppendLine(",");
            }
            for (int i = 0; i < atos.Count; i++)
            {
                AttribTO ato = atos[i];

                if (!ato.getAttribSrc().Equals(entity.getEntSurrogateKey()))
                {
                    buffer.Append("        {");
                    var capitalizedName = this.getCapitalizedName(ato.getAttribName());
                    var attributeType = String.Empty;
                    var attribType = ato.getAttribAttributeType();

                    // Picks the C# type text that newValue is cast to. Upload and Album map to
                    // ArrayList, Letter to LetterUploadRecord and Picture to FileUploadRecord.
                    // Foreign keys map to the related entity's class name, and everything else to
                    // AttributeType's code type.
                    if (attribType == EAttributeType.Upload || attribType == EAttributeType.Album)
                    {
                        attributeType = "ArrayList";
                    }
                    else if (attribType == EAttributeType.Letter)
                    {
                        attributeType = "LetterUploadRecord";
                    }
                    else if (attribType == EAttributeType.Picture)
                    {
                        attributeType = "FileUploadRecord";
                    }
                    else if (ato.getEntRelated() != null) // If is a FK attribute
                    {
                        attributeType = ato.getEntRelated().getEntName();
                    }
                    else
                    {
                        attributeType = AttributeType.getInstance().getCodeType(ato.getAttribType());
                    }

                    // The default is a plain cast. The chain below replaces it with a Convert call
                    // for the listed primitive types, nullable or not, so that for example a boxed
                    // long can be set into an int member.
                    var attribValue = string.Format("({0}) newValue ", attributeType);

                    if (attributeType == "int?" || attributeType == "int")
                    {
                        attribValue = "Convert.ToInt32(newValue)";
                    }
                    else if (attributeType == "OracleNumber?" || attributeType == "OracleNumber")
                    {
                        // OracleNumber values are converted through their string form. For a
                        // number this means newValue.ToString() followed by
                        // OracleNumberConverter.FromString.
                        attribValue = "OracleNumberConverter.FromString(newValue.ToString())";
                    }
                    else if (attributeType == "decimal?" || attributeType == "decimal")
                    {
                        attribValue = "Convert.ToDecimal(newValue)";
                    }
                    else if (attributeType == "double?" || attributeType == "double")
                    {
                        attribValue = "Convert.ToDouble(newValue)";
                    }
                    else if (attributeType == "short?" || attributeType == "short")
                    {
                        attribValue = "Convert.ToInt16(newValue)";
                    }
                    else if (attributeType == "DateTime?" || attributeType == "DateTime")
                    {
                        attribValue = "Convert.ToDateTime(newValue)";
                    }
                    else if (attributeType == "bool?" || attributeType == "bool")
                    {
                        attribValue = "Convert.ToBoolean(newValue)";
                    }
                    else if (attributeType == "long?" || attributeType == "long")
                    {
                        attribValue = "Convert.ToInt64(newValue)";
                    }
                    else if (attributeType == "string?" || attributeType == "string")
                    {
                        attribValue = "Convert.ToString(newValue)";
                    }

                    // The generated lambda tests for null before converting because
                    // Convert.ToInt32 of a null object returns 0. Without the test, clearing an
                    // int? member would store 0 instead of null. An attribute "age" of type "int?"
                    // gives be.setAge(Convert.ToInt32(newValue)).
                    buffer.AppendFormat(" \"{0}\", new Action<{1}, object>(({1} be, object newValue) => {{ if(newValue==null)be.set{2}(null); else be.set{2}({3}); }}) ", capitalizedName, entity.getEntName(), capitalizedName, attribValue);
                    buffer.Append("        }");
                    if (i < atos.Count - 1)
                    {
                        buffer.AppendLine(",");
                    }
                }
            }

            List<FactTO> facts = entity.getChildLeftFacts();
            if (facts.Count > 0)
            {
                // The same double-comma guard as in the getter dictionary, applied before the fact
                // setters.
                buffer.AppendLine((buffer.ToString().TrimEnd().EndsWith(",") ? "" : ",") + " \r\n    // FACTS \r\n");
            }
            for (int i = 0; i < facts.Count; i++)
            {
                FactTO fat = facts[i];
                if (fat.getIdFactRelationType() == null || !fat.getIdFactRelationType().Equals("3")) // Not reflexival
                {
                    buffer.Append("        {");
                    var capitalizedName = this.getCapitalizedName(fat.getFactName());
                    // Fact setters always cast newValue to ArrayList, so callers must pass an
                    // ArrayList, or null, for a fact member.
                    buffer.AppendFormat(" \"{0}\", new Action<{1}, object>(({1} be, object newValue) => be.set{2}((ArrayList) newValue ) ) ", capitalizedName, entity.getEntName(), capitalizedName);
                    buffer.Append("        }");
                    if (i < facts.Count - 1)
                    {
                        buffer.AppendLine(",");
                    }
                }
            }

            buffer.AppendLine("    };");
            buffer.AppendLine("");
            return buffer.ToString();
        }

        /// <summary>
        /// Fills the plain member template for an "idCase" member of type int? with no default
        /// value and all optional sub-templates empty. Its output is used only for entity type 0.
        /// </summary>
        private string getIdCaseSourceCode()
        {
            return CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(TemplateManager.getInstance().getMemberTemplate(), "<<NAME>>", "idCase"), "<<CAPITALIZED_NAME>>", "IdCase"), "<<TYPE>>", "int?"), "<<DEFAULT>>", ""), "<<MEMBER_ONDEMAND_TEMPLATE>>", ""), "<<PRE_MEMBER_RELATED_TEMPLATE>>", ""), "<<MEMBER_RELATED_TEMPLATE>>", "");
        }

        /// <summary>
        /// Fills the overridden read-only member template with the entity's type number as the
        /// initial value. An entity of type 2 gets the default text "= new int?(2)".
        /// </summary>
        private string getEntityTypeCode()
        {
            return CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(CommonUtil.replaceAll(TemplateManager.getInstance().getOverridenReadOnlyMemberTemplate(), "<<NAME>>", "entityType"), "<<CAPITALIZED_NAME>>", "EntityType"), "<<TYPE>>", "int?"), "<<DEFAULT>>", "= new int?(" + this.entity.getEntType() + ")"), "<<MEMBER_ONDEMAND_TEMPLATE>>", ""), "<<PRE_MEMBER_RELATED_TEMPLATE>>", ""), "<<MEMBER_RELATED_TEMPLATE>>", "");
        }

        /// <summary>
        /// Fills the display-member template with an expression that produces the display text. For
        /// display attribute "title" the expression is getTitle() != null ? getTitle().ToString() :
        /// null. Without a display attribute it is the literal null.
        /// </summary>
        private string getDisplayAttribSourceCode()
        {
            string displayAttribName = null;
            displayAttribName = TemplateManager.getInstance().getDisplayMemberTemplate();
            if (entity.getEntDisplayAttrib() != null)
            {
                var template = "get" + this.getCapitalizedName(entity.getEntDisplayAttrib()) + "()";
                displayAttribName = CommonUtil.replaceAll(displayAttribName, "<<NAME>>", template + " != null ? " + template + ".ToString() : null");
            }
            else
            {
                displayAttribName = CommonUtil.replaceAll(displayAttribName, "<<NAME>>", "null");
            }
            return displayAttribName;
        }

        /// <summary>
        /// Returns C# literal text ("true" or "false") for the &lt;&lt;ISVIRTUALENTITY_KEY&gt;&gt;
        /// token, not a bool.
        /// </summary>
        public string isVirtualEntityCreator()
        {
            return (!entity.isVirtualEntity()) ? "false" : "true";
        }

        /// <summary>
        /// Builds a dictionary initializer keyed by each business-key attribute's external source,
        /// with a getter call as the value. A key with external source "CODE" and attribute "code"
        /// gives { "CODE",getCode() }. With no business keys the result is an empty initializer.
        /// </summary>
        public string getVirtualBusinessKeyCreator()
        {
            var items = entity.getBusinessKey().Cast<BusinessKeyTO>().Select(businessKey => string.Format("{{ \"{0}\",{1} }}", businessKey.Attribute.getAttribExtSrc(), ("get" + this.getCapitalizedName(businessKey.Attribute.getAttribName()) + "()")));
            return string.Format(@"new Dictionary<string, object>() {{ {0} }}", string.Join(", ", items));
        }

        /// <summary>
        /// Emits "false" only for entity type 2 when the entity is not administrable or its
        /// SourceType is 3. Every other type emits "true". For example, type 2, administrable,
        /// SourceType 1 gives "true".
        /// </summary>
        private string getCanCreateNewInstancesCode()
        {
            return (entity.getEntType() != 2 || (entity.IsAdministrable && entity.SourceType != 3)) ? "true" : "false";
        }

        /// <summary>
        /// Produces the member code for each non-key attribute and, as side effects, fills
        /// attribMetaDataCode, attribXMLCode and uploadRelationCode. The branch on the attribute
        /// type picks the member template: upload and album, picture, letter, or the general member
        /// template.
        /// </summary>
        private string getMembersSourceCode()
        {
            StringBuilder buffer = new StringBuilder();
            List<AttribTO> atos = entity.getAttributesTO();
            for (int i = 0; i < atos.Count; i++)
            {
                AttribTO ato = atos[i];

                //Se valida si el atributo es distinto a la llave de la entidad.
                if (!ato.getAttribSrc().Equals(entity.getEntSurrogateKey()))
                {
                    EAttributeType attribType = ato.getAttribAttributeType();
                    string attribName = this.getCapitalizedName(ato.getAttribName());

                    Guid? contentType = ato.getIdContentType();
                    // Turns the content-type Guid into C# source. A non-empty Guid becomes a
                    // Guid.Parse call on its default hyphenated text. A null or Guid.Empty value
                    // becomes the literal "(Guid?)null".
                    string contentTypeCode = contentType.HasValue && contentType.Value != Guid.Empty ? "Guid.Parse(\"" + contentType.Value + "\")" : "(Guid?)null";
                    // The metadata template is filled first. Its <<ENTRELATED_METADATA>> token is
                    // filled later, either in the foreign-key branch or by the "null" fallback
                    // after the branch.
                    string buffeAttributeMetaDataCode = TemplateManager.getInstance().getAttributeMetaDataTemplate();

                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ID_ATTRIB>>", ato.getIdAttrib());
                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ID_CONTENTTYPE>>", contentTypeCode);
                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ATTRIB_NAME>>", ato.getAttribName());
                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ATTRIB_TYPE>>", ato.getAttribTypeSourceCode());
                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ATTRIB_ATTRIBUTE_TYPE>>", this.GetSourceCode(ato.getAttribAttributeType()));
                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ATTRIB_MAX_LENGTH>>", ato.getAttribMaxLength());
                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ATTRIB_HASDEFAULT>>", "" + ato.getHasDefault());
                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ATTRIB_DEFAULTVALUE>>", ato.getDefaultValue());

                    string format;
                    // Upload and Album attributes without a content type use the plain upload
                    // templates, and those with one use the ECM templates. The same test is
                    // repeated below for the matching add-relation template.
                    if (attribType == EAttributeType.Upload || attribType == EAttributeType.Album)
                    {

                        if (contentType == null || contentType.Value == Guid.Empty)
                        {
                            format = TemplateManager.getInstance().getUploadTemplate();//metodo para obtener el template de los atributos upload 
                        }
                        else
                        {
                            format = TemplateManager.getInstance().getECMUploadTemplate();
                        }

                        format = CommonUtil.replaceAll(format, "<<NAME>>", ato.getAttribName());
                        format = CommonUtil.replaceAll(format, "<<CAPITALIZED_NAME>>", attribName);
                        format = CommonUtil.replaceAll(format, "<<ID_ATTRIB>>", ato.getIdAttrib());
                        format = CommonUtil.replaceAll(format, "<<ID_CONTENTTYPE>>", contentTypeCode);
                        string buffer2 = null;
                        if (contentType == null || contentType.Value == Guid.Empty)
                        {
                            buffer2 = TemplateManager.getInstance().getAddUploadRelationTemplate();
                        }
                        else
                        {
                            buffer2 = TemplateManager.getInstance().getAddECMUploadRelationTemplate();
                        }
                        buffer2 = CommonUtil.replaceAll(buffer2, "<<NAME>>", ato.getAttribName());
                        buffer2 = CommonUtil.replaceAll(buffer2, "<<ID_ATTRIB>>", ato.getIdAttrib());
                        buffer2 = CommonUtil.replaceAll(buffer2, "<<ID_CONTENTTYPE>>", contentTypeCode);
                        buffer2 = CommonUtil.replaceAll(buffer2, "<<CAPITALIZED_NAME>>", attribName);
                        //Agregar a lo relaciones de upload
                        this.uploadRelationCode.Append(buffer2);
                        string buffer3 = TemplateManager.getInstance().getFactAttributeXmlTemplate();
                        buffer3 = CommonUtil.replaceAll(buffer3, "<<CAPITALIZED_NAME>>", attribName);
                        this.attribXMLCode.Append(buffer3);
                    }
                    else if (attribType == EAttributeType.Picture)
                    {
                        format = TemplateManager.getInstance().getImageTemplate();
                        format = CommonUtil.replaceAll(format, "<<NAME>>", ato.getAttribName());
                        format = CommonUtil.replaceAll(format, "<<CAPITALIZED_NAME>>", attribName);
                        format = CommonUtil.replaceAll(format, "<<ID_ATTRIB>>", ato.getIdAttrib());
                        format = CommonUtil.replaceAll(format, "<<ID_CONTENTTYPE>>", contentTypeCode);
                        // Picture and Letter members take the stored default value as it is. A
                        // null or empty default becomes "0".
                        if (ato.getDefaultValue() != null && ato.getDefaultValue().ToString().Length > 0)
                        {
                            format = CommonUtil.replaceAll(format, "<<DEFAULT>>", ato.getDefaultValue());
                        }
                        else
                        {
                            format = CommonUtil.replaceAll(format, "<<DEFAULT>>", "0");
                        }
                    }

                    else if (attribType == EAttributeType.Letter)
                    {
                        format = TemplateManager.getInstance().getLetterTemplate();
                        format = CommonUtil.replaceAll(format, "<<NAME>>", ato.getAttribName());
                        format = CommonUtil.replaceAll(format, "<<CAPITALIZED_NAME>>", attribName);
                        format = CommonUtil.replaceAll(format, "<<ID_ATTRIB>>", ato.getIdAttrib());
                        format = CommonUtil.replaceAll(format, "<<ID_CONTENTTYPE>>", contentTypeCode);
                        if (ato.getDefaultValue() != null && ato.getDefaultValue().ToString().Length > 0)
                        {
                            format = CommonUtil.replaceAll(format, "<<DEFAULT>>", ato.getDefaultValue());
                        }
                        else
                        {
                            format = CommonUtil.replaceAll(format, "<<DEFAULT>>", "0");
                        }
                        string buffer3 = TemplateManager.getInstance().getAttributeXmlTemplate();
                        buffer3 = CommonUtil.replaceAll(buffer3, "<<CAPITALIZED_NAME>>", attribName);
                        // Letter members serialize through the record's own toXML method rather
                        // than through getXMLMethodCall.
                        buffer3 = CommonUtil.replaceAll(buffer3, "<<ATTRIBUTE_XML>>", "((LetterUploadRecord)o).toXML()");
                        this.attribXMLCode.Append(buffer3);
                    }
                    else
                    {
                        //Hay referencia con la entidad
                        format = TemplateManager.getInstance().getMemberTemplate();
                        if (ato.getEntRelated() != null)
                        {
                            // The default is inserted before <<TYPE>> is replaced because a
                            // foreign-key default from getDefaultValue contains <<TYPE>> tokens of
                            // its own. The <<TYPE>> replacement below fills both at once.
                            format = CommonUtil.replaceAll(format, "<<DEFAULT>>", this.getDefaultValue(ato));
                            //Buscar template de OnDemandMember para las entidades FK (exceptuando las entidades de tipo 2 y 3)
                            if (ato.getEntRelated().getEntType() != 2 && ato.getEntRelated().getEntType() != 3)
                            {
                                format = CommonUtil.replaceAll(format, "<<MEMBER_ONDEMAND_TEMPLATE>>", TemplateManager.getInstance().getMemberOnDemandTemplate());
                            }
                            else
                            {
                                format = CommonUtil.replaceAll(format, "<<MEMBER_ONDEMAND_TEMPLATE>>", TemplateManager.getInstance().getMemberOnDemandParameterTemplate());
                            }
                            if (ato.getAttribInSSFact())
                            {
                                format = CommonUtil.replaceAll(format, "<<PRE_MEMBER_RELATED_TEMPLATE>>", TemplateManager.getInstance().getPreMemberRelatedTemplate());
                                format = CommonUtil.replaceAll(format, "<<MEMBER_RELATED_TEMPLATE>>", TemplateManager.getInstance().getMemberRelatedTemplate());
                                // <<THIS>> is replaced after the related templates have been
                                // inserted, so the tokens inside them receive the capitalized
                                // surrogate key name.
                                format = CommonUtil.replaceAll(format, "<<THIS>>", this.getCapitalizedName(entity.getEntSurrogateKey()));
                            }
                            else
                            {
                                format = CommonUtil.replaceAll(format, "<<PRE_MEMBER_RELATED_TEMPLATE>>", "");
                                format = CommonUtil.replaceAll(format, "<<MEMBER_RELATED_TEMPLATE>>", "");
                            }

                            format = CommonUtil.replaceAll(format, "<<TYPE>>", ato.getEntRelated().getEntName());
                            // For a foreign key the metadata points at the related class's static
                            // entityMetaData. The later "null" replacement then finds no token
                            // left and leaves it unchanged.
                            buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ENTRELATED_METADATA>>",
                                ato.getEntRelated().getEntName() + ".entityMetaData");
                        }
                        else
                        {
                            format = CommonUtil.replaceAll(format, "<<TYPE>>", AttributeType.getInstance().getCodeType(ato.getAttribType()));
                            format = CommonUtil.replaceAll(format, "<<DEFAULT>>", this.getDefaultValue(ato));
                            format = CommonUtil.replaceAll(format, "<<MEMBER_ONDEMAND_TEMPLATE>>", "");
                            format = CommonUtil.replaceAll(format, "<<PRE_MEMBER_RELATED_TEMPLATE>>", "");
                            format = CommonUtil.replaceAll(format, "<<MEMBER_RELATED_TEMPLATE>>", "");
                        }
                        // Name tokens are replaced last so that <<NAME>> and <<CAPITALIZED_NAME>>
                        // inside the inserted on-demand and related sub-templates are filled too.
                        format = CommonUtil.replaceAll(format, "<<NAME>>", ato.getAttribName());
                        format = CommonUtil.replaceAll(format, "<<CAPITALIZED_NAME>>", attribName);

                        string buffer4 = TemplateManager.getInstance().getAttributeXmlTemplate();
                        buffer4 = CommonUtil.replaceAll(buffer4, "<<CAPITALIZED_NAME>>", attribName);
                        buffer4 = CommonUtil.replaceAll(buffer4, "<<ATTRIBUTE_XML>>", this.getXMLMethodCall(ato.getAttribType()));
                        this.attribXMLCode.Append(buffer4);
                    }

                    // This replacement must run after the foreign-key branch. It sets the related
                    // metadata to null for every attribute that did not set it already.
                    buffeAttributeMetaDataCode = CommonUtil.replaceAll(buffeAttributeMetaDataCode, "<<ENTRELATED_METADATA>>", "null");

                    this.attribMetaDataCode.Append(buffeAttributeMetaDataCode);

                    buffer.Append(format);
                }
            }//Fin for
            return buffer.ToString();
        }

        /// <summary>
        /// Generates the method call to xml based on a type sent
        /// </summary>
        /// <param name="attType"></param>
        /// <returns></returns>
        private string getXMLMethodCall(string attType)
        {
            StringBuilder buffer = new StringBuilder();
            // Type codes "14", "15" and "16" are wrapped in a CDATA section. Every other code,
            // listed or not, yields a plain o.ToString(). For "15" the emitted expression is
            // "<![CDATA[" + o.ToString() + "]]>".
            if (attType.Equals("6") || attType.Equals("7") || attType.Equals("8"))
            {
                buffer.Append("o.ToString()");
            }
            else if (attType.Equals("10") || attType.Equals("11"))
            {
                buffer.Append("o.ToString()");
            }
            else if (attType.Equals("12") || attType.Equals("13"))
            {
                buffer.Append("o.ToString()");
            }
            else if (attType.Equals("14") || attType.Equals("15") || attType.Equals("16"))
            {
                buffer.Append("\"<![CDATA[\" + o.ToString() + \"]]>\"");
            }
            else
            {
                buffer.Append("o.ToString()");
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Relation members consist only of the entity's own left-side facts.
        /// </summary>
        private string getRelationsSourceCode()
        {
            StringBuilder buffer = new StringBuilder();

            buffer.Append(this.getOwnFacts());

            return buffer.ToString();
        }

        /// <summary>
        /// Emits one fact member per left-side fact whose relation type is null or not "3". The
        /// member is typed by the right entity's class name. Each such fact also adds an XML
        /// fragment whose parent entity is BaseEntity.
        /// </summary>
        private string getOwnFacts()
        {
            StringBuilder buffer = new StringBuilder();
            List<FactTO> facts = entity.getChildLeftFacts();
            for (int i = 0; i < facts.Count; i++)
            {
                FactTO fat = facts[i];
                if (fat.getIdFactRelationType() == null || !fat.getIdFactRelationType().Equals("3")) // Not reflexival
                {
                    string format = TemplateManager.getInstance().getFactTemplate();
                    format = CommonUtil.replaceAll(format, "<<NAME>>", fat.getFactName());
                    format = CommonUtil.replaceAll(format, "<<ENTITY_NAME>>", entity.getEntName());
                    format = CommonUtil.replaceAll(format, "<<CAPITALIZED_NAME>>", this.getCapitalizedName(fat.getFactName()));
                    format = CommonUtil.replaceAll(format, "<<TYPE>>", fat.getRightEntity().getEntName());
                    buffer.Append(format);

                    string format2 = TemplateManager.getInstance().getFactAttributeXmlTemplate();
                    format2 = CommonUtil.replaceAll(format2, "<<CAPITALIZED_NAME>>", this.getCapitalizedName(fat.getFactName()));
                    format2 = CommonUtil.replaceAll(format2, "<<PARENT_ENTITY>>", "BaseEntity");
                    this.attribXMLCode.Append(format2);
                }
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Emits fact members for right-side facts of relation type "3", typed by the left entity's
        /// class name.
        /// </summary>
        private string getReferencedFacts()
        {
            StringBuilder buffer = new StringBuilder();
            List<FactTO> facts = entity.getChildRightFacts();
            for (int i = 0; i < facts.Count; i++)
            {
                FactTO fat = facts[i];
                if (fat.getIdFactRelationType().Equals("3"))
                {
                    string format = TemplateManager.getInstance().getFactTemplate();
                    format = CommonUtil.replaceAll(format, "<<NAME>>", fat.getFactName());
                    format = CommonUtil.replaceAll(format, "<<ENTITY_NAME>>", entity.getEntName());
                    format = CommonUtil.replaceAll(format, "<<CAPITALIZED_NAME>>", this.getCapitalizedName(fat.getFactName()));
                    format = CommonUtil.replaceAll(format, "<<TYPE>>", fat.getLeftEntity().getEntName());
                    buffer.Append(format);
                }
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Emits add-relation methods for left-side facts of relation type "1" and then appends
        /// uploadRelationCode. getMembersSourceCode must therefore have run before this method.
        /// </summary>
        private string getAddRelationsSourceCode()
        {
            StringBuilder buffer = new StringBuilder();

            List<FactTO> facts = entity.getChildLeftFacts();
            for (int i = 0; i < facts.Count; i++)
            {
                FactTO fat = facts[i];
                if (fat.getIdFactRelationType() != null && fat.getIdFactRelationType().Equals("1"))// just for 1 to N
                {
                    string format = TemplateManager.getInstance().getAddRelationTemplate();
                    format = CommonUtil.replaceAll(format, "<<NAME>>", fat.getFactName());
                    string type = fat.getRightEntity().getEntName();
                    format = CommonUtil.replaceAll(format, "<<TYPE>>", type);
                    format = CommonUtil.replaceAll(format, "<<CAPITALIZED_NAME>>", this.getCapitalizedName(fat.getFactName()));
                    // When the fact names an attribute on the related entity, a line assigning
                    // attrRelated is inserted. For "orderId" it is attrRelated = "orderId";
                    // followed by a newline. Otherwise the token is removed.
                    if (fat.getAttribNameEntRelated() != null)
                    {
                        StringBuilder backRelationCode = new StringBuilder();
                        backRelationCode.Append("           attrRelated = \"" + fat.getAttribNameEntRelated() + "\";\n");
                        format = CommonUtil.replaceAll(format, "<<BACK_RELATION>>", backRelationCode.ToString());
                    }
                    else
                    {
                        format = CommonUtil.replaceAll(format, "<<BACK_RELATION>>", "");
                    }
                    buffer.Append(format);
                }
            }
            //Method for uploads
            buffer.Append(this.uploadRelationCode);
            return buffer.ToString();
        }

        /// <summary>
        /// Emits localization metadata for non-key attributes. Localizable attributes use the
        /// attribute metadata template with id, content type and name.
        /// </summary>
        private string getAttributeLocalizableSourceCode()
        {
            StringBuilder buffer = new StringBuilder();
            List<AttribTO> atos = entity.getAttributesTO();
            for (int i = 0; i < atos.Count; i++)
            {
                AttribTO ato = atos[i];
                //Se valida si el atributo es distinto a la llave de la entidad.
                if (!ato.getAttribSrc().Equals(entity.getEntSurrogateKey()))
                {
                    Guid? contentType = ato.getIdContentType();
                    string contentTypeCode = contentType.HasValue && contentType.Value != Guid.Empty ? "Guid.Parse(\"" + contentType.Value + "\")" : "(Guid?)null";
                    bool isLocalizableAttrib = ato.isLocalizable();
                    if (isLocalizableAttrib)
                    {
                        var xmlLocalizableMetadata = TemplateManager.getInstance().getIsLocalizableAttributeMetaDataTemplate();
                        xmlLocalizableMetadata = CommonUtil.replaceAll(xmlLocalizableMetadata, "<<ID_ATTRIB>>", ato.getIdAttrib());
                        xmlLocalizableMetadata = CommonUtil.replaceAll(xmlLocalizableMetadata, "<<ID_CONTENTTYPE>>", contentTypeCode);
                        xmlLocalizableMetadata = CommonUtil.replaceAll(xmlLocalizableMetadata, "<<ATTRIB_NAME>>", ato.getAttribName());
                        buffer.Append(xmlLocalizableMetadata);
                    }

                    // The && short-circuits, so a new CLanguageManager is created and queried only
                    // for non-localizable attributes, once per such attribute. The table-id check
                    // must be positive, and the name must contain "DisplayName", so
                    // "ProductDisplayName" qualifies while "displayName" does not.
                    if (!isLocalizableAttrib &&
                            new CLanguageManager().GetPrireNorTableId(this.entity.getEntName()) > 0 &&
                            ato.getAttribName().Contains(DISPLAYNAME))
                    {
                        var xmlLocalizableMetadata = TemplateManager.getInstance().getIsLocalizableMetadaTemplate();
                        xmlLocalizableMetadata = CommonUtil.replaceAll(xmlLocalizableMetadata, "<<ATTRIB_NAME>>", ato.getAttribName());
                        buffer.Append(xmlLocalizableMetadata);

                    }
                }//Fin if
            }//Fin for

            return buffer.ToString();
        }

        /// <summary>
        /// Emits add-relation methods only for left-side facts of relation type "2" and, as
        /// getAddRelationsSourceCode does, then appends uploadRelationCode.
        /// </summary>
        private string getAddRelationsMxMSourceCode()
        {
            StringBuilder buffer = new StringBuilder();

            List<FactTO> facts = entity.getChildLeftFacts();
            for (int i = 0; i < facts.Count; i++)
            {
                FactTO fat = facts[i];
                if (fat.getIdFactRelationType() != null && fat.getIdFactRelationType().Equals("2"))// just for N to M
                {
                    string format = TemplateManager.getInstance().getAddRelationMxMTemplate();
                    format = CommonUtil.replaceAll(format, "<<NAME>>", fat.getFactName());
                    string type = fat.getRightEntity().getEntName();
                    format = CommonUtil.replaceAll(format, "<<TYPE>>", type);
                    format = CommonUtil.replaceAll(format, "<<CAPITALIZED_NAME>>", this.getCapitalizedName(fat.getFactName()));
                    buffer.Append(format);
                }
            }
            //Method for uploads
            buffer.Append(this.uploadRelationCode);
            return buffer.ToString();
        }

        /// <summary>
        /// Upper-cases only the first character, using the current culture, and keeps the rest
        /// unchanged: "price" becomes "Price" and "" stays "". A null name throws on the Length
        /// access.
        /// </summary>
        private string getCapitalizedName(string name)
        {
            if (name.Length == 0)
            {
                return "";
            }
            string capitalized = ("" + name.Substring(0, 1).ToUpper());
            if (name.Length > 1)
            {
                capitalized += name.Substring(1);
            }
            return capitalized;
        }
        /// <summary>
        /// Returns the initializer text that goes after a member declaration, or "" when there is
        /// none. Null or empty defaults, and types outside the handled list, give "".
        /// </summary>
        private string getDefaultValue(AttribTO ato)
        {
            string defaultValue = ato.getDefaultValue();
            if (defaultValue != null && !defaultValue.Equals(""))
            {
                //Caso Referece: entity.member<<TYPE>> = (<<TYPE>>)this.getDefaultEntity("<<TYPE>>", defaultValue)
                if (ato.getEntRelated() != null)
                {
                    // The <<TYPE>> tokens are left in on purpose and are filled by the caller's
                    // <<TYPE>> replacement. A default of 5 becomes "=
                    // (Customer)getDefaultEntity("Customer", 5)" for a related entity named
                    // Customer.
                    defaultValue = "= (<<TYPE>>)getDefaultEntity(\"<<TYPE>>\", " + defaultValue + ")";
                }
                else
                {
                    string attribType = AttributeType.getInstance().getCodeType(ato.getAttribType());
                    if (attribType.Equals("long?") || attribType.Equals("int?") || attribType.Equals("short?") || attribType.Equals("byte?") || attribType.Equals("double?") || attribType.Equals("string") || attribType.Equals("decimal?"))
                    {
                        if (!attribType.Equals("string"))
                        {
                            // Numeric nullable types wrap a conversion call. Code type "int?" with
                            // default "5" gives " = new int?(Convert.ToInt32("5"))". A string
                            // default is quoted as it is, so "abc" gives " = "abc"".
                            defaultValue = " = new " + attribType + "(" + GetDefaultFormatToValue(attribType, ato.getDefaultValue()) + ")";
                        }
                        else
                        {
                            defaultValue = " = \"" + ato.getDefaultValue() + "\"";
                        }
                    }
                    else if (attribType.Equals("bool?"))
                    {
                        // Only "0" and "false" in any case give false. Any other non-empty value,
                        // such as "1" or "no", gives true.
                        if (defaultValue.Equals("0") || defaultValue.Equals("false", StringComparison.OrdinalIgnoreCase))
                        {
                            defaultValue = " = new " + attribType + "(false)";
                        }
                        else
                        {
                            defaultValue = " = new " + attribType + "(true)";
                        }
                    }
                    else if (attribType.Equals("DateTime"))
                    {
                        // Spaces are removed before comparing with "getdate()", so "getdate ( )"
                        // also maps to DateTime.Now. "sysdate" is only trimmed. Any other text is
                        // emitted inside DateTime.Parse, which means the generated code parses it
                        // at run time.
                        string newDefaultValue = CommonUtil.replaceAll(defaultValue, " ", "");
                        if (newDefaultValue.Equals("getdate()", StringComparison.OrdinalIgnoreCase) || defaultValue.Trim().Equals("sysdate", StringComparison.OrdinalIgnoreCase))
                        {
                            defaultValue = " = DateTime.Now;";
                        }
                        else
                        {
                            defaultValue = " = DateTime.Parse(\"" + defaultValue + "\");";
                        }
                    }
                    else
                    {
                        defaultValue = "";
                    }
                }
            }
            else
            {
                defaultValue = "";
            }
            return defaultValue;
        }

        /// <summary>
        /// Wraps the default in a quoted Convert call for the given code type: "decimal?" with
        /// "2.5" gives Convert.ToDecimal("2.5"). Byte types return the raw value unchanged, so " =
        /// new byte?(7)" is produced. Unmatched types give the quoted value in bare parentheses.
        /// </summary>
        private string GetDefaultFormatToValue(string codeType, string defaultValue)
        {
            string defaultFormat = string.Empty;

            if (codeType == "int?" || codeType == "int")
            {
                defaultFormat = "Convert.ToInt32";
            }
            else if (codeType == "decimal?" || codeType == "decimal")
            {
                defaultFormat = "Convert.ToDecimal";
            }
            else if (codeType == "double?" || codeType == "double")
            {
                defaultFormat = "Convert.ToDouble";
            }
            else if (codeType == "short?" || codeType == "short")
            {
                defaultFormat = "Convert.ToInt16";
            }
            else if (codeType == "long?" || codeType == "long")
            {
                defaultFormat = "Convert.ToInt64";
            }
            else if (codeType == "byte?" || codeType == "byte")
            {
                return defaultValue;
            }

            return string.Format("{0}(\"{1}\")", defaultFormat, defaultValue);
        }

        /// <summary>
        /// Renders an enum as its full type name followed by the member name, for example
        /// "&lt;namespace&gt;.EAttributeType.Upload", so the generated code names the same member.
        /// </summary>
        private string GetSourceCode(Enum enumValue)
        {
            // The "G" format gives the member name for a defined value. For a value not defined in
            // the enum it gives the number, which would not name a member in the generated code.
            return string.Format("{0}.{1}", enumValue.GetType().FullName, enumValue.ToString("G"));
        }

        /// <summary>
        /// Emits a case-insensitive dictionary from "LeftEntity_FactName" to the related attribute
        /// name, covering right-side facts of relation type "1" or null. A Customer fact "orders"
        /// with attribute "customerId" gives {"Customer_orders", "customerId"}.
        /// </summary>
        private string getFactOwnerAttributeHashSourceCode()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.AppendFormat("    ");
            buffer.AppendFormat("static Dictionary<string, string> _factToParentAttribute = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)");
            buffer.AppendLine("    {");
            List<FactTO> ownerFacts = this.entity.getChildRightFacts();
            for (int i = 0; i < ownerFacts.Count; i++)
            {
                FactTO parentFacts = ownerFacts[i];

                if (parentFacts.getIdFactRelationType() == null || parentFacts.getIdFactRelationType().Equals("1"))// just for 1 to N
                {
                    // Each entry ends with a comma, including the last one, which C# collection
                    // initializers accept. Keys that collide ignoring case would make the
                    // generated static initializer throw.
                    buffer.AppendFormat("        {{\"{0}\", \"{1}\"}}, \n", parentFacts.getLeftEntity().getEntName() + "_" + parentFacts.getFactName(), parentFacts.getAttribNameEntRelated());
                }
            }
            buffer.AppendLine("    };");
            return buffer.ToString();
        }
    }
}
