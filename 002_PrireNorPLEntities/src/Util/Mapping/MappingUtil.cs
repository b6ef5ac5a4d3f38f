/*
 * Builds and reads the XML Schema annotations that tag mapping tree nodes with key/value data. It
 * also converts between entity, scope and database data types, XSD type names and icon names. Each
 * key becomes one xs:documentation item with the key in Source and the value as text.
 * GenerateAnnotation writes these items, and GetAnnotationData and GetAnnotationToDictionary read
 * them back. GetEntityTree and GetScopeTree combine the steps: they choose a type and icon, fill a
 * dictionary with id, type, name and image keys, turn it into an annotation and wrap it in a new
 * ClassTree, whose type key GetScopeNode later reads while walking up the tree.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using Vision.Defs;

namespace PrireNor.PL.Entities.Util.Mapping
{
	public static class MappingUtil
	{
        #region Anotations keys

        /// <summary>
        /// Returned where no type code or image applies and used as the empty prefix for
        /// GetXsdType; GetScopeNode also starts from it, so a node with no type key matches no
        /// scope name.
        /// </summary>
        public const string n = "";
        /// <summary>
        /// Type codes written into the string-built annotations, whereas the dictionary-based
        /// annotations store enum names instead.
        /// </summary>
        public const string ATTRIB = "ATTRIB";
        public const string FACT = "FACT";
        public const string ENTITY = "ENTITY";
        public const string BASCOPEITEMDEF = "BASCOPEITEMDEF";
        /// <summary>
        /// Keys of the annotation dictionaries, each stored as a documentation Source and read back
        /// by GetAnnotationToDictionary.
        /// </summary>
        public const string ID = "id";
        public const string TYPE = "type";
        public const string NAME = "name";
        public const string ID_ATTRIBUTE = "idAttribute";
        public const string ID_FACT = "idFact";
        public const string RESOURCE_FILE = "ResourceFile";
        public const string IMAGE = "Image";
        public const string SIMPLE_TYPE = "SIMPLE";
        public const string COMPUEST_TYPE = "COMPUEST";
        #endregion

        #region Images constants

        /// <summary>
        /// Stored under the ResourceFile key beside the Image key; both are added together and only
        /// when an image name exists.
        /// </summary>
        private const string ImageResourcePath = "EntityManager.Nodes";
        /// <summary>
        /// Icon names written under the Image key; the private GetEntityAttribDataType(string) maps
        /// the attribute icons back to entity types.
        /// </summary>
        private const string IMAGE_AttributeDate = "AttributeDate";
        private const string IMAGE_AttributeString = "AttributeString";
        private const string IMAGE_AttributeBoolean = "AttributeBoolean";
        private const string IMAGE_AttributeFloat = "AttributeFloat";
        private const string IMAGE_AttributeLetter = "AttributeLetter";
        private const string IMAGE_AttributeAttachment = "AttributeAttachment";
        private const string IMAGE_AttributeNumber = "AttributeNumber";
        private const string IMAGE_AttributeCurrency = "AttributeCurrency";
        private const string IMAGE_Attribute = "Attribute";
        private const string IMAGE_EntityApplication = "EntityApplication";
        private const string IMAGE_EntityMaster = "EntityMaster";
        private const string IMAGE_EntityParameter = "EntityParameter";
        private const string IMAGE_Facts = "Facts";
        #endregion

		/// <summary>
		/// Returns the text of the first documentation whose Source equals key and ignores later
		/// duplicates. A null annotation, or no match, gives an empty string. Each markup node is
		/// trimmed before the texts are joined, so nodes " 12 " and "3" give "123".
		/// </summary>
		public static string GetAnnotationData( XmlSchemaAnnotation annotation, string key )
		{
			string result = string.Empty;

			if (annotation != null)
			{
				foreach (XmlSchemaObject xObj in annotation.Items)
				{
					if (xObj is XmlSchemaDocumentation)
					{
						XmlSchemaDocumentation xDoc = (XmlSchemaDocumentation)xObj;

						if (xDoc.Source == key)
						{
							foreach (XmlNode xNode in xDoc.Markup)
							{
                                result += xNode.InnerText.Trim();
							}
							return result;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads every documentation item into a dictionary keyed by Source. When a Source repeats,
		/// the later value wins, unlike GetAnnotationData, which stops at the first match. A null
		/// annotation gives an empty dictionary, never null.
		/// </summary>
		public static Dictionary<string, string> GetAnnotationToDictionary( XmlSchemaAnnotation annotation )
		{
            Dictionary<string, string> dict = new Dictionary<string, string>();

			if (annotation == null)
				return dict;

			foreach (XmlSchemaObject xObj in annotation.Items)
			{
				if (xObj is XmlSchemaDocumentation)
				{
					XmlSchemaDocumentation xDoc = (XmlSchemaDocumentation)xObj;
                    // Starts null, so a documentation with no markup is stored with a null value;
                    // concatenating onto null yields the appended string, so the first node needs
                    // no special case.
                    string nodeValue = null;

					foreach (XmlNode xNode in xDoc.Markup)
					{
                        nodeValue += xNode.InnerText.Trim();
					}
					
					if (!dict.ContainsKey(xDoc.Source))
					{
                          dict.Add(xDoc.Source, nodeValue);
					} else
					{
                          dict[xDoc.Source] = nodeValue;
					}
				}
			}
			return dict;
		}

		/// <summary>
		/// Appends without checking existing items, so a key already present ends up twice, and
		/// GetAnnotationData then returns the old value while GetAnnotationToDictionary returns the
		/// new one; a null annotation is left untouched.
		/// </summary>
		public static void AddToAnnotation( XmlSchemaAnnotation annotation, Dictionary<string, string> dic )
		{
			if (annotation != null)
			{
				foreach (string key in dic.Keys)
				{
                    annotation.Items.Add(GenerateDocumentation(key, dic[key]));
				}
			}
		}

		/// <summary>
		/// Also sets the annotation's Id attribute; GetEntityTreeAnnotation passes the entity id
		/// here, while GetScopeTreeAnnotation uses the overload without an Id.
		/// </summary>
		public static XmlSchemaAnnotation GenerateAnnotation( string id, Dictionary<string, string> dic )
		{
			XmlSchemaAnnotation annotation = GenerateAnnotation(dic);
			annotation.Id = id;
			return annotation;
		}

		/// <summary>
		/// Items follow the dictionary's enumeration order, and each value becomes a single text
		/// node.
		/// </summary>
		public static XmlSchemaAnnotation GenerateAnnotation( Dictionary<string, string> dic )
		{
			XmlSchemaAnnotation newAnnotation = new XmlSchemaAnnotation();
			foreach (string key in dic.Keys)
			{
				newAnnotation.Items.Add(GenerateDocumentation(key, dic[key]));
			}
			return newAnnotation;
		}

		/// <summary>
		/// Produces markup text, not an object; it uses the xs prefix without declaring it, so it
		/// parses only inside schema text where xs is already bound.
		/// </summary>
		public static string GenerateAnnotation( string type )
		{
			System.Text.StringBuilder strNewAnnotation = new System.Text.StringBuilder();
			strNewAnnotation.AppendFormat(@"<xs:annotation>");
			strNewAnnotation.AppendFormat(@"<xs:documentation source=""type"">");
			strNewAnnotation.AppendFormat(type);
			strNewAnnotation.AppendFormat(@"</xs:documentation>");
			strNewAnnotation.AppendFormat(@"</xs:annotation>");
			return strNewAnnotation.ToString();
		}

		/// <summary>
		/// Groups entity data types into annotation type codes: entities and every attribute kind
		/// give ATTRIB, the three scope kinds give BASCOPEITEMDEF, Fact gives FACT, and None or any
		/// unlisted value gives n. For example, DateAttribute yields ATTRIB.
		/// </summary>
		public static string GetTableForDataType( EntityDataType type )
		{
			switch (type)
			{
				case EntityDataType.None:
					return n;
				case EntityDataType.ApplicationEntity:
				case EntityDataType.MasterEntity:
				case EntityDataType.ParameterEntity:
				case EntityDataType.Attribute:
				case EntityDataType.BoolAttribute:
				case EntityDataType.CurrencyAttribute:
				case EntityDataType.DateAttribute:
				case EntityDataType.FileAttribute:
				case EntityDataType.FloatAttribute:
                case EntityDataType.FileName:
                case EntityDataType.FileData:
				case EntityDataType.LetterAttribute:
				case EntityDataType.NumberAttribute:
				case EntityDataType.StringAttribute:
					return ATTRIB;
				case EntityDataType.ScopeEntity:
				case EntityDataType.ScopeFact:
				case EntityDataType.ScopeAttribute:
					return BASCOPEITEMDEF;
				case EntityDataType.Fact:
                    return FACT;
				default:
					return n;
			}
		}

		/// <summary>
		/// Id 7 with Fact gives an id documentation holding 7 and a type documentation holding
		/// FACT, the grouped code, where the dictionary-based annotations would store the enum name
		/// Fact.
		/// </summary>
		public static string GetPrirenorXsdAnnotation( int id, EntityDataType type )
		{
			System.Text.StringBuilder strNewAnnotation = new System.Text.StringBuilder();
			strNewAnnotation.AppendFormat(@"<xs:annotation>");
			strNewAnnotation.AppendFormat(@"<xs:documentation source=""id"">");
			strNewAnnotation.AppendFormat(id.ToString());
			strNewAnnotation.AppendFormat(@"</xs:documentation>");
			strNewAnnotation.AppendFormat(@"<xs:documentation source=""type"">");
			strNewAnnotation.AppendFormat(GetTableForDataType(type));
			strNewAnnotation.AppendFormat(@"</xs:documentation>");
			strNewAnnotation.AppendFormat(@"</xs:annotation>");
			return strNewAnnotation.ToString();
		}

		/// <summary>
		/// The type documentation is written only for entities, holding ENTITY; otherwise the
		/// annotation carries just the id.
		/// </summary>
		public static string GetPrirenorXsdAnnotation( int id, bool isEntity )
		{
			System.Text.StringBuilder strNewAnnotation = new System.Text.StringBuilder();
			strNewAnnotation.AppendFormat(@"<xs:annotation>");
			strNewAnnotation.AppendFormat(@"<xs:documentation source=""id"">");
			strNewAnnotation.AppendFormat(id.ToString());
			strNewAnnotation.AppendFormat(@"</xs:documentation>");

			if (isEntity)
			{
				strNewAnnotation.AppendFormat(@"<xs:documentation source=""type"">");
                strNewAnnotation.AppendFormat(ENTITY);
				strNewAnnotation.AppendFormat(@"</xs:documentation>");
			}

			strNewAnnotation.AppendFormat(@"</xs:annotation>");
			return strNewAnnotation.ToString();
		}

		/// <summary>
		/// Walks up from prirenorNode and returns the first node whose type key equals one of the
		/// three scope enum names, as GetScopeTreeAnnotation writes them. It returns null on
		/// reaching an ApplicationEntity node or going past the root. For example, an attribute
		/// node under a ScopeEntity node returns that parent.
		/// </summary>
		public static TableNode GetScopeNode( TableNode prirenorNode )
		{
			Dictionary<string, string> dicData = GetAnnotationToDictionary(prirenorNode.Annotation);

			string type = n;
			if (dicData != null && dicData.ContainsKey(TYPE))
			{
				type = dicData[TYPE];
			}

			if (type == EntityDataType.ScopeEntity.ToString() ||
				type == EntityDataType.ScopeFact.ToString() ||
				type == EntityDataType.ScopeAttribute.ToString())
			{
				return prirenorNode;
			}
			else if (type == EntityDataType.ApplicationEntity.ToString())
			{
				return null;
			}
			else if (prirenorNode.Parent != null)
			{
				// Recursion depth equals the distance to the first scope or application ancestor,
				// or to the root.
				return GetScopeNode(prirenorNode.Parent); ;
			}
			return null;
		}

		/// <summary>
		/// The XmlDocument serves only as a factory for the text node holding the value.
		/// </summary>
		private static XmlSchemaDocumentation GenerateDocumentation( string source, string value )
		{
			XmlDocument xDoc = new XmlDocument();
            XmlSchemaDocumentation documentation = new XmlSchemaDocumentation()
            {
                Source = source,
                Markup = new XmlNode[] { xDoc.CreateTextNode(value) }
            };
            return documentation;
		}

		/// <summary>
		/// Only the three scope kinds yield an image name; entityType is read only for ScopeEntity,
		/// and dataType and RenderType only for ScopeAttribute, with every other kind giving null.
		/// </summary>
		public static string GetScopeImageName( EntityDataType entityDataType, EDataType dataType, RenderType RenderType, int entityType )
		{
			switch (entityDataType)
			{
				case EntityDataType.ScopeEntity:
					return GetScopeEntityImageName(entityType);

				case EntityDataType.ScopeFact:
					return IMAGE_Facts;

				case EntityDataType.ScopeAttribute:
					return GetScopeAttributeImageName(dataType, RenderType);
                default:
                    break;
			}
			// default
			return null;
		}

		/// <summary>
		/// Only USERVALUE items get an XSD type, with no prefix; entity and fact items keep the
		/// empty string. For example, a USERVALUE item of Money gets XsdDataType "decimal".
		/// </summary>
		public static ClassTree GetScopeTree( ScopeItemDefinition scopeDef, int entityType )
		{
			ScopeItemType itemType = (ScopeItemType)scopeDef.ItemType;
			string xsdType = n;
			if (itemType == ScopeItemType.USERVALUE)
			{
				xsdType = GetXsdType((EDataType)scopeDef.DataType.Value, n);
			}

			XmlSchemaAnnotation annotation = GetScopeTreeAnnotation(scopeDef, entityType);
			ClassTree mappingTree = new ClassTree(annotation, scopeDef.Name)
			{
				XsdDataType = xsdType
			};
		    return mappingTree;
		}

		/// <summary>
		/// Entity and fact items take the id of their linked entity, and user values take their own
		/// id, while idAttribute always holds the item's own id. An item type outside the three
		/// leaves id 0 and type None, so GetScopeImageName returns null and no image keys are
		/// added.
		/// </summary>
		public static XmlSchemaAnnotation GetScopeTreeAnnotation( ScopeItemDefinition scopeDef, int entityType )
		{
			int id = 0;
			EntityDataType type = EntityDataType.None;
			ScopeItemType itemType = (ScopeItemType)scopeDef.ItemType;

			switch (itemType)
			{
				case ScopeItemType.ENTITY:
					type = EntityDataType.ScopeEntity;
					id = scopeDef.Entity.Id;
					break;
				case ScopeItemType.FACT:
					type = EntityDataType.ScopeFact;
					id = scopeDef.Entity.Id;
					break;
				case ScopeItemType.USERVALUE:
					type = EntityDataType.ScopeAttribute;
					id = scopeDef.Id;
					break;
			}

			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add(ID, id.ToString());
			dict.Add(TYPE, type.ToString());
			dict.Add(NAME, scopeDef.Name);
			dict.Add(ID_ATTRIBUTE, scopeDef.Id.ToString());

			string imageName = GetScopeImageName(type, (EDataType)scopeDef.DataType.Value, (RenderType)scopeDef.DisplayType.Value, entityType);

			// ImageResourcePath is a non-empty constant, so in effect only a null or empty image
			// name skips both keys.
			if (!string.IsNullOrEmpty(ImageResourcePath) &&
				!string.IsNullOrEmpty(imageName))
			{
				dict.Add(RESOURCE_FILE, ImageResourcePath);
				dict.Add(IMAGE, imageName);
			}
		    return GenerateAnnotation(dict);
		}

		/// <summary>
		/// Scope kinds reuse their entity icons: ScopeEntity shares the parameter-entity icon and
		/// ScopeFact the fact icon. ScopeAttribute, None and any unlisted value return null.
		/// FileData shares the letter icon and FileName the string icon.
		/// </summary>
		public static string GetImageName( EntityDataType dataType )
		{
			switch (dataType)
			{
                    case EntityDataType.None:
                        return null;
				case EntityDataType.ApplicationEntity:
					return IMAGE_EntityApplication;
				case EntityDataType.MasterEntity:
					return IMAGE_EntityMaster;
				case EntityDataType.ParameterEntity:
				case EntityDataType.ScopeEntity:
					return IMAGE_EntityParameter;
				case EntityDataType.Fact:
				case EntityDataType.ScopeFact:
					return IMAGE_Facts;
				case EntityDataType.BoolAttribute:
                    return IMAGE_AttributeBoolean;
				case EntityDataType.CurrencyAttribute:
					return IMAGE_AttributeCurrency;
				case EntityDataType.DateAttribute:
					return IMAGE_AttributeDate;
				case EntityDataType.FileAttribute:
					return IMAGE_AttributeAttachment;
				case EntityDataType.FloatAttribute:
					return IMAGE_AttributeFloat;
                case EntityDataType.FileData:
				case EntityDataType.LetterAttribute:
					return IMAGE_AttributeLetter;
				case EntityDataType.NumberAttribute:
					return IMAGE_AttributeNumber;
                case EntityDataType.FileName: //string file
				case EntityDataType.StringAttribute:
					return IMAGE_AttributeString;
				case EntityDataType.Attribute:
					return IMAGE_Attribute;
				default:
					// default
					return null;
			}
		}

		/// <summary>
		/// Passes idAttrib 0, which adds no idAttribute or idFact key.
		/// </summary>
		public static ClassTree GetEntityTree( int id, EntityDataType type, string name )
		{
			return GetEntityTree(id, type, name, 0);
		}

		public static ClassTree GetEntityTree( int id, EntityDataType type, string name, int idAttrib )
		{
			XmlSchemaAnnotation annotation = GetEntityTreeAnnotation(id, type, name, idAttrib);

		    return new ClassTree(annotation, name);
		}

		/// <summary>
		/// A non-zero idNode is stored as idFact for facts and as idAttribute otherwise. For
		/// example, id 5, Fact, name Sales and idNode 9 give id=5, type=Fact, name=Sales, idFact=9,
		/// ResourceFile and Image=Facts, and an annotation Id of "5".
		/// </summary>
		private static XmlSchemaAnnotation GetEntityTreeAnnotation( int id, EntityDataType type, string name, int idNode )
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add(ID, id.ToString());
			dict.Add(TYPE, type.ToString());
			dict.Add(NAME, name);
			if (idNode != 0)
			{
				if (type.Equals(EntityDataType.Fact))
				{
					dict.Add(ID_FACT, idNode.ToString());
				}
				else
				{
					dict.Add(ID_ATTRIBUTE, idNode.ToString());
				}
			}

			string imageName = GetImageName(type);

			if (!string.IsNullOrEmpty(ImageResourcePath) && 
				!string.IsNullOrEmpty(imageName))
			{
				dict.Add(RESOURCE_FILE, ImageResourcePath);
				dict.Add(IMAGE, imageName);
			}

		    return GenerateAnnotation(id.ToString(), dict);
		}

		public static string GetXsdType( EDataType dataType )
		{
			return GetXsdType(dataType, n);
		}

		/// <summary>
		/// The prefix is prepended unchanged, so "xs:" with Money gives "xs:decimal"; the callers
		/// shown pass the empty n.
		/// </summary>
		public static string GetXsdType( EDataType dataType, string preffix )
		{
			switch (dataType)
			{
				case EDataType.Boolean:
					return preffix + "boolean";
				case EDataType.Int:
				case EDataType.BigInt:
				case EDataType.SmallInt:
					return preffix + "integer";
				case EDataType.Float:
				case EDataType.Decimal:
				case EDataType.Numeric:
				case EDataType.Money:
				case EDataType.Real:
                    return preffix + "decimal";
				case EDataType.DateTime:
				case EDataType.SmallDateTime:
					return preffix + "dateTime";
				case EDataType.Text:
				case EDataType.NText:
				case EDataType.NVarChar:
				case EDataType.Image:
				// Any type not listed, including VarChar and VarBinary, becomes string.
				default:
					return preffix + "string";
			}
		}

		public static bool ValidateTypes( XmlSchemaAnnotation fromAnnotation, XmlSchemaAnnotation toAnnotation )
		{

			return true;
		}

		/// <summary>
		/// Reverses the attribute icon names to entity types; any other name, including entity and
		/// fact icons, gives the generic Attribute.
		/// </summary>
		private static EntityDataType GetEntityAttribDataType( string imageName )
		{
			switch (imageName)
			{
				case IMAGE_AttributeDate:
					return EntityDataType.DateAttribute;
				case IMAGE_AttributeString:
					return EntityDataType.StringAttribute;
				case IMAGE_AttributeBoolean:
					return EntityDataType.BoolAttribute;
				case IMAGE_AttributeCurrency:
					return EntityDataType.CurrencyAttribute;
				case IMAGE_AttributeFloat:
					return EntityDataType.FloatAttribute;
				case IMAGE_AttributeNumber:
					return EntityDataType.NumberAttribute;
				case IMAGE_AttributeLetter:
					return EntityDataType.LetterAttribute;
				case IMAGE_AttributeAttachment:
					return EntityDataType.FileAttribute;
				default:
					return EntityDataType.Attribute;
			}
		}
		/// <summary>
		/// RenderType.None sends the integer-like, VarChar and Numeric types to NumberAttribute.
		/// </summary>
		public static EntityDataType GetEntityAttribDataType( EDataType dataType )
		{
			return GetEntityAttribDataType(dataType, RenderType.None);
		}

        /// <summary>
        /// Integer-like, VarChar and Numeric types are split by render type: Letter gives
        /// LetterAttribute, Upload gives FileAttribute, and anything else gives NumberAttribute.
        /// For example, Int with Upload yields FileAttribute. Unlisted types such as NVarChar or
        /// NText give the generic Attribute.
        /// </summary>
        public static EntityDataType GetEntityAttribDataType(EDataType dataType, RenderType RenderType)
		{
			switch (dataType)
			{
				case EDataType.SmallDateTime:
				case EDataType.DateTime:
					return EntityDataType.DateAttribute;
				case EDataType.Image:
				case EDataType.Text:
					return EntityDataType.StringAttribute;
				case EDataType.Boolean:
					return EntityDataType.BoolAttribute;
				case EDataType.Decimal:
				case EDataType.Real:
				case EDataType.Float:
					return EntityDataType.FloatAttribute;
				case EDataType.SmallInt:
				case EDataType.Int:
				case EDataType.BigInt:
                case EDataType.VarChar:
                case EDataType.Numeric:										
                    if (RenderType == RenderType.Letter)
                        return EntityDataType.LetterAttribute;
                    else if (RenderType == RenderType.Upload)
                        return EntityDataType.FileAttribute;
                    else
                        return EntityDataType.NumberAttribute;
                case EDataType.Money:
					return EntityDataType.CurrencyAttribute;
                case EDataType.VarBinary:
                    return EntityDataType.FileAttribute;
				default:
					return EntityDataType.Attribute;
			}
		}
		
        /// <summary>
        /// Code 0 selects the application icon, 1 the master icon, and 2 or 3 the parameter icon;
        /// any other value returns null, so GetScopeTreeAnnotation adds no image keys.
        /// </summary>
        private static string GetScopeEntityImageName(int entityType)
		{
			switch (entityType)
			{
				case 0:
                    return IMAGE_EntityApplication;
				case 1:
                    return IMAGE_EntityMaster;
				case 2:
				case 3:
                    return IMAGE_EntityParameter;
				default:
					// default
					return null;
			}
		}

		/// <summary>
		/// This must match GetEntityAttribDataType case by case so the icon agrees with the
		/// attribute type. The exception is VarBinary, which falls to the generic icon here.
		/// </summary>
		private static string GetScopeAttributeImageName( EDataType dataType, RenderType RenderType )
		{
			switch (dataType)
			{
				case EDataType.SmallDateTime:
				case EDataType.DateTime:
					return IMAGE_AttributeDate;
				case EDataType.Image:
				case EDataType.Text:
					return IMAGE_AttributeString;
				case EDataType.Boolean:
					return IMAGE_AttributeBoolean;
				case EDataType.Decimal:
				case EDataType.Real:
				case EDataType.Float:
					return IMAGE_AttributeFloat;
				case EDataType.SmallInt:
				case EDataType.Int:
				case EDataType.BigInt:
                case EDataType.VarChar:
                case EDataType.Numeric:
                    // Same render-type split as GetEntityAttribDataType, giving the letter,
                    // attachment or number icon.
                    if (RenderType == RenderType.Letter)
                        return IMAGE_AttributeLetter;
                    else if (RenderType == RenderType.Upload)
                        return IMAGE_AttributeAttachment;
                    else
                        return IMAGE_AttributeNumber;
				case EDataType.Money:
					return IMAGE_AttributeCurrency;
				default:
					return IMAGE_Attribute;
			}
		}

	}
}
