using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

using Attribute = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;
using Task = PrireNor.PL.Entities.PrireNorObjects.Processes.Task;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs
{
    #region SchemaManagerVO
    /// <summary>
    /// Converts between stored XSD bytes and a SchemaVO tree. Deserialize keeps its inputs in
    /// fields for the recursive fill, so one instance must not run two loads at once.
    /// </summary>
    public class SchemaManagerVO : IValueObjectManager<EntitySchema, SchemaVO, byte[]>
    {
        #region Atributes

        private IPersistenceManager _persistenceManager;
        private AdviseDictionary _errorList;
        private string _schemaName;
        private string _entitySchemaName;
        private EntitySchema _businessEntity;
        #endregion
        
        #region Methods
        
        #region Interface IValueObjectManager
        /// <summary>
        /// Deserialize the ValueLob into a SchemaVO object
        /// </summary>
        /// <param name="businessEntity">Business Entity to fill</param>
        /// <param name="valueLob">Content of the lob</param>
        /// <param name="persistenceManager">Session to read the database</param>
        /// <param name="errorList">List of errors occurred </param>
        public SchemaVO Deserialize(EntitySchema businessEntity, byte[] valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // These fields are read by the recursive fill and the lookups, so they are set before
            // any parsing starts.
            _entitySchemaName = businessEntity.Ent.Name;
            _schemaName = businessEntity.Name;
            _persistenceManager = persistenceManager;
            _errorList = errorList;
            _businessEntity = businessEntity;
            SchemaVO schemaVO = new SchemaVO();
            string lobContent = Encoding.UTF8.GetString(valueLob);
            // An empty lob gives null, not an empty SchemaVO, so callers must check for null.
            if (string.IsNullOrEmpty(lobContent))
            {
                return null;
            }

            XmlDocument doc = new XmlDocument();
            // Malformed XML throws here and nothing is added to the error list.
            doc.LoadXml(lobContent);

            // Root is still null at this point, so the first xs:element found becomes the root.
            FillSchemaVO(schemaVO, doc, schemaVO.Root);
            return schemaVO;
        }

        /// <summary>
        /// Serialize the SchemaVO into a XML and then to array of bytes
        /// </summary>
        /// <param name="valueObject">Value object to serialize</param>
        /// <returns>Array of bytes with the content of the value object</returns>
        public byte[] Serialize(SchemaVO valueObject)
        {
            if (valueObject == null)
            {
                // A null value object is stored as zero bytes, which Deserialize turns back into
                // null.
                return new byte[0];
            }
            SchemaElementVO root = valueObject.Root;
            XmlSchema schemaXSD = new XmlSchema();
            // Both defaults are qualified, so child elements are written in the schema's target
            // namespace.
            schemaXSD.AttributeFormDefault = XmlSchemaForm.Qualified;
            schemaXSD.ElementFormDefault = XmlSchemaForm.Qualified;

            XmlSchemaElement mainNode = new XmlSchemaElement();
            mainNode.Name = root.Name;
            schemaXSD.Items.Add(mainNode);

            XmlSchemaComplexType complexType = new XmlSchemaComplexType();
            mainNode.SchemaType = complexType;

            XmlSchemaSequence mainSequence = new XmlSchemaSequence();
            complexType.Particle = mainSequence;

            // Each top-level child becomes one element in the root's sequence, and each call
            // recurses through that child's subtree.
            foreach (SchemaElementVO childNode in root.ChildNodes)
            {
                mainSequence.Items.Add(GetXSDElement(childNode));
            }

            XmlSchemaSet schemaSet = new XmlSchemaSet();
            schemaSet.Add(schemaXSD);
            // Compile throws when the built schema is invalid, for example when an element has an
            // unknown type name, so nothing is written.
            schemaSet.Compile();

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // XmlSchema.Write emits UTF-8 by default, which matches the decoding in
                // Deserialize.
                schemaXSD.Write(memoryStream);
                memoryStream.Flush();
                return memoryStream.ToArray();
            }
        }
        #endregion

        private XmlSchemaObject GetXSDElement(SchemaElementVO schemaElementVO)
        {
            XmlSchemaElement node = new XmlSchemaElement();
            // Every element is written as optional, whatever MinOccurs was loaded as, so a
            // minOccurs read from the lob is not kept.
            node.MinOccurs = (decimal)0;
            // A null string leaves maxOccurs out of the output, so the XSD default of 1 applies.
            node.MaxOccursString = GetMaxOccurs(schemaElementVO.MaxOccurs);
            node.Name = schemaElementVO.Name;

            // A leaf element gets a built-in XSD type named by SchemaType, such as "string". An
            // element with children gets an anonymous complex type instead, and its SchemaType is
            // ignored.
            if (schemaElementVO.ChildNodes.Count == 0)
            {
                node.SchemaTypeName = new XmlQualifiedName(schemaElementVO.SchemaType, "http://www.w3.org/2001/XMLSchema");
            }
            else
            {
                XmlSchemaComplexType complexType = new XmlSchemaComplexType();
                node.SchemaType = complexType;

                XmlSchemaSequence mainSequence = new XmlSchemaSequence();
                complexType.Particle = mainSequence;

                foreach (SchemaElementVO childNode in schemaElementVO.ChildNodes)
                {
                    mainSequence.Items.Add(GetXSDElement(childNode));
                }
            }
            

            return node;
        }

        /// <summary>
        /// Fill the SchemaVO from a XML file
        /// </summary>
        /// <param name="schemaVO">Schema value object to load</param>
        /// <param name="node">List of XML nodes in the file</param>
        /// <param name="schemaElementVO">Node in the XML to load</param>
        private void FillSchemaVO(SchemaVO schemaVO, XmlNode node, SchemaElementVO schemaElementVO)
        {
            // Walks every XML child. Nodes other than xs:element, such as complexType and
            // sequence, are passed through with the same parent, so nesting only counts element
            // nodes.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Matching uses the literal prefix "xs:", so a schema written with a different
                // prefix yields no elements.
                if (childNode.Name.Equals("xs:element"))
                {
                    if (schemaVO.Root == null)
                    {
                        //Is root node
                        schemaVO.Root = new SchemaElementVO();
                        // The root's name comes from the business entity, not from the XML, so
                        // renaming the entity renames the root on the next load.
                        schemaVO.Root.Name = _businessEntity.Ent.Name;
                        schemaVO.Root.Entity = _businessEntity.Ent;
                        FillSchemaVO(schemaVO, childNode, schemaVO.Root);
                    }
                    else
                    {
                        SchemaElementVO newElement = new SchemaElementVO();
                        newElement.MaxOccurs = GetMaxOccursFromNode(childNode);
                        newElement.MinOccurs = GetMinOccursFromNode(childNode);
                        newElement.SchemaType = GetTypeFromNode(childNode);
                        newElement.Name = GetNameFromNode(childNode);

                        //Assign the business entity values to the element
                        bool hasChildren = FillBusinessEntityValue(newElement, schemaElementVO, childNode);

                        schemaElementVO.AddChildNode(newElement);
                        if (hasChildren)
                        {
                            FillSchemaVO(schemaVO, childNode, newElement);
                        }
                    }
                }
                else
                {
                    FillSchemaVO(schemaVO, childNode, schemaElementVO);
                }
            }
        }

        /// <summary>
        /// Fill the SchemaElementVO with a BusinessEntity or Fact or Attrib
        /// </summary>
        /// <param name="newElement">Element to fill</param>
        /// <param name="schemaElementVO">Parent element</param>
        /// <param name="node">XML node to read</param>
        /// <returns>true if the node has children</returns>
        private bool FillBusinessEntityValue(SchemaElementVO newElement, SchemaElementVO schemaElementVO, XmlNode node)
        {
            // The checks run in the order entity, fact, attribute, so the first link set on the
            // parent decides the lookup.
            if (schemaElementVO.Entity != null)
            {
                return GetValue(newElement, schemaElementVO.Entity);
            }
            if (schemaElementVO.Fact != null)
            {
                Entity rightEntity = schemaElementVO.Fact.RightEntity;
                if (rightEntity == null)
                {
                    return false;
                }
                // An element under a fact stands for the fact's right entity, and its own children
                // are matched against that entity.
                newElement.Entity = rightEntity;
            }
            else if (schemaElementVO.Attrib != null)
            {
                return GetValue(newElement, schemaElementVO.Attrib.RelatedEntity);
            }

            // This is also reached when the parent has no entity, fact or attribute at all, so its
            // children are still walked.
            return true;
        }

        /// <summary>
        /// Get the new element value searching for an Attrib or a fact 
        /// </summary>
        /// <param name="newElement">New element to fill</param>
        /// <param name="entity">Entity where the values are</param>
        private bool GetValue(SchemaElementVO newElement, Entity entity)
        {
            Attribute attrib = null;

            // Attribute names are compared case-sensitively, and the first match wins.
            foreach (Attribute auxAttrib in entity.AttributeList)
            {
                if (auxAttrib.Name == newElement.Name)
                {
                    attrib = auxAttrib;
                    break;
                }
            }

            if (attrib != null)
            {
                //Assign the attribute to the new element
                newElement.Attrib = attrib;
            }
            else
            {
                //Search as a fact               
                Fact fact = this.GetFact(entity, newElement.Name);
                if (fact == null)
                {

                    return false;
                }
                //Assign the fact to the new element
                newElement.Fact = fact;
            }
            return true;
        }

        /// <summary>
        /// Get a value if the child node is unbounded
        /// </summary>
        /// <param name="node">xml node to read</param>
        /// <returns>true if the childs are unbounded</returns>
        private bool ChildIsUnbounded(XmlNode node)
        {
            XmlNode auxNode = node;
            if (node.HasChildNodes && node.FirstChild.Name.Equals("xs:complexType"))
            {

                auxNode = node.FirstChild;
                if (auxNode.HasChildNodes && auxNode.FirstChild.Name.Equals("xs:sequence"))
                {
                    auxNode = auxNode.FirstChild.FirstChild;
                    if (auxNode.Attributes != null && auxNode.Attributes["maxOccurs"] != null && auxNode.Attributes["maxOccurs"].Value.Equals("unbounded"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #region get node elements

        /// <summary>
        /// Gets the name of the node
        /// </summary>
        /// <param name="childNode">node to read</param>
        private string GetNameFromNode(XmlNode childNode)
        {
            if (childNode.Attributes.Count > 0 && childNode.Attributes["name"] != null)
            {
                return childNode.Attributes["name"].Value;
            }
            return null;
        }

        /// <summary>
        /// Gets the type of the node
        /// </summary>
        /// <param name="childNode">node to read</param>
        private string GetTypeFromNode(XmlNode childNode)
        {
            if (childNode.Attributes.Count > 0 && childNode.Attributes["type"] != null)
            {
                string type = childNode.Attributes["type"].Value;
                // Drops everything up to and including "xs:". Example: "xs:int" gives "int". When
                // there is no prefix, IndexOf gives -1, so the Substring starts at 2 and cuts
                // "int" down to "t".
                return type.Substring(type.IndexOf("xs:") + 3);
            }
            // An element without a type is treated as a string.
            return "string";
        }

        /// <summary>
        /// Gets the minimmun occurs of the node
        /// </summary>
        /// <param name="childNode">node to read</param>
        private int? GetMinOccursFromNode(XmlNode childNode)
        {
            if (childNode.Attributes.Count > 0 && childNode.Attributes["minOccurs"] != null)
            {
                string maxOccurs = childNode.Attributes["minOccurs"].Value;
                // Throws FormatException when the value is not numeric.
                return Convert.ToInt32(maxOccurs);
            }
            return null;
        }

        /// <summary>
        /// Gets the maximun occurs of the node
        /// </summary>
        /// <param name="childNode">node to read</param>
        private MaxOccurs GetMaxOccursFromNode(XmlNode childNode)
        {
            if (childNode.Attributes.Count > 0 && childNode.Attributes["maxOccurs"] != null)
            {
                string maxOccurs = childNode.Attributes["maxOccurs"].Value;
                if (maxOccurs.Equals("1"))
                {
                    return MaxOccurs.One;
                }
                if (maxOccurs.Equals("unbounded"))
                {
                    return MaxOccurs.Unbounded;
                }
            }
            // Any value other than "1" or "unbounded", for example "5", is read as None and so is
            // written back with no maxOccurs.
            return MaxOccurs.None;
        }

        #endregion

        #region Searchs
        /// <summary>
        /// Get an Entity inside the db
        /// </summary>
        /// <param name="entName">Entity to search</param>
        /// <returns>entity with the name of the entName</returns>
        private Entity GetEntity(string entName)
        {
            // The name is put inside a quoted literal, so its quotes are doubled first.
            List<Entity> results = this._persistenceManager.Query<Entity>(string.Format(
                "entName = '{0}'", EscapeQueryValue(entName)));
            if (results == null || results.Count == 0)
            {
                // A missing entity is reported in the error list, but a missing fact in GetFact is
                // not.
                this._errorList.Add(new Error(string.Format(
                    PrirenorObjectsErrorMessages.SchemaManager_EntityNodeNotFound, 
                    entName, 
                    this._schemaName)));

                return null;
            }

            // When several rows match, the first one is used.
            return results[0];
        }

        /// <summary>
        /// Get a fact inside the db relating the factName and the entity
        /// </summary>
        /// <param name="entity">Entity to find a fact </param>
        /// <param name="factName">Fact to search</param>
        private Fact GetFact(Entity entity, string factName)
        {
            int entityId = entity.Id;
            List<Fact> results = this._persistenceManager.Query<Fact>(string.Format(
                "factName = '{0}' AND idLeftEntity = {1}",
                EscapeQueryValue(factName),
                entityId));
            if (results == null || results.Count == 0)
            {

                return null;
            }

            return results[0];
        }

        /// <summary>
        /// Get an attribute inside the db relating the attribName and the entity
        /// </summary>
        /// <param name="entity">Entity to find an attrib</param> 
        /// <param name="attribName">Attrib to search</param>
        private Attribute GetAttrib(Entity entity, string attribName)
        {
            int entityId = entity.Id;
            List<Attribute> results = this._persistenceManager.Query<Attribute>(string.Format(
                "attribName = '{0}' AND idEnt = {1}",
                EscapeQueryValue(attribName),
                entityId));
            if (results == null || results.Count == 0)
            {
                this._errorList.Add(new Error(string.Format(
                    PrirenorObjectsErrorMessages.SchemaManager_AttribNodeNotFound,
                    attribName,
                    entity.Name,
                    this._schemaName)));

                return null;
            }

            return results[0];
        }

        /// <summary>
        /// Escapes the single quotes of a value used inside a query literal
        /// </summary>
        /// <param name="value">value to escape</param>
        private static string EscapeQueryValue(string value)
        {
            // Doubles single quotes. Example: O'Brien gives O''Brien.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
        /// <summary>
        /// Gets the string value of a maxOccurs type
        /// </summary>
        /// <param name="maxOccurs">maximun occurs type</param>
        private string GetMaxOccurs(MaxOccurs maxOccurs)
        {
            switch (maxOccurs)
            {
                case MaxOccurs.None:return null;
                case MaxOccurs.Unbounded: return "unbounded";
            }
            // MaxOccurs.One, and any value not listed above, is written as "1".
            return "1";
        }
        #endregion
    }
    #endregion
}
