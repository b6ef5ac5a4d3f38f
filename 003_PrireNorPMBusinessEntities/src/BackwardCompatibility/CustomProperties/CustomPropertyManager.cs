/*
 * Holds custom property definitions grouped by element type, together with per-element property
 * values, and moves them to and from XML. Definitions arrive through AddElement or the import
 * methods; imports choose between XmlSerializer deserialization and a node-by-node walk of an
 * older layout, based on a version or on whether deserialization fails, and both routes end in
 * ImportPropertyDefinitions, which merges into or replaces the current definitions. Lookups search
 * the definitions for a property by id, including columns of table-type properties, and read
 * values by element id and property id. Exports serialize either collection with XmlSerializer
 * into a file or an XmlDocument.
 */
namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using PrireNor.PM.BusinessEntities.BPMN;

    /// <summary>
    /// This is an organizer element
    /// </summary>
    [Serializable]
    public class CustomPropertyManager : ICloneable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPropertyManager"/> class.
        /// </summary>
        public CustomPropertyManager()
        {
            // Both collections start empty and their setters are private, so callers change their
            // contents but cannot replace them; within this class only Clone assigns a new
            // definitions collection, on the copy.
            this.PropertyDefinitions = new ElementPropertyDefinitionCollection();
            this.PropertyValues = new ElementPropertyValuesCollection();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the Extended attributes definition collection.
        /// </summary>
        /// <value>
        /// The Extended attributes definition collection.
        /// </value>
        public ElementPropertyDefinitionCollection PropertyDefinitions { get; private set; }

        /// <summary>
        /// Gets or sets the Extended attributes values collection.
        /// </summary>
        /// <value>
        /// The Extended attributes definition collection.
        /// </value>
        public ElementPropertyValuesCollection PropertyValues { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds the element.
        /// </summary>
        /// <param name="newElement">The new element.</param>
        public void AddElement(ElementPropertyDefinition newElement)
        {
            // Looks up the existing definition for the same ElementType; a null result is treated
            // as no definition for that type yet.
            ElementPropertyDefinition element = this.PropertyDefinitions[newElement.ElementType];

            if (element != null)
            {
                // Merge: each incoming property is added only when ExistCustomPropertyByName
                // reports no match in the existing definition; matching ones are left as they
                // were, not updated, and added ones are the incoming objects themselves.
                foreach (CustomProperty customProperty in newElement.CustomProperties)
                {
                    if (!element.ExistCustomPropertyByName(customProperty))
                    {
                        element.CustomProperties.Add(customProperty);
                    }
                }
            }
            else
            {
                // No definition for this type yet, so the incoming definition object is added as
                // is.
                this.PropertyDefinitions.Add(newElement);
            }
        }

        /// <summary>
        /// Checks if an element definition exists in the customPropertyManager.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// True if exist the CustomProperty
        /// </returns>
        public bool ExistElementType(ElementType type)
        {
            // Linear scan; the first definition with a matching ElementType ends the search.
            foreach (ElementPropertyDefinition elementPropertyDefinition in this.PropertyDefinitions)
            {
                if (elementPropertyDefinition.ElementType == type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exports the property definitions file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void ExportPropertyDefinitionsFile(string fileName)
        {
            // Builds the same document ExportPropertyDefinitionsXml returns and writes it to
            // fileName with XmlDocument.Save.
            XmlDocument doc = this.ExportPropertyDefinitionsXml();

            doc.Save(fileName);
        }

        /// <summary>
        /// Exports the property definitions to XML.
        /// </summary>
        /// <returns>XML document</returns>
        public XmlDocument ExportPropertyDefinitionsXml()
        {
            XmlDocument doc = new XmlDocument();
            MemoryStream stream = null;

            try
            {
                stream = new MemoryStream();
                XmlSerializer serializer = new XmlSerializer(typeof(ElementPropertyDefinitionCollection));
                serializer.Serialize(stream, this.PropertyDefinitions);
                // Serialization leaves the position at the end; rewinding lets the reader see the
                // whole XML text.
                stream.Seek(0, SeekOrigin.Begin);

                using (StreamReader reader = new StreamReader(stream))
                {
                    // From here the reader owns the stream and disposes it when the using block
                    // ends; clearing the local keeps the finally block from disposing it again,
                    // while a failure before this point still leaves the finally block to dispose
                    // it.
                    stream = null;
                    doc.LoadXml(reader.ReadToEnd());
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }

            return doc;
        }

        /// <summary>
        /// Exports the propert values to a file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void ExportPropertyValuesFile(string fileName)
        {
            // Passing false for append overwrites any existing file instead of adding to its end.
            using (StreamWriter fileWriter = new StreamWriter(fileName, false))
            {
                XmlSerializer serializer =
                    new XmlSerializer(
                        typeof(ElementPropertyValuesCollection));
                // Values are serialized straight to the file, whereas definitions go through an
                // XmlDocument first.
                serializer.Serialize(fileWriter, this.PropertyValues);
            }
        }

        /// <summary>
        /// Exports the propert values to a XML.
        /// </summary>
        /// <returns>XML Document</returns>
        public XmlDocument ExportPropertyValuesXml()
        {
            XmlDocument doc = new XmlDocument();
            MemoryStream stream = null;

            try
            {
                stream = new MemoryStream();
                XmlSerializer serializer = new XmlSerializer(typeof(ElementPropertyValuesCollection));
                serializer.Serialize(stream, this.PropertyValues);
                stream.Seek(0, SeekOrigin.Begin);

                using (StreamReader reader = new StreamReader(stream))
                {
                    // Same ownership hand-off as in ExportPropertyDefinitionsXml: the reader now
                    // disposes the stream, and finally skips it.
                    stream = null;
                    doc.LoadXml(reader.ReadToEnd());
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }

            return doc;
        }

        /// <summary>
        /// Gets the custom property based in its id
        /// </summary>
        /// <param name="customPropertyId">Custom Property id</param>
        /// <returns>CustomProperty object</returns>
        public CustomProperty GetCustomProperty(Guid customPropertyId)
        {
            // Null comes back when no definition holds the id, either directly or as a table
            // column.
            CustomProperty customProperty = null;

            foreach (ElementPropertyDefinition propertyDefinition in this.PropertyDefinitions)
            {
                // Direct properties of the definition are checked first; a null result means the
                // id is not among them.
                customProperty = propertyDefinition.CustomProperties[customPropertyId];
                if (customProperty != null)
                {
                    return customProperty;
                }

                // Try to get it from the table columns
                foreach (CustomProperty customProp in
                    propertyDefinition.CustomProperties)
                {
                    // Only Table-type properties are searched for columns, and a column match
                    // returns that column's CustomProperty itself.
                    if (customProp.CustomPropertyType == CustomPropertyType.Table)
                    {
                        customProperty = customProp.TableColumns[customPropertyId];
                        if (customProperty != null)
                        {
                            return customProperty;
                        }
                    }
                }
            }

            // Reached only after every search came back null, so this returns null.
            return customProperty;
        }

        /// <summary>
        /// Gets a specific custom property value by element and custom property id
        /// </summary>
        /// <param name="elementId">Element Id</param>
        /// <param name="customPropertyId">Custom Property Id</param>
        /// <returns>CustomPropertyValue object</returns>
        public CustomPropertyValue GetCustomPropertyValue(Guid elementId, Guid customPropertyId)
        {
            // PropertyValues is looked up by element id; a null result means no values are stored
            // for that element.
            ElementPropertyValues elements = this.PropertyValues[elementId];

            if (elements != null)
            {
                return elements.Values[customPropertyId];
            }

            return null;
        }

        /// <summary>
        /// Returns the Content of the matching value, or an empty string when either the element or
        /// the property value is missing, so callers need not check for null.
        /// </summary>
        public string GetCustomPropertyValueContent(Guid elementId, Guid customPropertyId)
        {
            CustomPropertyValue value = this.GetCustomPropertyValue(elementId, customPropertyId);
            if (value != null)
            {
                return value.Content;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the element from a list, based in its type
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// The ElementDefinition found
        /// </returns>
        public ElementPropertyDefinition GetElement(ElementType type)
        {
            // Returns the first definition with the given type, or null when there is none; the
            // same scan as ExistElementType.
            foreach (ElementPropertyDefinition definition in this.PropertyDefinitions)
            {
                if (definition.ElementType == type)
                {
                    return definition;
                }
            }

            return null;
        }

        /// <summary>
        /// Imports the property definitions.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="append">If set to true, the method will append the element properties</param>
        public void ImportPropertyDefinitions(ElementPropertyDefinitionCollection elements, bool append)
        {
            // Append mode merges into the current definitions; otherwise the incoming collection
            // replaces them.
            if (append)
            {
                bool found;
                foreach (ElementPropertyDefinition element in elements)
                {
                    found = false;
                    // Every current definition with the same ElementType is updated, not only the
                    // first, since this loop does not stop after a match.
                    foreach (ElementPropertyDefinition definition in this.PropertyDefinitions)
                    {
                        if (definition.ElementType == element.ElementType)
                        {
                            foreach (CustomProperty customProperty in element.CustomProperties)
                            {
                                CustomProperty oldProperty = null;
                                // Properties tied to a custom artifact type are matched by both id
                                // and that type id; others by id alone.
                                if (customProperty.CustomArtifactTypeId != null)
                                {
                                    oldProperty = definition.CustomProperties.GetCustomProperty(customProperty.Id, customProperty.CustomArtifactTypeId.Value);
                                }
                                else
                                {
                                    oldProperty = definition.CustomProperties[customProperty.Id];
                                }

                                if (oldProperty != null)
                                {
                                    // An existing property keeps its identity; only name,
                                    // description, type and options are overwritten, the options
                                    // list being emptied and refilled from the incoming one.
                                    oldProperty.Name = customProperty.Name;
                                    oldProperty.Description = customProperty.Description;
                                    oldProperty.CustomPropertyType = customProperty.CustomPropertyType;
                                    oldProperty.Options.Clear();
                                    oldProperty.Options.AddRange(customProperty.Options);
                                }
                                else
                                {
                                    // A property with an id not yet present is added using the
                                    // incoming object.
                                    definition.CustomProperties.Add(customProperty);
                                }
                            }

                            found = true;
                        }
                    }

                    // No current definition for this element type, so the whole incoming
                    // definition is added.
                    if (!found)
                    {
                        this.PropertyDefinitions.Add(element);
                    }
                }
            }
            else if (elements.Count > 0)
            {
                // Replace mode acts only on a non-empty collection: importing zero definitions
                // leaves the current ones untouched.
                this.PropertyDefinitions.Clear();
                this.PropertyDefinitions.AddRange(elements);
            }
        }

        /// <summary>
        /// Imports the property definitions file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="append">
        /// If set to true, the method will append to the current element collection.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        public void ImportPropertyDefinitionsFile(string fileName, bool append, Version version)
        {
            if (File.Exists(fileName))
            {
                if (version > new Version("1.6.0.2"))
                {
                    this.ImportDefinitionsFileImplementation(fileName, append);
                }
                else
                {
                    this.ImportDefinitionsFileVersion1602Format(fileName, append);
                }
            }
            else
            {
                // A missing file is reported to the caller instead of importing nothing.
                throw new FileNotFoundException("Extended attributed definition file not found");
            }
        }

        /// <summary>
        /// Imports the property definitions XML.
        /// </summary>
        /// <param name="xmlDocument">
        /// The XML document.
        /// </param>
        /// <param name="append">
        /// If set to true, the method will append to the current element collection.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        public void ImportPropertyDefinitionsXml(XmlDocument xmlDocument, bool append, Version version)
        {
            // Same version split as the file import, applied to an already loaded document.
            if (version > new Version("1.6.0.2"))
            {
                this.ImportDefinitionsXmlImplementation(xmlDocument, append);
            }
            else
            {
                this.ImportDefinitionsXmlVersion1602Format(xmlDocument, append);
            }
        }

        /// <summary>
        /// Imports without a known version: tries the serializer layout first and falls back to the
        /// older layout when deserialization throws InvalidOperationException, which XmlSerializer
        /// raises on XML it cannot read.
        /// </summary>
        public void TryImportPropertyDefinitionsFile(string fileName, bool append)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    this.ImportDefinitionsFileImplementation(fileName, append);
                }
                else
                {
                    // This FileNotFoundException is not an InvalidOperationException, so it passes
                    // the catch below and reaches the caller.
                    throw new FileNotFoundException("Extended attributed definition file not found");
                }
            }
            catch (InvalidOperationException)
            {
                // The fallback reloads the file from disk and parses it in the older layout; a
                // failure there propagates to the caller.
                this.ImportDefinitionsFileVersion1602Format(fileName, append);
            }
        }

        #endregion

        #region Private methods

    /// <summary>
    /// Imports the definitions file implementation.
    /// </summary>
    /// <param name="fileName">
    /// Name of the file.
    /// </param>
    /// <param name="append">
    /// if set to <c>true</c> [append].
    /// </param>
        private void ImportDefinitionsFileImplementation(string fileName, bool append)
        {
            Stream reader = null;
            try
            {
                // FileShare.Read lets other readers open the file at the same time while keeping
                // writers out.
                reader = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                using (XmlTextReader xmlReader = new XmlTextReader(reader))
                {
                    // The XmlTextReader now owns the file stream and closes it on dispose;
                    // clearing the local prevents a second dispose in finally.
                    reader = null;
                    // A null resolver stops the reader from resolving external resources, such as
                    // DTDs or entities, referenced by the file.
                    xmlReader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(ElementPropertyDefinitionCollection));
                    ElementPropertyDefinitionCollection definitionCollection = (ElementPropertyDefinitionCollection)serializer.Deserialize(xmlReader);
                    // Duplicates inside the incoming definitions are removed before they are
                    // merged or used as replacements.
                    this.RemoveDuplicatedProperties(definitionCollection);
                    this.ImportPropertyDefinitions(definitionCollection, append);
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }

    /// <summary>
    /// Imports the definitions file version 1602 format.
    /// </summary>
    /// <param name="fileName">
    /// Name of the file.
    /// </param>
    /// <param name="append">
    /// if set to <c>true</c> [append].
    /// </param>
        private void ImportDefinitionsFileVersion1602Format(string fileName, bool append)
        {
            // The whole file is loaded into an XmlDocument, with no resolver for external
            // references, before the older-layout walk.
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(fileName);
            this.ImportDefinitionsXmlVersion1602Format(document, append);
        }

        /// <summary>
        /// Imports the definitions XML implementation.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="append">if set to <c>true</c> [append].</param>
        private void ImportDefinitionsXmlImplementation(XmlDocument xmlDocument, bool append)
        {
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream();
                // The document is written to memory and rewound so XmlSerializer can read it as a
                // stream, the same path the file import takes.
                xmlDocument.Save(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);
                using (XmlTextReader xmlReader = new XmlTextReader(memoryStream))
                {
                    // Ownership of the memory stream passes to the reader here, as in
                    // ImportDefinitionsFileImplementation.
                    memoryStream = null;
                    xmlReader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(ElementPropertyDefinitionCollection));
                    ElementPropertyDefinitionCollection definitionCollection = (ElementPropertyDefinitionCollection)serializer.Deserialize(xmlReader);
                    this.RemoveDuplicatedProperties(definitionCollection);
                    this.ImportPropertyDefinitions(definitionCollection, append);
                }
            }
            finally
            {
                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Imports the definitions XML version1602 format.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="append">if set to <c>true</c> [append].</param>
        private void ImportDefinitionsXmlVersion1602Format(XmlDocument xmlDocument, bool append)
        {
            ElementPropertyDefinitionCollection definitionCollection = new ElementPropertyDefinitionCollection();
            // The older layout has a CustomPropertyManager root; without it the document is
            // rejected with an ApplicationException.
            XmlNode root = xmlDocument.SelectSingleNode("/CustomPropertyManager");

            if (root == null)
            {
                throw new ApplicationException();
            }

            XmlNodeList elementNodes = root.ChildNodes;
            foreach (XmlNode elementNode in elementNodes)
            {
                // Get element type
                ElementPropertyDefinition element =
                    new ElementPropertyDefinition();
                // Each child of the root is one element; its type attribute must hold an
                // ElementType name, since Enum.Parse throws on any other text.
                element.ElementType =
                    (ElementType)Enum.Parse(
                        typeof(ElementType),
                        elementNode.Attributes["type"].Value);
 
                // Process attributes for the element
                // Get the Properties node
                XmlNodeList properties =
                    elementNode.ChildNodes[0].ChildNodes;
                // The first child of the element node holds the property nodes, each turned into
                // one CustomProperty.
                foreach (XmlNode propertyNode in properties)
                {
                    CustomProperty customProperty = new CustomProperty();

                    // The id attribute must be a Guid string; the Guid constructor throws on any
                    // other format.
                    customProperty.Id = new Guid(propertyNode.Attributes["id"].Value);

                    // Name and description may be attributes or, when the attribute is absent, the
                    // text of the property node's first and second child respectively.
                    if (propertyNode.Attributes["name"] == null)
                    {
                        customProperty.Name =
                            propertyNode.ChildNodes[0].FirstChild.Value;
                    }
                    else
                    {
                        customProperty.Name =
                            propertyNode.Attributes["name"].Value;
                    }

                    if (propertyNode.Attributes["description"] == null)
                    {
                        customProperty.Description =
                            propertyNode.ChildNodes[1].FirstChild.Value;
                    }
                    else
                    {
                        customProperty.Description =
                            propertyNode.Attributes["description"].Value;
                    }

                    // The type text goes through ProcessPropertyType, so an unknown type becomes
                    // LongText rather than failing.
                    customProperty.CustomPropertyType =
                        this.ProcessPropertyType(
                            propertyNode.Attributes["type"].Value);

                    // Options are optional; each child of an Options node contributes its inner
                    // text as one option, in document order.
                    XmlNode optionsNode = propertyNode.SelectSingleNode("Options");
                    if (optionsNode != null)
                    {
                        foreach (XmlNode optionNode in optionsNode.ChildNodes)
                        {
                            customProperty.Options.Add(optionNode.InnerText);
                        }
                    }

                    element.CustomProperties.Add(customProperty);
                }

                definitionCollection.Add(element);
            }

            // The parsed definitions go through the same merge or replace step as the serializer
            // path, without the duplicate removal that path applies.
            this.ImportPropertyDefinitions(definitionCollection, append);
        }

        /// <summary>
        /// Processes the type of the property.
        /// </summary>
        /// <param name="typeAsString">The type as string.</param>
        /// <returns>CustomPropertyType value</returns>
        private CustomPropertyType ProcessPropertyType(string typeAsString)
        {
            // Maps the older layout's type names to CustomPropertyType; the comparison is
            // case-sensitive.
            switch (typeAsString)
            {
                case "LongText":
                    return CustomPropertyType.LongText;
                case "Text":
                    return CustomPropertyType.Text;
                case "Image":
                    return CustomPropertyType.Image;
                case "Date":
                    return CustomPropertyType.Date;
                case "Number":
                    return CustomPropertyType.Number;
                case "Check":
                    return CustomPropertyType.Check;
                case "Combo":
                    return CustomPropertyType.Combo;
                case "Radio":
                    return CustomPropertyType.Radio;
                case "FileLinked":
                    return CustomPropertyType.FileLinked;
                case "FileEmbedded":
                    return CustomPropertyType.FileEmbedded;
                // The older name File is read as FileEmbedded.
                case "File":
                    return CustomPropertyType.FileEmbedded;
                case "Link":
                    return CustomPropertyType.Link;
                default:
                    // Any unrecognised name, such as lowercase text, falls back to LongText.
                    return CustomPropertyType.LongText;
            }
        }

        /// <summary>
        /// Removes the duplicated properties.
        /// </summary>
        /// <param name="propertyDefinitions">The property definitions.</param>
        private void RemoveDuplicatedProperties(ElementPropertyDefinitionCollection propertyDefinitions)
        {
            int i;
            CustomProperty value;
            int j;
            CustomProperty value2;
            // Within each definition, every property is compared with each one after it, and later
            // ones that CompareTo reports equal are removed, so the first occurrence survives.
            foreach (ElementPropertyDefinition def in propertyDefinitions)
            {
                for (i = 0; i < def.CustomProperties.Count; i++)
                {
                    value = def.CustomProperties[i];

                    for (j = i + 1; j < def.CustomProperties.Count; j++)
                    {
                        value2 = def.CustomProperties[j];
                        if (value.CompareTo(value2) == 0)
                        {
                            def.CustomProperties.Remove(value2);
                            // Removal shifts the following items down by one; stepping j back
                            // makes the loop re-check the item that moved into position j.
                            // Example: for [A, B, A2, A3] with A2 and A3 equal to A, removing A2
                            // at j = 2 puts A3 at index 2, and j-- then j++ checks it next.
                            j--;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns a new manager whose definitions come from the collection's own Clone; the copy's
        /// values collection is the empty one its constructor created.
        /// </summary>
        public object Clone()
        {
            CustomPropertyManager cm = new CustomPropertyManager();
            // Assigning through the private setter replaces the empty definitions collection the
            // constructor created.
            cm.PropertyDefinitions = (ElementPropertyDefinitionCollection)this.PropertyDefinitions.Clone();

            return cm;
        } 
    }
}
