/*
 * Keeps at most one Action per element Guid in a dictionary and carries that dictionary to and
 * from a small XML format. The dictionary stays null until the Actions getter or AddAction creates
 * it, and ExportXml uses that null to return no document. AddAction is the write path Import uses:
 * a non-null action adds or replaces the entry for its element, and a null one removes it.
 * ExportXml builds the XML as text and parses it, Export saves the result to a file, and Import
 * reads such a file back, resolving extended-attribute actions through the given Project.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using PrireNor.PM.BusinessEntities.Actions;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.Actions
{
    /// <summary>
    /// Administra las acciones de los elementos.
    /// </summary>
    public class ActionManager
    {
        #region Properties

        #region Actions
        /// <summary>
        /// Created lazily. While it is null, GetAction and ExportXml both return null, whereas an
        /// empty dictionary still exports an empty Actions element.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Guid, Action> _actions;

        /// <summary>
        /// Recupera las acciones asociadas a un objeto determinado.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, Action> Actions
        {
            // Creates the dictionary on first read. Callers always get a live collection they can
            // change directly, which bypasses the replace and remove rules of AddAction.
            get
            {
                if (this._actions == null)
                {
                    this._actions = new Dictionary<Guid, Action>();
                }
                return this._actions;
            }
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Agrega una acción al diccionario de acciones.
        /// </summary>
        /// <param name="elementId">Identificador del elemento.</param>
        /// <param name="action">Acción del objeto.</param>
        public void AddAction(Guid elementId, Action action)
        {
            //Control de creación del diccionario
            if (this._actions == null)
            {
                this._actions = new Dictionary<Guid, Action>();
            }

            //Solo se adicionan acciones.
            if (action != null)
            {
                //Control para agregar la acción
                bool actionFound = false;
                // A linear scan for an equal key; a match is overwritten in place. Example:
                // AddAction(g, a1) followed by AddAction(g, a2) leaves a single entry, g → a2.
                foreach (var element in _actions)
                {
                    if (element.Key.CompareTo(elementId) == 0)
                    {
                        this._actions[elementId] = action;
                        actionFound = true;
                        // Leaving the loop right after the write matters, because a Dictionary
                        // enumerator can throw if enumeration goes on after the dictionary was
                        // changed.
                        break;
                    }
                }

                //Control para agregar un nuevo item
                if (!actionFound)
                {
                    this._actions.Add(elementId, action);
                }
            }
            else if (action == null && this._actions.ContainsKey(elementId))
            {
                Action actionDelete = this._actions[elementId];
                if (actionDelete != null)
                {
                    this._actions.Remove(elementId);
                }
            }
        }

        /// <summary>
        /// Exporta la información de las acciones a un archivo XML.
        /// </summary>
        /// <param name="fileName">Nombre del archivo que se genera.</param>
        public void Export(string fileName)
        {
            // ExportXml returns null only when the dictionary was never created; in that case
            // nothing is written and any existing file is left as it was.
            XmlDocument actionsDocument = this.ExportXml();

            //Grabar información a archivo
            if (actionsDocument != null)
            {
                actionsDocument.Save(fileName);
            }
        }

        /// <summary>
        /// Exporta la información de las acciones y retorna los nodos XML de dicha información.
        /// </summary>
        /// <returns>Documento de acciones.</returns>
        public XmlDocument ExportXml()
        {
            XmlDocument actionsDocument;

            try
            {
                if (_actions != null)
                {
                    // The XML is assembled as a string and then parsed. If Content or DisplayName
                    // contains the sequence that closes a CDATA section, LoadXml throws an
                    // XmlException.
                    StringBuilder content = new StringBuilder(string.Empty);
                    content.Append(@"<?xml version=""1.0"" encoding=""utf-8""?>");
                    content.Append("<Actions>");

                    //Recorrer el Diccionario de Acciones
                    foreach (var action in this._actions)
                    {
                        // Guid.ToString() gives the hyphenated form that new Guid in Import parses
                        // back.
                        content.AppendFormat(@"<Element id=""{0}"">", action.Key.ToString());

                        Action actionObject = action.Value;
                        // A null value still produces an empty Element, which Import reads back as
                        // no action for that id.
                        if (actionObject != null)
                        {
                            // Enum values are written by name, which Enum.Parse in Import accepts.
                            // The flag is "Y" when a custom property is attached, and Import uses
                            // "Y" to read Content as that property's Guid.
                            content.AppendFormat(@"<Action type=""{0}"" typeValue=""{1}"" isExtendedAttribute=""{2}"" >", actionObject.Type.ToString(), actionObject.TypeValue.ToString(), (actionObject.CustomProperty == null ? "N" : "Y"));
                            // A null Content or DisplayName is formatted as an empty string, so
                            // Import gives it back as "" rather than null.
                            content.AppendFormat(@"<Content><![CDATA[{0}]]></Content>", actionObject.Content);
                            content.AppendFormat(@"<DisplayName><![CDATA[{0}]]></DisplayName>", actionObject.DisplayName);
                            content.Append(@"</Action>");
                        }
                        content.Append(@"</Element>");
                    }
                    content.Append("</Actions>");

                    actionsDocument = new XmlDocument();
                    actionsDocument.LoadXml(content.ToString());
                }
                else
                {
                    actionsDocument = null;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return actionsDocument;
        }

        /// <summary>
        /// Obtiene la acción asociada a un elemento determinado.
        /// </summary>
        /// <param name="elementId">Elemento del cual se obtiene la acción.</param>
        /// <returns>Acción asociada al elemento.</returns>
        public Action GetAction(Guid elementId)
        {
            // Returns null both when the element has no entry and when the dictionary does not
            // exist yet.
            return (_actions != null && _actions.ContainsKey(elementId)) ? _actions[elementId] : null;
        }

        /// <summary>
        /// Returns null for a null project or a null or empty id. Otherwise id must be Guid text,
        /// because new Guid throws a FormatException on anything else.
        /// </summary>
        CustomProperty GetCustomProperty(string id, Project project)
        {
            if (project != null && !string.IsNullOrEmpty(id))
            {
                CustomPropertyManager propertyManager = project.CustomProperties;
                return propertyManager.GetCustomProperty(new System.Guid(id));
            }
            return null;
        }

        /// <summary>
        /// Importa la información de las acciones a un diccionario de acciones.
        /// </summary>
        /// <param name="fileName">Nombre del archivo.</param>
        /// <param name="project">Proyecto que importa las acciones.</param>
        public void Import(string fileName, Project project)
        {
            try
            {
                // A missing file is not an error: the method returns without changing the
                // dictionary.
                if (File.Exists(fileName))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, Load does not fetch external resources such as a
                    // referenced DTD or external entities.
                    doc.XmlResolver = null;
                    doc.Load(fileName);

                    // The root must be an Actions element; any other root raises "Invalid
                    // Structure".
                    XmlNode resultNode = doc.SelectSingleNode("/Actions");
                    if (resultNode == null)
                    {
                        throw new ApplicationException("Invalid Structure");
                    }

                    XmlNodeList elementsNodeList = resultNode.ChildNodes;
                    foreach (XmlNode element in elementsNodeList)
                    {
                        // Each child of Actions needs an id attribute holding Guid text. A missing
                        // or bad id throws and aborts the import, and elements read before it stay
                        // added.
                        System.Guid elementKey = new System.Guid(element.Attributes["id"].Value);

                        // Every child of an element becomes an action. Export writes at most one,
                        // and if several are present AddAction keeps only the last.
                        foreach (XmlNode actionNode in element.ChildNodes)
                        {
                            Action action = new Action();
                            // The type attribute is required and must name an ActionType member or
                            // its number. Enum.Parse here is case-sensitive and throws on unknown
                            // names.
                            action.Type = (ActionType)Enum.Parse(typeof(ActionType), actionNode.Attributes["type"].Value);

                            foreach (XmlNode actionNodeChild in actionNode.ChildNodes)
                            {
                                if (actionNodeChild.Name == "Content")
                                {
                                    action.Content = actionNodeChild.InnerText;
                                }
                                else if (actionNodeChild.Name == "DisplayName")
                                {
                                    action.DisplayName = actionNodeChild.InnerText;
                                }
                            }

                            //Obtener la propiedad extendida asociada a la acción.
                            if (actionNode.Attributes["isExtendedAttribute"].Value == "Y" && action.Content != null)
                            {
                                // Any failure here, such as Content that is not Guid text or a
                                // null project, is swallowed. The action is still added, with the
                                // fields set before the failure and TypeValue as new Action() left
                                // it.
                                try
                                {
                                    Guid propertyKey = new System.Guid(action.Content);
                                    action.CustomProperty = project.CustomProperties.GetCustomProperty(propertyKey);
                                    action.DisplayName = project.CustomProperties.GetCustomPropertyValueContent(elementKey, propertyKey);
                                    action.TypeValue = ActionTypeValue.ExtendedAttribute;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else if (actionNode.Attributes["typeValue"] != null)
                            {
                                // The typeValue attribute is optional. The "Y" branch above
                                // ignores it and always sets ExtendedAttribute.
                                action.TypeValue = (ActionTypeValue)Enum.Parse(typeof(ActionTypeValue), actionNode.Attributes["typeValue"].Value);
                            }

                            // An imported action replaces any stored one for the same element.
                            // Elements absent from the file keep their existing actions.
                            this.AddAction(elementKey, action);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
