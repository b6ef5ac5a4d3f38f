using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.User;
using FontStyle = System.Drawing.FontStyle;
using PackageType = PrireNor.PM.BusinessEntities.XPDL22.PackageType;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;
using Category = PrireNor.PM.BusinessEntities.User.Category;
using LockInfo = PrireNor.PM.BusinessEntities.BPMN20.LockInfo;

namespace PrireNor.PM.Persistence.Providers
{
    /// <summary>
    /// Base class for Model Persistence Manager.
    /// </summary>
    public abstract class BasePersistenceManager : ChainPersistenceManager<DiagramModel, DiagramModelV3, ElementType, PrireNor.PM.BusinessEntities.BPMN.ElementType>, IPersistenceManager<DiagramModel, ElementType>
    {
        #region Public methods

        #region Load methods
        /// <summary>
        /// Loads the diagram.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="diagramId">The diagram id.</param>
        /// <returns></returns>
        public abstract Collaboration LoadDiagram(DiagramModel model, Guid diagramId);

        /// <summary>
        /// Loads the diagram.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="diagramFileName">Name of the diagram file, without the trailing .xml</param>
        /// <returns></returns>
        public abstract Collaboration LoadDiagram(DiagramModel model, String diagramFileName);

        /// <summary>
        /// Loads the diagram lock info.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="diagramId">The diagram id.</param>
        public abstract LockInfo LoadDiagramLockInfo(DiagramModel model, Guid diagramId);

        /// <summary>
        /// Loads the extended attribute.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="extendedAttributeId">The extended attribute id.</param>
        /// <returns></returns>
        public abstract ExtendedAttribute<ElementType> LoadExtendedAttribute(DiagramModel model,
            Guid extendedAttributeId);

        /// <summary>
        /// Loads the extended attribute order.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="elementTypeItem">The element type item.</param>
        /// <returns></returns>
        public abstract ExtendedAttributeOrder<ElementType> LoadExtendedAttributeOrder(DiagramModel model,
            AttributeElementTypeItem<ElementType> elementTypeItem);

        /// <summary>
        /// Loads the extended attributes.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public abstract ExtendedAttributeCollection<ElementType> LoadExtendedAttributes(DiagramModel model);

        /// <summary>
        /// Loads the resources.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public abstract List<Resource> LoadResources(DiagramModel model);

        /// <summary>
        /// Loads the categories.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public abstract List<Category> LoadCategories(DiagramModel model);

        /// <summary>
        /// Loads information about an specific <see cref="User"/>.
        /// </summary>
        /// <param name="model">The <see cref="DiagramModel"/> containing the specific <see cref="User"/>.</param>
        /// <param name="userName">Name of the <see cref="User"/> to get the information.</param>
        /// <returns>Information for the specified <see cref="User"/>.</returns>
        public abstract UserInfo LoadUserInfo(DiagramModel model, string userName);

        /// <summary>
        /// Loads the comments for the given model. Specifically
        /// the comments will be loaded for the user holded by the
        /// <see cref="DiagramModel.Login"/> property.
        /// </summary>
        /// <param name="model">The <see cref="DiagramModel"/> displaying comments document.</param>
        public abstract void LoadComments(DiagramModel model);

        /// <summary>
        /// Loads the comments for the given model specifying
        /// a specific <see cref="User"/> whose comments shall
        /// be retrieved..
        /// </summary>
        /// <param name="model">The <see cref="DiagramModel"/> displaying comments document.</param>
        /// <param name="userName">Name of the user to load the comments for.</param>
        /// <returns>The loaded comments for the user specified.</returns>
        public abstract CommentCollection LoadComments(DiagramModel model, string userName);
        #endregion

        #region Persist methods
        /// <summary>
        /// Persists the comments.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistComments(DiagramModel model);

        /// <summary>
        /// Persists the comments.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="userName">Name of the user.</param>
        public abstract void PersistComments(DiagramModel model, String userName);

        /// <summary>
        /// Persists the curtom artifact type.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="customArtifact">The custom artifact.</param>
        public abstract void PersistCurtomArtifactType(DiagramModel model, CustomArtifactType customArtifact);

        /// <summary>
        /// Persists the diagram.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="diagram">The diagram.</param>
        public abstract void PersistDiagram(DiagramModel model, Collaboration diagram);

        /// <summary>
        /// Persists the diagram lock info.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="diagram">The diagram.</param>
        public abstract void PersistDiagramLockInfo(DiagramModel model, Collaboration diagram);

        /// <summary>
        /// Persists the documentation settings.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistDocumentationSettings(DiagramModel model);

        /// <summary>
        /// Persists the extended attribute.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="attribute">The attribute.</param>
        public abstract void PersistExtendedAttribute(DiagramModel model,
            ExtendedAttribute<ElementType> attribute);

        /// <summary>
        /// Persists the extended attribute order.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="extendedAttributeOrder">The extended attribute order.</param>
        public abstract void PersistExtendedAttributeOrder(DiagramModel model,
            ExtendedAttributeOrder<ElementType> extendedAttributeOrder);

        /// <summary>
        /// Persists the extended attributes.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistExtendedAttributes(DiagramModel model);

        /// <summary>
        /// Persists the performers.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistPerformers(DiagramModel model);

        /// <summary>
        /// Persists the categories.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistCategories(DiagramModel model);

        /// <summary>
        /// Persists the printing preferences.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistPrintingPreferences(DiagramModel model);

        /// <summary>
        /// Persists the user info.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistUserInfo(DiagramModel model);

        /// <summary>
        /// Persists the user preferences.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistUserPreferences(DiagramModel model);


        /// <summary>
        /// Persists the model info.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void PersistModelInfo(DiagramModel model);
        #endregion

        #region Remove Methods

        /// <summary>
        /// Removes the diagram.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="diagramId">The diagram id.</param>
        public abstract void RemoveDiagram(DiagramModel model, Guid diagramId);

        /// <summary>
        /// Removes the extended attribute.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="attributeId">The attribute id.</param>
        public abstract void RemoveExtendedAttribute(DiagramModel model, Guid attributeId);
        #endregion

        #region Xml Methods

        /// <summary>
        /// Deserializes the XPDL package from XML.
        /// </summary>
        /// <param name="xmlContent">Content of the XML.</param>
        /// <returns></returns>
        public virtual PackageType DeserializeXpdlPackageFromXml(StringBuilder xmlContent)
        {
            // The method returns null when xmlContent is null. Deserialization errors propagate to
            // the caller.
            PackageType result = null;
            try
            {
                if (xmlContent != null)
                {
                    // The namespace declarations of the XPDL 2.0 alpha and 2.1 documents are
                    // stripped, so the serializer, which has no namespace, can read them into
                    // PackageType. Note that xmlContent is modified in place.
                    xmlContent.Replace("xmlns=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");
                    xmlContent.Replace("xmlns:xpdl2=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");
                    xmlContent.Replace("xmlns:xpdl=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");

                    xmlContent.Replace("xmlns=\"http://www.wfmc.org/2008/XPDL2.1\"", "");
                    xmlContent.Replace("xmlns:xpdl2=\"http://www.wfmc.org/2008/XPDL2.1\"", "");
                    xmlContent.Replace("xmlns:xpdl=\"http://www.wfmc.org/2008/XPDL2.1\"", "");

                    // Element prefixes are removed so that the names match after the namespaces
                    // are gone. Only the xpdl2 and xpdl prefixes are handled.
                    xmlContent.Replace("<xpdl2:", "<");
                    xmlContent.Replace("</xpdl2:", "</");
                    xmlContent.Replace("<xpdl:", "<");
                    xmlContent.Replace("</xpdl:", "</");

                    // An IsArray value of "FALSE" is rewritten as "0", which XmlSerializer can
                    // parse as a boolean.
                    xmlContent.Replace("IsArray=\"FALSE\"", "IsArray=\"0\"");

                    // The text is re-encoded as UTF-8 bytes. An encoding attribute in the XML
                    // declaration can still affect how the reader decodes them.
                    byte[] xmlContentByte = Encoding.UTF8.GetBytes(xmlContent.ToString());
                    using (var memoryStream = new MemoryStream(xmlContentByte))
                    {
                        // Setting XmlResolver to null stops the reader from resolving external
                        // DTDs and entities.
                        XmlReader reader = new XmlTextReader(memoryStream) { XmlResolver = null };

                        XmlSerializer serializer = new XmlSerializer(typeof(PackageType));
                        result =
                            (PackageType) serializer.Deserialize(reader);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
        #endregion


        #endregion

        #region Methods

        /// <summary>
        /// Gets an instance of a font.
        /// </summary>
        /// <param name="name">Name of the font.</param>
        /// <param name="size">The size of the font.</param>
        /// <param name="italic">if set to <c>true</c> [italic].</param>
        /// <param name="bold">if set to <c>true</c> [bold].</param>
        /// <param name="strikeout">if set to <c>true</c> [strikeout].</param>
        /// <param name="underline">if set to <c>true</c> [underline].</param>
        /// <returns>An instance of a font.</returns>
        protected Font GetFont(string name, float size, bool italic, bool bold, bool strikeout, bool underline)
        {
            // Any failure, such as a font family that is not installed, is swallowed, and the
            // method returns null. Callers must handle a null font.
            try
            {
                var fontStyle = FontStyle.Regular;
                var fStyle = FontStyle.Regular;
                bool isItalic = false;
                bool isBold = false;
                bool isStrikeout = false;
                bool isUnderline = false;
                using (var fontFamily = new FontFamily(name))
                {
                    // If the family supports Regular, the requested flags are combined, for
                    // example bold and italic gives Bold | Italic.
                    if (fontFamily.IsStyleAvailable(FontStyle.Regular))
                    {
                        if (bold)
                        {
                            fStyle = FontStyle.Bold;
                            fontStyle |= fStyle;
                        }
                        if (italic)
                        {
                            fStyle = FontStyle.Italic;
                            fontStyle |= fStyle;
                        }
                        if (strikeout)
                        {
                            fStyle = FontStyle.Strikeout;
                            fontStyle |= fStyle;
                        }
                        if (underline)
                        {
                            fStyle = FontStyle.Underline;
                            fontStyle |= fStyle;
                        }
                    }
                    else
                    {
                        // For families without Regular, each style the family offers is applied
                        // whether or not it was requested, and each requested style is added as
                        // well. A family that only has Bold therefore always yields a bold font.
                        isBold = fontFamily.IsStyleAvailable(FontStyle.Bold);
                        isItalic = fontFamily.IsStyleAvailable(FontStyle.Italic);
                        isStrikeout = fontFamily.IsStyleAvailable(FontStyle.Strikeout);
                        isUnderline = fontFamily.IsStyleAvailable(FontStyle.Underline);
                        if (isBold)
                        {
                            fontStyle = FontStyle.Bold;
                        }
                        else if (bold)
                        {
                            fontStyle = FontStyle.Bold;
                        }

                        if (isItalic)
                        {
                            fontStyle |= FontStyle.Italic;
                        }
                        else if (italic)
                        {
                            fontStyle |= FontStyle.Italic;
                        }

                        if (isStrikeout)
                        {
                            fontStyle |= FontStyle.Strikeout;
                        }
                        else if (strikeout)
                        {
                            fontStyle |= FontStyle.Strikeout;
                        }

                        if (isUnderline)
                        {
                            fontStyle |= FontStyle.Underline;
                        }
                        else if (underline)
                        {
                            fontStyle |= FontStyle.Underline;
                        }
                    }
                    // The Font is built from the name rather than the family object, so disposing
                    // fontFamily does not affect the returned font.
                    return new Font(name, size, fontStyle);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Gets an String representation of a XmlDocument.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <returns>An String representation of a XmlDocument.</returns>
        protected string GetXmlString(XmlDocument xmlDocument)
        {
            // The method returns an empty string, not null, when xmlDocument is null.
            string resultXmlString = string.Empty;
            if (xmlDocument != null)
            {
                using (var sw = new StringWriter())
                {
                    var xmlTextWriter = new XmlTextWriter(sw);
                    xmlDocument.WriteTo(xmlTextWriter);
                    resultXmlString = sw.ToString();
                }
            }
            return resultXmlString;
        }

        /// <summary>
        /// Replaces the char label to xml label.
        /// </summary>
        /// <param name="input">The string with the value.</param>
        /// <returns>The a string represention of valid value for an XML label.
        /// </returns>
        protected string ReplaceCharToXml(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // The ampersand must be escaped first. Otherwise the ampersands produced by the
                // later replacements would be escaped twice, for example "<" would become
                // "&amp;lt;".
                char item1 = '&';
                input = input.Replace(item1.ToString(), "&amp;");
                item1 = '"';
                input = input.Replace(item1.ToString(), "&quot;");
                item1 = char.Parse("'");
                input = input.Replace(item1.ToString(), "&#39;");
                item1 = '<';
                input = input.Replace(item1.ToString(), "&lt;");
                item1 = '>';
                input = input.Replace(item1.ToString(), "&gt;");
            }
            return input;
        }

        /// <summary>
        /// Replaces the xml label to char label.
        /// </summary>
        /// <param name="input">The string with the value.</param>
        /// <returns>The a string represention of valid value for an string value.</returns>
        protected string ReplaceXmlToString(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // The ampersand is unescaped first, so "&amp;lt;" becomes "&lt;" and then "<".
                // This is not an exact inverse of ReplaceCharToXml for text that contains
                // entity-like sequences.
                char item1 = '&';
                input = input.Replace("&amp;", item1.ToString());
                item1 = '"';
                input = input.Replace("&quot;", item1.ToString());
                item1 = char.Parse("'");
                input = input.Replace("&#39;", item1.ToString());
                item1 = '<';
                input = input.Replace("&lt;", item1.ToString());
                item1 = '>';
                input = input.Replace("&gt;", item1.ToString());
            }
            return input;
        }

        /// <summary>
        /// Byte arrays to file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="byteArray">The byte array.</param>
        protected void ByteArrayToFile(string fileName, byte[] byteArray)
        {
            // FileMode.Create truncates an existing file. When byteArray is null, the result is an
            // empty file.
            var outputStream =
                new FileStream(fileName, FileMode.Create, FileAccess.Write);
            try
            {
                if (byteArray != null)
                {
                    outputStream.Write(byteArray, 0, byteArray.Length);
                }
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                // The stream is closed on every path, including a failed write.
                outputStream.Close();
            }
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        protected byte[] ReadFile(string fileName)
        {
            byte[] data;
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // The cast limits the readable file size to int.MaxValue bytes.
                int Length = (int)stream.Length;
                data = new byte[Length];
                int bytesRead;
                int index = 0;
                // Read may return fewer bytes than requested, so the loop continues until it
                // returns zero. If the file shrinks while it is being read, the end of data is
                // left as zeros.
                while ((bytesRead = stream.Read(data, index, Length - index)) > 0)
                {
                    index += bytesRead;
                }
            }
            return data;
        }
        #endregion
    }
}
