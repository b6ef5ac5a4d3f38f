/*
 * Keeps a map from element keys to engine Action objects and round-trips it through XML. AddAction
 * and import fill the map, GetAction reads it, and export writes an Actions document with one
 * Element per key that import can read back. On import, an action marked as an extended attribute
 * is relinked to a custom property of the given project, looked up by the Guid held in its
 * content. AddAction replaces any entry whose key has the same Id, so re-adding an element
 * overwrites its action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using Object = System.Object;

namespace PrireNor.PM.BusinessEntities.Actions
{
    /// <summary>
    /// This class is used for holding the engine actions assigned to the BPMN elements.
    /// </summary>
    public class ActionManager
    {
        #region Class Members

        /// <summary>
        /// Backing map. It stays null until the Actions getter or AddAction creates it, and export
        /// and GetAction check it for null directly.
        /// </summary>
        private Dictionary<Object, Action> actions;

        #endregion

        #region Class Properties

        /// <summary>
        /// This is a dictionary which contains the BPMN flow object element as key and the 
        /// engine action as the value.
        /// </summary>
        public Dictionary<Object, Action> Actions
        {
            // Created lazily, so callers of Actions never see null.
            get
            {
                if (this.actions == null)
                {
                    this.actions = new Dictionary<Object, Action>();
                }
                return this.actions;
            }
            set { this.actions = value; }
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// This method add a new Action.
        /// </summary>
        /// <param name="action"></param>
        public void AddAction(Object elementId, Action action)
        {
            // Creates the map here because this method writes to the field directly rather than
            // through Actions.
            if (actions == null)
            {
                actions = new Dictionary<Object, Action>();
            }

            if (elementId != null)
            {
                // Matches by the key's Id, not by reference, so a new key object for the same
                // element replaces the old entry.
                foreach (KeyValuePair<Object, Action> kvp in actions)
                {
                    if (kvp.Key.Id == elementId.Id)
                    {
                        actions.Remove(kvp.Key);
                        // The break is required: continuing to enumerate a Dictionary after Remove
                        // throws InvalidOperationException.
                        break;
                    }
                }

                // Passing a null action therefore just removes the element's existing action.
                if (action != null)
                {    //Dont add the action if it null..
                    actions.Add(elementId, action);
                }
            }
        }

        /// <summary>
        /// Returns the first entry whose key's ToString text equals that of elementId. It returns
        /// null for a null id, an empty map or no match.
        /// </summary>
        public Action GetAction(Object elementId)
        {
            if (elementId != null && actions != null)
            {
                foreach (KeyValuePair<Object, Action> kvp in actions)
                {
                    if (kvp.Key.ToString() == elementId.ToString())
                    {
                        return kvp.Value;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Export engine actions to an xml
        /// </summary>
        /// <returns>The xml document</returns>
        public XmlDocument export()
        {
            try
            {
                if (actions != null)
                {
                    // Builds the XML as text and parses it at the end. An element whose action is
                    // null is written as an empty Element.
                    StringBuilder strBuilder = new StringBuilder();
                    strBuilder.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    strBuilder.Append("<Actions>");
                    foreach (KeyValuePair<Object, Action> kvp in actions)
                    {
                        strBuilder.AppendFormat("<Element id=\"{0}\">", kvp.Key.ToString());
                        Action action = kvp.Value;
                        if (action != null)
                        {
                            // isExtendedAttribute is "Y" when the action has a CustomProperty;
                            // import uses this flag to relink the property by Guid.
                            strBuilder.AppendFormat("<Action type=\"{0}\" isExtendedAttribute=\"{1}\" >", action.Type.ToString(), action.CustomProperty == null ? "N" : "Y");
                            strBuilder.AppendFormat("<Content><![CDATA[{0}]]></Content>", action.Content);
                            strBuilder.AppendFormat("<DisplayName><![CDATA[{0}]]></DisplayName>", action.DisplayName);
                            strBuilder.Append("</Action>");
                        }
                        strBuilder.Append("</Element>");
                    }
                    strBuilder.Append("</Actions>");
                    XmlDocument document = new XmlDocument();
                    // Any text that breaks the XML makes LoadXml throw an XmlException, which
                    // reaches the caller.
                    document.LoadXml(strBuilder.ToString());
                    return document;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void export(String fileName)
        {
            // Nothing is written when the map field is still null.
            XmlDocument document = this.export();
            if (document != null)
            {
                document.Save(fileName);
            }
        }
        /// <summary>
        /// Import action from the file
        /// </summary>
        /// <param name="fileName">File to import from</param>
        public void import(String fileName, Project project)
        {
            try
            {
                // A missing file is ignored silently and the map is left unchanged.
                if (File.Exists(fileName))
                {

                    XmlDocument document = new XmlDocument();
                    // With a null resolver, external DTDs and entities in the file are not
                    // fetched.
                    document.XmlResolver = null;
                    document.Load(fileName);
                    // Get the actions
                    XmlNode actionNode = document.SelectSingleNode("/Actions");
                    // The root must be Actions; any other root throws ApplicationException.
                    if (actionNode == null)
                    {
                        throw (new ApplicationException("Invalid Structure"));
                    }
                    // Get the element ids
                    XmlNodeList elements = actionNode.ChildNodes;
                    foreach (XmlNode node in elements)
                    {
                        // Every child of the root is read as an Element and must carry an id
                        // attribute.
                        Object elementId = new Object(node.Attributes["id"].Value);
                        foreach (XmlNode actionXmlNode in node.ChildNodes)
                        {
                            Action action = new Action();
                            // Enum.Parse throws on a type name that ActionType lacks, which aborts
                            // the whole import.
                            action.Type = (ActionType)Enum.Parse(typeof(ActionType), actionXmlNode.Attributes["type"].Value);
                            foreach (XmlNode subNode in actionXmlNode.ChildNodes)
                            {
                                if (subNode.Name == "Content")
                                {
                                    action.Content = subNode.InnerText;
                                }
                                else if (subNode.Name == "DisplayName")
                                {
                                    action.DisplayName = subNode.InnerText;
                                }
                            }

                            // The attribute must be present on every Action node, or this line
                            // throws.
                            if (actionXmlNode.Attributes["isExtendedAttribute"].Value == "Y" && action.Content != null)
                            {
                                // A content that is not a Guid, or any lookup failure, is
                                // swallowed. The action then keeps the content and display name
                                // read from the file.
                                try
                                {
                                    Guid id = new Guid(action.Content);
                                    action.CustomProperty = project.CustomProperties.getCustomProperty(id);
                                    action.DisplayName = project.CustomProperties.GetCustomPropertyValue(id);
                                }
                                catch (Exception) { }
                            }

                            // Goes through AddAction, so if an Element holds several Action nodes,
                            // only the last one is kept.
                            this.AddAction(elementId, action);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Returns null when the project is null or the id is empty. A non-Guid id makes new Guid
        /// throw FormatException.
        /// </summary>
        private CustomProperty getCustomProperty(String id, Project project)
        {
            if (project != null && !String.IsNullOrEmpty(id))
            {
                CustomPropertyManager customPropertyManager = project.CustomProperties;
                return customPropertyManager.getCustomProperty(new Guid(id));
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
